/*
 * A house entity with no states, timer, drops or jobs; its state and job overrides do nothing or
 * return NONE, false or 0. Serialize gives null. Loading and launching only attach it under
 * PlayerEntities when it has no parent.
 */
using UnityEngine;

public class EntityHouse : EntityBase {
	public override void AfterWake()
	{	
		WhoAmI = EntityTypes.HOUSE;
	}

	public override void Show(){
		if (texturedObject!=null && !(texturedObject.activeSelf)){
			texturedObject.SetActive(true);
		}
	}
	
	public override void Hide(){
		if (texturedObject!=null && (texturedObject.activeSelf)){
			texturedObject.SetActive(false);
		}
	}

	void Start(){
		// Launching here only attaches the house, and only once the profile is loaded.
		if (Profile.loaded){
			lounch();
		}
	}

	public override JSONObject Serialize(){
		return null;
	}
	public override void LoadParameters(JSONObject data){
		AttachToParent();
	}

	public override void lounch(bool forcibly = false){
		AttachToParent();
	}

	public override PlaintState ActionState(){
		return PlaintState.NONE;
	}
	
	public override bool setJob(string pName){ return false; }
	
	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD){  return false; }
	
	public override void harvest(){ }
	
	public override void boost(){ }
	
	public override int boostPrice(){ return 0; }
	
	public override void ChangeState(string stateName){ }
	public override void NextState(){ }

	public override bool revert {get; set;}

	public override void stop(){	}

	public override void AttachToParent(){
		// An existing parent is kept; myTrans is the transform that gets reparented.
		if (myTrans.parent==null) {
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public override void ChangeViewState(AnimationSituation pSituation){
	}

	public override void placed(){
		afterPlaced();
	}

	public override void OnClick(){
	}

}
