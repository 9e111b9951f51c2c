/*
 * A single job slot that shows an icon, an optional count, and a countdown it runs down itself
 * each frame while showing or hiding a speed-up button.
 */
using UnityEngine;

public class TaskItem : MonoBehaviour
{
    public float time;

    public UILabel timeLabel;
    public UILabel x;
    public UILabel count;
    public GameObject speedUpButton = null;

    void Update()
    {
        if (timeLabel != null)
        {
            // time drops by the frame time. Below one second the speed-up button is hidden, and at
            // zero or less the label is blanked.
            if (time > 0)
            {
                time -= Time.deltaTime;
                timeLabel.text = Clocks.secToStr(time);
                if (time < 1)
                    HideButton();
            }
            else
                timeLabel.text = string.Empty;
        }
    }

    public void ShowButton()
    {
        if ((speedUpButton != null) && (time > 0))
            speedUpButton.SetActive(true);
        else
            HideButton();
    }
    public void HideButton()
    {
        if (speedUpButton != null)
            speedUpButton.SetActive(false);
    }

    public void setSprite( string pName )
    {
    // The search includes inactive children, so a sprite hidden by an earlier empty name can be
    // found and shown again.
    foreach (UISprite us in GetComponentsInChildren<UISprite>(true))
        if (us.name == "Sprite")
        {
            us.spriteName = pName;
            us.MakePixelPerfect();
            if (pName == string.Empty)
                NGUITools.SetActive(us.gameObject,false);
            else
                NGUITools.SetActive(us.gameObject,true);
        }
    }
}
