using UnityEngine;

/// <summary>
/// One story quest: the giver's text, the progress and the reward. A tap claims a finished
/// quest and closes the window.
/// </summary>
public class StoryWindow : MonoBehaviour
{
	public UILabel title;
	public UILabel text;
	public UILabel task;
	public UILabel reward;
	public UISprite face;
	public StoryQuest quest;

	public bool visible
	{
		get { return gameObject.activeSelf; }
		set
		{
			ShowHideTweener tween = GetComponent<ShowHideTweener>();
			if (value)
			{
				gameObject.SetActive(true);
				if (tween)
					tween.Show();
			}
			else if (tween)
				tween.Hide();
			else
				OnHide();
		}
	}

	public void init(StoryQuest q)
	{
		quest = q;
		q.seen = true;
		title.text = Language.GetValue("NAME_" + q.questgiver);
		text.text = Language.GetValue(q.text);
		task.text = Language.GetValue(q.target) + " " + q.checkProgress() + " / " + q.count;
		reward.text = string.Empty;
		foreach (ItemPrice r in q.reward)
			reward.text += "+" + r.count + " " + Language.GetValue(r.typeName) + " ";
		face.spriteName = q.questgiver;
	}

	void OnClick()
	{
		if (quest.checkDone())
			StoryList.claim(quest);
		GUID.instance.closeStory();
	}

	void OnHide()
	{
		gameObject.SetActive(false);
		Control.Enable();
	}
}
