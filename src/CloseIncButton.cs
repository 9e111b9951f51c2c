/*
 * Closes the StoreInc window through GUID when the press goes down; releasing the same touch does
 * nothing.
 */
using UnityEngine;

public class CloseIncButton : MonoBehaviour
{
    void OnPress(bool isPressed)
    {
        if (isPressed) {
            GUID.instance.HideStoreInc();
        }
    }
    
}
