/*
 * Shows and hides the friends menu, rebuilding its tile list from the current friends on each
 * opening. A ShowHideTweener, when present, animates the change and sends OnShow and OnHide back.
 * Without one, hiding calls OnHide at once.
 */
using UnityEngine;

public class FriendsMenu : MonoBehaviour
{
    public FriendsContainer friendsContainer;
    private bool isOpened = false;
   
    private void prepare() {
        friendsContainer.numItems = Friends.instance.countReal();
        friendsContainer.init();
        // SendToSoc scripts are run through Awake again on every opening.
        var sendScripts = GetComponentsInChildren<SendToSoc>();
        foreach (var v in sendScripts)
        {
            v.Awake();
        }
    }
  
    public bool visible
    {
        get { return isOpened; }
        set {
            ShowHideTweener tween = GetComponent<ShowHideTweener>();;
    
            if (value) {
                HiddenObjectProcessor.instance.Hide();
                prepare();
                isOpened = true;
                gameObject.SetActive(true);
                
                if (tween) {
                    tween.Show();
                }
            } else {
                isOpened = false;
                if (tween) {
                    tween.Hide();
                } else {
                    OnHide();
                }
            }
        }
    }

    void OnShow() {
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.parent.localPosition = Vector3.zero;
    }

    void OnHide() {
        gameObject.SetActive(false);
        // Input control comes back only once the menu is fully hidden.
        Control.Enable();
    }
}
