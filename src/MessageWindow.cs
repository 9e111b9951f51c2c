/*
 * A modal message built from localisation keys. init stores the keys and an optional object to
 * move the camera to. Setting visible to true closes other interfaces, disables control, resolves
 * the keys and shows the window. Hiding deactivates it and restores control. A ShowHideTweener on
 * the same object, if present, handles show and hide instead. CloseMessageWindow hides the shared
 * instance on click.
 */
using UnityEngine;

public class CloseMessageWindow : MonoBehaviour {
    void OnClick()
    {
        MessageWindow.instance.visible = false; 
    }
}

public class MessageWindow : MonoBehaviour {
    
    public UILabel nameLabel;
    public UILabel message;
    public UILabel buttonName;
    
    public static MessageWindow instance;
    
    string nameKey;
    string msgKey;
    string btnKey;

    GameObject target;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Only stores keys; nothing is translated until visible is set to true, which calls Prepare.
    /// </summary>
    public void init(string windowNameKey, string messageKey, string buttonKey = "CLOSE", GameObject moveTo=null)
    {
        nameKey = windowNameKey;
        msgKey = messageKey;
        btnKey = buttonKey;
        target = moveTo;
    }

    public void Prepare()
    {
        nameLabel.text = Language.GetValue(nameKey);
        message.text = Language.GetValue(msgKey);
        buttonName.text = Language.GetValue(btnKey);
    }

    void OnShow()
    {
    }
    void OnHide()
    {
        // The camera moves to the target only on hide, once the player has dismissed the message.
        if (target != null)
        {
            IsoCameraMove.SetTarget(target);
        }
        gameObject.SetActive(false);
        Control.Enable();
    }

    public bool visible
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            ShowHideTweener showhide = GetComponent<ShowHideTweener>();

            if (value)
            {
                // Other interfaces are closed and control is disabled before this window appears.
                Control.instance.closeAllInterfaces();
                Control.Disable();
                Prepare();
                gameObject.SetActive(true);
                if (showhide)
                    showhide.Show();
                else
                    OnShow();
            }
            else
            {
                // Without a tweener, OnHide runs at once and restores control.
                if (showhide)
                {
                    showhide.Hide();
                }
                else
                    OnHide();
            }

        }
    }

}
