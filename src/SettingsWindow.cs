/*
 * Sound and music settings panel. Showing disables Control, activates the window and syncs the
 * checkboxes from SoundControl. Hiding uses ShowHideTweener when present; otherwise OnHide
 * deactivates the window and re-enables Control. setSound and setMusic write the choices back.
 */
using UnityEngine;

public class SettingsWindow : MonoBehaviour
{
    public UICheckbox soundBox;
    public UICheckbox musicBox;
    
    public bool visible
    {
        get
        {
        	return gameObject.activeSelf; 
        }

        set
        {
            ShowHideTweener tw = GetComponent<ShowHideTweener>();
            if (value)
            {
                Control.Disable();
                gameObject.SetActive(true);
                // Runs after activation so the checkboxes reflect the current SoundControl state
                // each time the window opens.
                init();
                if (tw)
                    tw.Show();
            }
            else
            {
                if (tw)
                    tw.Hide();
                else
                    OnHide();
            }
        }
    }

    void init()
    {
		soundBox.isChecked = SoundControl.instance.enableSounds;
        musicBox.isChecked = SoundControl.instance.enableMusic;
    }

    void OnHide()
    {
        gameObject.SetActive(false);
        Control.Enable();
    }

    void setSound(bool setTo)
    {
        SoundControl.instance.enableSounds = setTo;
    }

    void setMusic(bool setTo)
    {
        SoundControl.EnableMusic(setTo);
    }
}
