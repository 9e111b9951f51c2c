/*
 * Full-screen loading overlay. Start scales its texture to cover the screen. show turns the
 * overlay on while hiding the listed anchors and disabling Control, and hide reverses that after
 * half a second.
 */
using UnityEngine;
using System.Collections;

public class preloader : MonoBehaviour {

    public UITexture texture;
    public static preloader instance;
    public UIAnchor[] disabling;
    private float sx,sy;
    private Vector3 ls;

    void Awake() {
        instance = this;
    }

	public void Start () {
        // The base scale is captured only on the first call, so later calls rescale from the
        // original size. For example, a 960 by 640 screen over a 480 by 480 base gives factors 2
        // and about 1.33. The larger factor, 2, is used, so the screen is covered and the other
        // axis is cropped.
        if (sx == 0)
        {
            sx = texture.transform.localScale.x;
            sy = texture.transform.localScale.y;
            ls = texture.transform.localScale;
        }
        // Autofit
        texture.MakePixelPerfect();
        float rabX = Screen.width/sx;
        float rabY = Screen.height/sy;
        texture.transform.localScale = ls*((rabX > rabY) ? rabX : rabY)*UIRoot.list[0].pixelSizeAdjustment;
	}

    public void show()
    {
        enableAnchors(false);
        gameObject.SetActive(true);
        Control.Disable();
    }

    public void hide() {
        StartCoroutine(delayedHider());
    }

    IEnumerator delayedHider() {
        yield return new WaitForSeconds(0.5f);
        enableAnchors(true);
        Control.Enable();
        gameObject.SetActive(false);
    }

    void enableAnchors(bool pEna) {
        foreach(UIAnchor an in disabling)
            an.gameObject.SetActive(pEna);
    }
}
