/*
 * A training dialog whose visibility is driven through a property that uses a ShowHideTweener when
 * present, plus a helper that sets and sizes the speaker's face sprite.
 */
using UnityEngine;

public class TraningWindow : MonoBehaviour {
    public UILabel UItext;
    public UILabel UIbuttonText;
    public UISprite face;
    public GameObject Button;
    public GameObject CarBut;
    public GameObject SpeedBut;
    public GameObject ButBuild;
    public GameObject ButNotBuild;

    public bool visible {
        get { return gameObject.activeSelf; }
        set {
            // Setting the current value again is ignored, so tweens are not restarted.
            if(value == visible) {
                return;
            }

            ShowHideTweener showHideTweener = GetComponent<ShowHideTweener>();

            // Without a tweener, hiding deactivates the object immediately through OnHide.
            if(!value) {
                if(showHideTweener) {
                    showHideTweener.Hide();
                }
                else {
                    OnHide();
                }
            }
            else {
                gameObject.SetActive(true);

                if(showHideTweener) {
                    showHideTweener.Show();
                }
            }
        }
    }

    public void faceInit(string charName) {
        face.spriteName = charName;
        face.MakePixelPerfect();
        // The scale left by MakePixelPerfect is enlarged by 1.5 for granny and by 1.4 for every
        // other face.
        if(charName == "granny") {
            face.transform.localScale = new Vector3(face.transform.localScale.x * 1.5f,
                face.transform.localScale.y * 1.5f, 1f);
        }
        else {
            face.transform.localScale = new Vector3(face.transform.localScale.x * 1.4f,
                face.transform.localScale.y * 1.4f, 1f);
        }
    }

    void OnHide() {
        gameObject.SetActive(false);
    }
}
