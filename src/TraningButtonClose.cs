/*
 * On press down, flags the click as GUI input and moves training to TRANING_OK.
 */
using UnityEngine;

public class TraningButtonClose : MonoBehaviour {
    void OnPress(bool isPressed) {
        if(isPressed) {
            Control.GUIClick = true;
            Traning.changeState(EnableAction.TRANING_OK, null);
        }
    }
}
