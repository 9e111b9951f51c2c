/*
 * Press handlers for the friends and social quest interface. Each reacts only to the press-down
 * event, and most set Control.GUIClick before forwarding to the shared Friends, WrapperBase or
 * GUID instances. FBQuestWindow calls Init on every FBQuestItem each time it is opened, and each
 * item compares its FBType with Friends.questStage to show either a reward or a done flag. Closing
 * goes through an attached ShowHideTweener when there is one, and otherwise through OnHide, which
 * deactivates the window and re-enables Control.
 */
using UnityEngine;
using EMBEDDED;

public class ButtonFriends : MonoBehaviour 
{
	void OnPress(bool isPressed)
	{
        if(isPressed)
            Control.GUIClick = true;
	}
}

public class FBButton : MonoBehaviour 
{
	void OnPress(bool isPressed)
	{
        if(isPressed)
        {
            WrapperBase.firstLogin = true;
            WrapperBase.instance.reLogin();
            GUID.instance.ShowSettingsWindow(false);
        }
	}
}

public class FBQuestButton : MonoBehaviour 
{
	void OnPress(bool isPressed)
	{
        if(isPressed)
        {
            Control.GUIClick = true;
            Friends.instance.showQuestWindow();
        }
	}
}

public class FBQuestClose : MonoBehaviour 
{
	void OnPress(bool isPressed)
	{
        if(isPressed)
        {
            Control.GUIClick = true;
            Friends.instance.hideQuestWindow();
        }
	}
}

public class FBQuestItem : MonoBehaviour
{
	public int FBType;
    public UILabel buttonText;
    public UILabel rewardText;
    public UISprite doneFlag;

    public void Init()
    {
        // The label key is built from the quest type, so FBType 2 reads the text under
        // "FB_QUEST_2".
        buttonText.text = Language.GetValue("FB_QUEST_"+FBType, string.Empty, string.Empty);
        // A quest counts as done once questStage has reached its FBType. With questStage 2, items
        // 1 and 2 show the done flag, while item 3 still offers its reward and stays pressable.
        if (Friends.questStage < FBType)
        {
            rewardText.text = Language.GetValue("FB_REWARD", string.Empty, string.Empty);
            rewardText.gameObject.SetActive(true);
            doneFlag.gameObject.SetActive(false);
            collider.enabled = true;
        }
        else
        {
            collider.enabled = false;
            doneFlag.gameObject.SetActive(true);
            rewardText.gameObject.SetActive(false);
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            Control.GUIClick = true;
            Friends.instance.FBButtonPressed(FBType);
        }
    }
}

public class FBQuestWindow : MonoBehaviour
{
    public FBQuestItem[] buttons;
    public UILabel title;

    public static FBQuestWindow instance = null;

    public bool visible 
	{
		get
		{
			return gameObject.activeSelf;
		}
		
		set
		{
            // instance is assigned only here, so FBQuestWindow.instance stays null until visible
            // has been set at least once.
            instance = this;
    	    ShowHideTweener tw = GetComponent<ShowHideTweener>();
			if (value)
			{
				NGUITools.SetActive (gameObject, true);
	            title.text = Language.GetValue("FB_FRIENDLY", string.Empty, string.Empty);
                Init();
                if(tw)
                    tw.Show();
			}
            else
            {
                // Without a tweener, OnHide is called directly, so the window still deactivates
                // and Control is re-enabled.
                if(tw)
                    tw.Hide();
                else
                    OnHide();
            }
		}
	}

    public void Init()
    {
        foreach(FBQuestItem item in buttons)
            item.Init();
    }

	void OnShow()
	{}

	void OnHide()
	{
        NGUITools.SetActive (gameObject, false);
        Control.Enable();
	}
}

public class FWClose : MonoBehaviour
{
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            GUID.instance.friendsWindow.visible = false;
        }
    }
}
