/*
 * On click, cancels the quest in the requirements panel if training allows deletion.
 */
using UnityEngine;

public class BoardCancelButton : MonoBehaviour {

    void OnClick()
    {
        if (Traning.isEnabled(EnableAction.CAR_DESK_DELETE))
            ReqItemsContainer.instance.cancelQuest();
    }

}
