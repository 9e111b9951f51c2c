/*
 * On press-down, closes a visible board through GUID if training permits closing.
 */
using UnityEngine;

public class CloseBoard : MonoBehaviour 
{
    void OnPress(bool isPressed)
    {
        if (Traning.isEnabled(EnableAction.CAR_DESK_CLOSE) && isPressed && GUID.instance.boardObject.visible)
            GUID.instance.CloseBoard();
    }
}
