/*
 * Shows a timed "need" bubble, made of an icon sprite over a backing mesh, for the entity whose
 * EntityBase sits on the same object. switchIconsOn asks the entity's current state for an icon
 * name, sizes and places the bubble, and starts a countdown. Update fades the bubble in and out
 * from that countdown, and hides it early once the state is no longer "wait". switchIconsOff hides
 * both parts and parks the timer at -1, which stops Update's work until the next switchIconsOn.
 */
using UnityEngine;
using System;

public class Bage : MonoBehaviour
{
    public UISprite needIcon;
    public GameObject needBack;
    /// <summary>
    /// Counts down from maxVisibleTimer / div at two units per second; zero or below means the
    /// bubble is off.
    /// </summary>
    float iconVisibleTimer = 0;
    static float maxVisibleTimer = 10;
    EntityBase myState;

    void Awake()
    {
        myState = GetComponent<EntityBase>();
    }

    void Update()
    {
        if (iconVisibleTimer > 0 && myState != null)
        {
            if (myState.currentState != null && myState.currentState.name != "wait")
            {
                switchIconsOff();
            }
            float alp = 0;
            // Doubling deltaTime makes a full timer of 10 last 5 seconds.
            iconVisibleTimer -= Time.deltaTime * 2;
            // Alpha follows the timer: above 9 it ramps in (9.5 gives 0.5), below 1 it ramps out
            // (0.4 gives 0.4), and in between it is full.
            if (iconVisibleTimer > maxVisibleTimer - 1)
            {
                alp = maxVisibleTimer - iconVisibleTimer;
            }
            else if (iconVisibleTimer < 1 && iconVisibleTimer > 0)
            {
                alp = iconVisibleTimer;
            }
            else if (iconVisibleTimer <= 0)
            {
                switchIconsOff();
            }
            else
            {
                alp = 1;
            }
            // Alpha is written only when it is positive and has changed. The back material's alpha
            // byte follows it, so 0.5 becomes 127.
            if ((alp > 0) && (alp != needIcon.alpha))
            {
                needIcon.alpha = alp;
                Color32 backColor = needBack.transform.renderer.material.color;
                backColor.a = (byte)(alp * 255);
                needBack.transform.renderer.material.color = backColor;
            }
        }

    }

    public void switchIconsOn(int div = 1)
    {
        if ((needBack != null) && (needIcon != null))
        {
            // div shortens the display: div 2 starts at 5, below the fade-in band, so the bubble
            // appears at full alpha.
            iconVisibleTimer = maxVisibleTimer / div;
            String pName = String.Empty;
            if (myState != null && myState.currentState!=null)
                pName = myState.currentState.needIcon();
            // An empty icon name from the state means there is nothing to show, so the bubble is
            // hidden.
            if (pName == String.Empty)
            {
                switchIconsOff();
            }
            else
            {
                Color32 backColor = needBack.transform.renderer.material.color;
                backColor.a = 255;
                needBack.transform.renderer.material.color = backColor;
                needIcon.alpha = 1;
                if (needIcon.spriteName != pName)
                {
                    needIcon.spriteName = pName;
                    // MakePixelPerfect sets the scale to the sprite's pixel size. The longer side
                    // is then set to 0.2 and the other side scaled to keep the aspect ratio, so a
                    // 40 by 20 sprite becomes 0.2 by 0.1.
                    needIcon.MakePixelPerfect();
                    if (needIcon.transform.localScale.x < needIcon.transform.localScale.y)
                    {
                        needIcon.transform.localScale = new Vector3(0.2f * needIcon.transform.localScale.x / needIcon.transform.localScale.y, 0.2f, 1);
                    }
                    else
                    {
                        needIcon.transform.localScale = new Vector3(0.2f, 0.2f * needIcon.transform.localScale.y / needIcon.transform.localScale.x, 1);
                    }
                    // Position and rotation are recalibrated only when the sprite changes.
                    BubbleCalibrations();
                }
                if (!needBack.gameObject.activeSelf)
                    needBack.gameObject.SetActive(true);
                if (!needIcon.gameObject.activeSelf)
                    needIcon.gameObject.SetActive(true);
            }
        }
    }

    public void switchIconsOff()
    {
        iconVisibleTimer = -1;
        if ((needBack != null) && (needBack.gameObject.activeSelf))
            needBack.gameObject.SetActive(false);
        if ((needIcon != null) && (needIcon.gameObject.activeSelf))
            needIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies the icon's rotation to the back, then places both parts at one of two mirrored
    /// offsets, with x and z swapped, chosen by the entity's revert flag. The non-reverted side
    /// also turns the back 180 degrees about its own axis.
    /// </summary>
    public void BubbleCalibrations()
    {
        needBack.transform.localRotation = needIcon.transform.localRotation;
        if (myState.revert)
        {
            needBack.transform.localPosition = new Vector3(0.52f, 0.675f, 0.42f);
            needIcon.transform.localPosition = new Vector3(0.59f, 0.535f, 0.23f);
        }
        else
        {
            needBack.transform.localPosition = new Vector3(0.42f, 0.675f, 0.52f);
            needBack.transform.Rotate(0, 180, 0, Space.Self);
            needIcon.transform.localPosition = new Vector3(0.23f, 0.535f, 0.59f);
        }
    }
}
