/*
 * One tourist task slot in the wharf window: a done mark, plus a click that focuses the camera on
 * its entity.
 */
using UnityEngine;

public class WharfTaskItem : MonoBehaviour {

    public UISprite faceSprite;
    public GameObject taskDone;
    private EntityBase myEntity;

	void OnClick (){
        // A null or inactive entity leaves the window open.
        if (myEntity != null && myEntity.gameObject.activeSelf == true)
        {
            WharfWindow.instance.visible = false;
            IsoCameraMove.SetTarget(myEntity.texturedObject, true, false);
        }
	}

    public void SetItem(bool done, EntityBase entity)
    {
        if(done){
            taskDone.SetActive(true);
        }
        else{
            taskDone.SetActive(false);
        }

        myEntity = entity;
    }
}
