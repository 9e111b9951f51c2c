/*
 * Holds a pen of child objects whose name matches itemName, which move between positioner points
 * found among its children. Objects come in through canAdd and added, which parent them here and,
 * after the frame ends, pin them, link them to this entity's ID and start random movement among
 * the points. States and their situation views drive the displayed animation. LoadParameters and
 * Serialize save position, territory, slot count and state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EntityYard: EntityBase{
	
	/// <summary>
	/// Collected in AfterWake, inactive children included; these are the points RandomMove walks
	/// between.
	/// </summary>
	[NonSerialized]
	public positioner[] places;
	/// <summary>
	/// Objects placed in this yard through added; OnClick opens the menu for the first one.
	/// </summary>
	[NonSerialized]
	public List<GameObject> items=new List<GameObject>();
	
	public string itemName;
	public string ChildsShopPage = "ANIMAL";
	
	public float MoveSpeed = 1;
	
	
	
	public override void AfterWake(){
		places=GetComponentsInChildren<positioner>(true);
	}
	
	void Start(){
		if (Profile.loaded){
			lounch();
		}
	}
	
	/// <summary>
	/// Runs once unless forcibly is set; Start launches only when the profile is loaded.
	/// </summary>
	public override void lounch(bool forcibly=false){
		if (lounched&&!forcibly) return;
		lounched = true;
		ChangeState(defaultState);
	}
	
	/// <summary>
	/// Clears the launch flag so lounch can run again, and drops the state and situation.
	/// </summary>
	public override void stop()
    {
        lounched = false;
        currentState = null;
        currentSituation = null;
    }

    public override void AttachToParent(){
		if(myTrans.parent == null){
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

    public string ParentID() {
        return string.Empty;
    }
	
	/// <summary>
	/// Resets first, then reads position: the positionX/positionZ pair, then X/Z, so X/Z wins when
	/// both are present. terrID likewise overrides territoryNumber, and a missing slotAvail falls
	/// back to stackSlotBase.
	/// </summary>
	public override void LoadParameters ( JSONObject data )
    {
		stop();
        if (data.HasField("ID")) ID = data.GetField("ID").str;
        AttachToParent();
		if (data.HasField("positionX")) {
			myTrans.position = new Vector3(data.GetField("positionX").n,myTrans.position.y,data.GetField("positionZ").n);
		}
        if (data.HasField("X")) {
            myTrans.position = new Vector3(data.GetField("X").n, myTrans.position.y, data.GetField("Z").n);
        }
		if (data.HasField("territoryNumber")) territory_id = (int)data.GetField("territoryNumber").n;
		if (data.HasField("terrID")) territory_id = (int)data.GetField("terrID").n;
		if (data.HasField("slotAvail")) stackSlotAvail=(int)data.GetField("slotAvail").n;
		else stackSlotAvail=stackSlotBase;
		if (data.HasField("state")){
			currentState = GetStateByName(data.GetField("state").str);
		}
    }
	
	/// <summary>
	/// Nothing is saved when shopItem has this object's name. Otherwise X/Z, asset, ID, state, slot
	/// count and territory (only above zero) are written.
	/// </summary>
	public override JSONObject Serialize (){
		if (shopItem!=null&&shopItem.name==name) return null;
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("X",myTrans.position.x);
		data.AddField("Z",myTrans.position.z);
        data.AddField("asset", base.name);
        data.AddField("ID", ID);
        if (territory_id>0) data.AddField("terrID",territory_id);
		if (currentState!=null){
			data.AddField("state",currentState.name);
		}
		data.AddField("slotAvail",stackSlotAvail);
		return data;
	}			
	
	public override bool revert
	{
		get; set;
	}

    public override bool setJob(string pName){
		return false;
	}

    public override int boostPrice(){
        return 0;
    }

    public override void boost(){
    }

    /// <summary>
    /// With no states defined, nothing changes; otherwise timer, percent and situation reset before
    /// the DEFAULT view is picked.
    /// </summary>
    public override void ChangeState(string stateName){
        if (states.Length==0) return;
        currentState = GetStateByName(stateName);
        currentTimer=0;
        percent = 0;
        currentSituation = null;
        ChangeViewState(AnimationSituation.DEFAULT);
    }

	public override PlaintState ActionState() {
		return PlaintState.NONE;
	}
	
	/// <summary>
	/// Stops when there is no next state or when it names the current one.
	/// </summary>
	public override void NextState(){
		if (currentState.nextState!=string.Empty){
			if (currentState.nextState==currentState.name) return;
			ChangeState(currentState.nextState);
		}
	}
	
	/// <summary>
	/// The first situation whose name matches a non-empty pName, or whose kind matches pSit, is
	/// returned at once. Otherwise the last DEFAULT situation seen wins; without one, the situation
	/// after cs, else the first. E.g. situations A, B, C with no DEFAULT and cs = B return C.
	/// </summary>
	public static SituationView getSituation(EntityStateType state,string pName,AnimationSituation pSit = AnimationSituation.NONE,SituationView cs=null){
		SituationView ds=null;
		if (state==null) return null;
		foreach(SituationView s in state.situations){
			if ((s.name==pName&&pName!=string.Empty)||(s.situation==pSit&&pSit!=AnimationSituation.NONE)){
				return s;
			}
			if (s.situation==AnimationSituation.DEFAULT){
				ds=s;
			}
		}
		if (ds==null){
			if (cs!=null){
				for (int i=0;i<state.situations.Length-1;i++){
					if (state.situations[i]==cs){
						return state.situations[i+1];
					}
				}
			}
			return state.situations[0];
		} else {
			return ds;
		}
	}

    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) {
        return false;
    }

    public override void harvest() {
		
	}

    public override void Show()
    {
        if (texturedObject != null && !texturedObject.activeSelf) {
            texturedObject.SetActive(true);
        }
    }

    public override void Hide()
    {
        if (texturedObject != null && texturedObject.activeSelf) {
            texturedObject.SetActive(false);
        }
    }

    /// <summary>
    /// The sound plays only if the view asks for it and sounds are enabled. The textured object is
    /// shown only when playAnimation succeeds, and hidden for an unnamed view.
    /// </summary>
    public override void ChangeViewState(AnimationSituation pSituation){
        currentSituation = getSituation(currentState, string.Empty, pSituation);
        if (currentSituation!=null){
			PercentView view=currentSituation.views[0];
			if (view!=null&&view.name!=string.Empty){
                if (view.playSound) {
                    if (SoundControl.instance.enableSounds) {
                        audio.Play();
                    }
                }
				if (playAnimation(view)){
					Show();
				} else {
					Hide();
				}
			} else Hide();
		}
    }

    public override void placed()
    {
        afterPlaced();
    }

    /// <summary>
    /// With an item present, the first one becomes the control target and its menu opens; an empty
    /// yard opens the shop at ChildsShopPage.
    /// </summary>
    public override void OnClick(){
		if (items.Count>0){
			Control.instance.ChangeCurrentTarget(items[0]);
			Control.instance.doShowMenu();
		} else {
			GUID.instance.OpenShop(ChildsShopPage);
		}
	}
	
	/// <summary>
	/// Rewrites each place's height from its local x+z and y, scaled between min_dist and max_dist,
	/// then moves x and z by the height change times sqrt(6)/2. The divisor is 3 for coop and 4 for
	/// other yards.
	/// </summary>
	void depthCalibration(){
		int max=4;
		if(name == "coop")
			max=3;
		float max_dist=(0.4f/Mathf.Sqrt(6)+0.05f)/max+0.5f/Mathf.Sqrt(6);
		float min_dist=0.05f-max*0.2f;
		for (int i=0;i<places.Length;i++){
			float dist=((places[i].transform.localPosition.x+places[i].transform.localPosition.z)/Mathf.Sqrt(6)+places[i].transform.localPosition.y)/max;
			Vector3 newPos=places[i].transform.localPosition;
			newPos.y=min_dist+0.2f*max*dist/max_dist;
			float shift=(places[i].transform.localPosition.y-newPos.y)*Mathf.Sqrt(6)/2;
			newPos.x-=shift;
			newPos.z-=shift;
			places[i].transform.localPosition=newPos;
		}
	}
	
	/// <summary>
	/// Accepts only items named itemName, and only while items.Count is below StackSlotMax.
	/// </summary>
	public bool canAdd(string pName){
		if (pName!=itemName) return false;
		if (StackSlotMax<=items.Count) return false;
		return true;
	}
	
	/// <summary>
	/// Adding an object already listed skips the duplicate entry but still reruns firstInit.
	/// </summary>
	public void added(GameObject obj){
		obj.transform.parent=transform;
        if (!items.Contains(obj)) {
            items.Add(obj);
        }
		StartCoroutine(firstInit(obj));
	}
	
	/// <summary>
	/// Deferred to the end of the frame. Animals are pinned, linked to this entity's ID and face
	/// either way at even odds. RandomMove gets the place points and speed and jumps at once, and
	/// any Rigidbody is removed.
	/// </summary>
	IEnumerator firstInit(GameObject obj){
		yield return new WaitForEndOfFrame();
		var es=obj.GetComponent<EntityAnimal>();
		var rm=obj.GetComponent<RandomMove>();
		var rb=obj.GetComponent<Rigidbody>();
		if (es) {
			es.movable=false;
			es.parentID=GetComponent<EntityBase>().ID;
		}
		if (es)
			es.revert=UnityEngine.Random.value>0.5f;
		if (rm){
			rm.initPoints(places,MoveSpeed);
			rm.doRandJump();
		}
		if (rb)
			Destroy(rb);
    }
}
