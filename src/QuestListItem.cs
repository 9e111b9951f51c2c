/*
 * One row of the quest list: init binds a StoryQuest and places the giver's face, check picks the
 * badge, OnClick opens the story, and moveTo with Update slides the row to a new height. The badge
 * goes by priority: done tick, then "new" with the label, then the update icon, then none.
 */
using UnityEngine;

public class QuestListItem : MonoBehaviour {

	public UISprite done;
	public UISprite face;
	public StoryQuest quest;
	public UILabel label;
    public int noPos;
    public int prognum = -1;
    private bool moving = false;
    private Vector3 _moveTo = Vector3.zero;
    private float step;

    public void moveTo(int pPos)
    {
        _moveTo = new Vector3(0f, pPos, 0f);
        // Speed is chosen so the slide takes about half a second at the frame rate seen when
        // moveTo is called; e.g. 250 units at deltaTime 0.02 gives a step of 10, i.e. 25 frames.
        step = ((transform.localPosition.y - pPos) * Time.deltaTime) / (0.5f);
        if (step < 0f) step = -step;
        moving = true;
    }

    void Update()
    {
        if (moving)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _moveTo, step);
            // Within 0.1 units (squared distance 0.01) the row snaps exactly onto its target and
            // stops.
            if (Vector3.SqrMagnitude(transform.localPosition - _moveTo) < 0.01f)
            {
                moving = false;
                transform.localPosition = _moveTo;
                _moveTo = Vector3.zero;
            }
        }
    }

	public void OnPress  (  bool isPressed  )
	{
		// Sets Control.GUIClick when the press starts.
		if(isPressed) 
			Control.GUIClick = true;
	}
	
	public void init(StoryQuest inQuest)
	{
		quest = inQuest;
		quest.progress = false;
		face.spriteName = quest.questgiver + "_small";
		face.MakePixelPerfect();
        // Givers named granny and teacher get their own face offsets, in any letter case; every
        // other giver uses the default one.
        if (quest.questgiver.ToLower() == "granny")
        {
            face.transform.localPosition = new Vector3(-5, 19, 0);
        }
        else
            if (quest.questgiver.ToLower() == "teacher")
            {
                face.transform.localPosition = new Vector3(4, 13, 0);
            }
            else
            {
                face.transform.localPosition = new Vector3(1, 15, 0);
            }
		// -1 lets the first check set the baseline without raising progress.
		prognum = -1;
	}

    public void check()
    {
        if (!Profile.MyFarm) return;
        if (quest == null) return;

        int c = quest.checkProgress();
        // Progress is raised only when the count changes after a baseline exists; check never
        // clears it, only init and QuestList.zeroProgress do.
        if (c != prognum && prognum >= 0)
            quest.progress = true;
        prognum = c;
        label.gameObject.SetActive(false);
        if (quest.checkDone())
        {
            done.spriteName = "ico_but_ok";
            done.MakePixelPerfect();
            done.gameObject.SetActive(true);

        }
        else if (!quest.seen)
        {
            label.gameObject.SetActive(true);
            done.spriteName = "stiker_new";
            done.MakePixelPerfect();
            done.gameObject.SetActive(true);
        }
        else if (quest.progress)
        {
            done.spriteName = "but_ico_update";
            done.MakePixelPerfect();
            done.gameObject.SetActive(true);
        }
        else
        {
            done.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        GUID.instance.openStory(quest);
    }
}
