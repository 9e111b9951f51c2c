/*
 * Runs a production building as a timed state machine, where each state may carry a timer,
 * required items and drop items. setJob pays for a job and then either starts it or queues it in
 * jobStack. Update checks about every half second, turns the remaining time into a percent and
 * calls NextState once the end time passes Clocks.time. NextState rolls drops into table, and
 * harvest empties table one run of equal items at a time into storage. LoadParameters and
 * Serialize move state, position, table, jobs and timer to and from a JSONObject. LoadParameters
 * calls stop, so Update stays idle until lounch runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using P31RestKit;

public class EntityFactory: EntityBase {
	[NonSerialized]
	public bool timerOn;
	/// <summary>
	/// Item type names waiting to be harvested, in drop order; equal names may repeat, and a
	/// leading run of equal names is harvested together.
	/// </summary>
	public List<string>     table = new List<string>();
	public DropSprite[]		dropSprites;
	/// <summary>
	/// How far Clocks.time had passed the finished timer; ChangeState subtracts it from the next
	/// timer so a queued job absorbs the overrun.
	/// </summary>
	private long			dTime;
	/// <summary>
	/// Collects frame time so the body of Update runs about every 0.5 seconds.
	/// </summary>
	private float		myDeltaTime;
	
	#region EntityBase implementation
	public EntityFactory():base(){}
	

	public override void AfterWake ()
	{
		WhoAmI = EntityTypes.FACTORY;
		jobStack = new List<string>();
		
		clickMe = GetComponentInChildren<clickIco>();
		if (clickMe != null){
			clickMe.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Entities that exist once the profile is loaded launch themselves; otherwise lounch must be
	/// called later.
	/// </summary>
	void Start () {
		if (player == null) {
			Debug.LogError(name+" doesnt have player!");
		}
		if (Profile.loaded){
			lounch(false);
		}
	}
	
	/// <summary>
	/// With forcibly set, an entity that is already running is launched again.
	/// </summary>
	public override void lounch (bool forcibly = false)
	{
		if (lounched && !forcibly){
			return;
		}
		lounched = true;
		if (currentState == null || currentState.name == string.Empty) {
			currentState = GetStateByName(defaultState);
		}
		// Values below -2 hold a remaining time as a negative number, for a state with a timer.
		// Serialize writes an unset timer as "-5", which an idle state keeps as no timer. Values
		// from -2 to 0 leave the timer off.
		if (currentTimer < -2 && currentState.timer > 0) {
			timerOn = true;
			// Example: a stored -30 with Clocks.time 1000 gives 1000 - (-30) = 1030, an end time
			// 30 ahead.
			currentTimer = Clocks.time - currentTimer;
		} else if (currentTimer > 0) {
			timerOn = true;
		}
		ChangeViewState(AnimationSituation.NONE);
	}
    /// <summary>
    /// With currentState cleared, lounch falls back to defaultState unless a state is set first.
    /// </summary>
    public override void stop ()
	{
		lounched = false;
		currentState = null;
	}
	
	public override void AttachToParent()
	{
		if (myTrans.parent == null){
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}
	
	public override void LoadParameters (JSONObject data)
	{
		// The state name is read before stop() but applied after the other fields.
		string state = string.Empty;
		 
		if (data.HasField("state")){
			state = data.GetField("state").str;
		}
		stop();
		
		if (data.HasField("ID")){
			ID = data.GetField("ID").str;
		}
		AttachToParent();
		if (data.HasField("positionX")){
			myTrans.position = new Vector3(data.GetField("positionX").n, myTrans.position.y, data.GetField("positionZ").n);
		}
		// X/Z, the form Serialize writes, is read after positionX/positionZ, so it wins when both
		// are present.
		if (data.HasField("X")){
			myTrans.position = new Vector3(data.GetField("X").n, myTrans.position.y, data.GetField("Z").n );
		}
		if (data.HasField("territoryNumber")){
        	territory_id = (int)data.GetField("territoryNumber").n;
		} 
		// terrID likewise overrides territoryNumber.
		if (data.HasField("terrID")){
        	territory_id = (int)data.GetField("terrID").n;
		}
		
		if (data.HasField("slotAvail")){
			stackSlotAvail = (int)data.GetField("slotAvail").n;
		} else {
			// Without a saved value the slot count starts at stackSlotBase.
			stackSlotAvail = stackSlotBase;
		}
		

		table.Clear();
		if (data.HasField("table")){
			// Entries that are blank after trimming are skipped, so "a;;b" yields two items; kept
			// entries are stored untrimmed.
			string[] tab = data.GetField("table").str.Split(new char[]{';'});
			foreach(string item in tab){
				if (item.Trim() != string.Empty){
					table.Add(item);
				}
			}
		}
		 
		jobStack.Clear();
		if (data.HasField("jobs")){
			string[] tab = data.GetField("jobs").str.Split(new char[]{';'});
			foreach(string item in tab){
				if (item.Trim() != string.Empty){
					jobStack.Add(item);
				}
			}
		}
		 
		if (state != string.Empty){
			currentState = GetStateByName(state);
		}
		// The raw value is kept, negatives included, for lounch to interpret; with no value the
		// previous timer stays.
		if (data.HasField("timer") && data.GetField("timer").str != string.Empty) {
			currentTimer = long.Parse(data.GetField("timer").str);
		}
		 
		// On a friend's farm the click icon shows only where the friend allows a click on this ID.
		if ((!Profile.MyFarm) && (clickMe != null)) {
			if (Profile.curFriend.canClick(ID)) {
				clickMe.gameObject.SetActive(true);
			} else if (clickMe.gameObject.activeSelf) {
				clickMe.gameObject.SetActive(false);
			}	
		} 
	}
	
	public override JSONObject Serialize ()
	{
		string state = string.Empty;
		if (currentState != null) {
			state = currentState.name;
		}
		// An entity that is still the shop item being placed is not saved.
		if (shopItem != null && shopItem.name == name) {
			// do not save
			return null;
		}
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("X", myTrans.position.x);
		data.AddField("Z", myTrans.position.z);
		data.AddField("asset", gameObject.name);
		data.AddField("ID", ID); 
		if (territory_id > 0) {
			data.AddField("terrID", territory_id); 
		}
		// Joined with ';' to match the split in LoadParameters.
		if (table.Count > 0){
			string tmp = string.Empty;
			foreach(string item in table){
				if (tmp == string.Empty){
					tmp = item;
				} else {
					tmp = tmp + ";" + item;
				}
			}
			data.AddField("table", tmp);
		}
		if (jobStack != null && jobStack.Count > 0){
			string tmp = string.Empty;
			foreach(string item in jobStack){
				if (tmp == string.Empty){
					tmp = item;
				} else {
					tmp = tmp + ";" + item;
				}
			}
			data.AddField("jobs", tmp);
		}
		data.AddField("slotAvail", stackSlotAvail);
		if (state != string.Empty){
			data.AddField("state", state);
		}
		
		if (currentTimer == 0) {
			data.AddField("timer", "-5");
		} else {
			// Running end times and the -1 of a timerless state are written as they are.
			data.AddField("timer", currentTimer.ToString());
		}
		
		return data;
	}

	public override bool revert { get; set; }
	#endregion
	
	void Update () {
		if (!lounched){
			return;
		}
		myDeltaTime += Time.deltaTime;
		if (myDeltaTime < 0.5f){
			return;
		}
		if ((clickMe != null) && Profile.MyFarm){
			// On the own farm the click icon shows while less than Game.freeSpeedUpTime remains,
			// the window where boostPrice returns 0.
			if (currentTimer > 0 && (currentTimer - Clocks.time < Game.freeSpeedUpTime)){
				if (!clickMe.gameObject.activeSelf){
					clickMe.gameObject.SetActive(true);
				}
			}else if (clickMe.gameObject.activeSelf){
				clickMe.gameObject.SetActive(false);
			}	
		}
		myDeltaTime = 0;
		
		
		// 0 and -1 mean no running timer, so progress shows as complete.
		if (currentTimer != 0 && currentTimer != -1){
			float tmDelta = currentTimer - Clocks.time;
			// An end time further out than the state's full timer is pulled in. Example: timer 60
			// with 90 left sets the end to now + 60, so percent is 0.
			if (currentState != null && tmDelta > currentState.timer){
				currentTimer = Clocks.time + currentState.timer;	
				tmDelta = currentState.timer;
			}
			if (currentState == null){
				percent = 0;
			} else{
				// Example: timer 60 with 15 left gives (1 - 15/60) * 100 = 75.
				percent = (1f-tmDelta/currentState.timer) * 100;
			}
			
			if (percent > 100){
				percent = 100f;
			}
		} else {
			percent=100;
		}
		if (currentTimer < Clocks.time && currentTimer > 0 ){
			// The overrun is kept so ChangeState can shorten the next job by it.
			dTime = Clocks.time - currentTimer;
			NextState();
			Traning.changeState(EnableAction.ENTITY_TIMER_END, this.gameObject);
		}
	}
	
	/********
	 * functions
	 */
	 
	void updateDropSprite(){
		// Fills dropSprites in order with the table entries that are not experience, one entry per
		// sprite, and hides sprites left without one. Example: [wheat, experience, corn] with
		// three sprites shows wheat, then corn, and hides the third.
		int curIndex = 0;
		for(int i=0;i < dropSprites.Length;i++){
			int lastIndex = curIndex;
			for(int j=curIndex;j < table.Count;j++){
				if (table[j] != "experience"){
					curIndex = j+1;
					dropSprites[i].gameObject.SetActive(true);
					dropSprites[i].init(table[j]);
					break;
				}
			}
			if (lastIndex == curIndex){
				dropSprites[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// If any required item is short, returns the full list and removes nothing. Otherwise it
	/// removes all of them and returns null, so null means the cost is already paid.
	/// </summary>
	ItemPrice[] getPrice(string pName){
		EntityStateType state = GetStateByName(pName);
		if (state.requiredItems.Length > 0){
			foreach(ItemPrice it in state.requiredItems){
				if (PlayerItems.itemCount(it.typeName) < it.count){
					return state.requiredItems; 
				}
			}
			foreach(ItemPrice it in state.requiredItems){
				PlayerItems.RemoveItem(it.typeName, it.count, gameObject, "seed");
			}
		}
		return null;
	}
	
	
	
	/// <summary>
	/// Refuses once jobStack holds stackSlotAvail jobs.
	/// </summary>
	public override bool setJob(string pName){
		if (jobStack.Count < stackSlotAvail){
			return AddJob(pName);
		}
		return false;
	}
	
	bool AddJob(string pName){
		dTime = 0;
		// Seeds are checked before getPrice, because getPrice charges the items when they are
		// sufficient.
		List<string> remItems = PlayerEntities.checkSeeds(GetStateByName(pName).requiredItems);
		
		if (remItems != null){
			GUID.instance.lastSeed(remItems, this, pName);
			return false;
		}
		ItemPrice[] needList = getPrice(pName);
		if (needList != null){
			GUID.instance.notEnought(needList, this, pName);
			return false;
		}
		// A timer below 1 (0, -1 or a negative) means idle, so the job starts now; otherwise
		// NextState takes it from the queue later.
		if (currentTimer < 1) {
			ChangeState(pName);
		} else {
			jobStack.Add(pName);
		}
		return true;
	}
	
	
	public bool sow(string plaintName){
		return true;
	}
	
	/// <summary>
	/// Free when no timer runs, when less than Game.freeSpeedUpTime is left, or while the training
	/// flag is off.
	/// </summary>
	public override int boostPrice(){
		if (currentTimer < 1){
			return 0;
		}
		float leftTime = currentTimer - Clocks.time;
		if (leftTime < Game.freeSpeedUpTime){
			return 0;
		}
		if (Traning.isEnabled(EnableAction.COST_BOOST_PRICE)){
			// Example: 5400 left gives 5400/30/60 = 3, plus 1 = 4 rubies.
			return (int)(leftTime/30/60) + 1;
		} else {
			return 0;
		}
	}
	public override void boost(){
		int ruby = PlayerItems.itemCount("ruby");
		int price = boostPrice();
		string prod = currentProduct();
		if (ruby >= price){
			// Analytics sits in a try so that a logging failure does not stop the purchase below.
			try{
				if ((currentState != null) && (currentState.plaintState == PlaintState.BROKEN) && (prod==string.Empty)){
					NerdFlurry.log("Monetization - Speed-up Construction", 
						NerdFlurry.str("Building ID", name) +
						NerdFlurry.num("Rubies", price)+
						NerdFlurry.userLevel()+
						NerdFlurry.userCoins()+ 
						NerdFlurry.userRubies()+ 
						NerdFlurry.totalTime()+
						NerdFlurry.levTime()
					);
				} else if ( prod != string.Empty ){
					NerdFlurry.log("Monetization - Speed-up Production", 
						NerdFlurry.str("Resource ID", prod) +
						NerdFlurry.num("Rubies", price)+
						NerdFlurry.userLevel()+
						NerdFlurry.userCoins()+ 
						NerdFlurry.userRubies()+ 
						NerdFlurry.totalTime()+
						NerdFlurry.levTime()
						);
					NerdFlurry.log("Monetization - Speed-up Production - "+prod, 
						NerdFlurry.str("Resource ID", prod) +
						NerdFlurry.num("Rubies", price)+
						NerdFlurry.userLevel()+
						NerdFlurry.userCoins()+ 
						NerdFlurry.userRubies()+ 
						NerdFlurry.totalTime()+
						NerdFlurry.levTime()
						); 
				}
			}catch {
				Debug.LogError("Error log when boost");
			}
			PlayerItems.RemoveItem("ruby", price, gameObject, "boost");
			dTime = 0;
			StoryList.speedUp(prod);
			// Ends the current state at once, with no overrun carried over.
			NextState();
		} else {
			StartCoroutine(GUID.instance.notEnoughtDelay("ruby", price - ruby, "Speed-up"));
		}
		// Training is notified whether or not the boost was paid.
		Traning.changeState(EnableAction.ENTITY_BOOST, null);
	}
	
	public override void ChangeState(string stateName){
		// Entities without states ignore state changes.
		if (states.Length == 0){
			return;
		}
		currentState = GetStateByName(stateName);
		if (currentState.timer > 0){
			// Example: timer 60, Clocks.time 1000 and dTime 5 give an end time of 1055.
			currentTimer = currentState.timer + Clocks.time - dTime;
		} else {
			// -1 marks a state without a timer; Update shows it at 100% and never advances it.
			currentTimer = -1;
		}
		percent = 0;
		dTime = 0;
		ChangeViewState(AnimationSituation.NONE);
		if (Profile.loaded && (GUID.instance != null) && (Traning.isEnabled(EnableAction.QUEST_CHECK))){
			GUID.instance.facedQList.checkAll();
		}
	}
	
	
	public override void ChangeViewState(AnimationSituation pSituation){
		
		// Picks the situation matching pSituation, else the state's default, and shows its first
		// view; a view with an empty name hides the model.
		currentSituation = getSituation(currentState, string.Empty, pSituation );
		PercentView view = currentSituation.views[0];
		
		
		if (view.name != string.Empty){
			if ((view.playSound) && SoundControl.instance.enableSounds){
				audio.Play();
			}
			if (playAnimation(view))
				Show();
			else
				Hide();
		} else {
			Hide();
		}
		updateDropSprite();
	}
	
	/// <summary>
	/// SOW reports GROW while timerOn is set and READY otherwise; any state not listed counts as
	/// GROW.
	/// </summary>
	public override PlaintState ActionState(){ 
		if (currentState == null || currentState.plaintState == PlaintState.NONE){
			return PlaintState.NONE;
		} else if (currentState.plaintState == PlaintState.EMPTY){
			return PlaintState.EMPTY;
		} else if (currentState.plaintState == PlaintState.READY){
			return PlaintState.READY;
		} else if (currentState.plaintState == PlaintState.SOW){
			if (timerOn){
				return PlaintState.GROW;
			} else {
				return PlaintState.READY;
			}
		} else {return PlaintState.GROW;}
	}
	
	
	public override void NextState(){
		if (currentState == null){
			return;
		}
		
		if (currentState.dropItems != null && currentState.dropItems.Length > 0){
			foreach(EntityDropItem it in currentState.dropItems){
				// Range(0,100) yields 0 to 99, so a chance of 30 passes on 30 of 100 values.
				if (UnityEngine.Random.Range(0,100) < it.chance){
					// Random.Range with ints never returns the upper bound, hence the + 1 for
					// maxCount itself to be rolled.
					int cnt = UnityEngine.Random.Range(it.minCount, it.maxCount + 1);
					for(int i=0;i<cnt;i++){
						table.Add(it.itemType);
					}
				}
				
			}
			Traning.changeState(EnableAction.ENTITY_DROP, this.gameObject);
		}
		
		// A queued job takes precedence over the state's own nextState.
		if (jobStack != null && jobStack.Count > 0){
			string job = jobStack[0];
			jobStack.RemoveAt(0);
			ChangeState(job);
		} else {
			if (currentState.nextState != string.Empty){
				dTime = 0;
				// A state naming itself as next is left as it is, without restarting its timer.
				if (currentState.nextState == currentState.name){
					return;
				}
				ChangeState(currentState.nextState);
			}
		}
		
	}
	
	/// <summary>
	/// A match by name (when given) or by situation (when not NONE) is returned at once. Otherwise
	/// the last DEFAULT is used, then the element after cs, then the first element.
	/// </summary>
	public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit=AnimationSituation.NONE, SituationView cs = null){
		SituationView defV = null;
		if (state == null){
			return null;
		}
		foreach(SituationView sv in state.situations){
			if ((sv.name == pName && pName != string.Empty) || (sv.situation == pSit && pSit != AnimationSituation.NONE)){
				return sv;
			}
			if (sv.situation == AnimationSituation.DEFAULT){
				defV = sv;
			}
		}
		if (defV == null){
			if (cs != null){
				// The loop stops before the last element, so stepping past the end falls through
				// to situations[0] and wraps.
				for(int i=0;i < state.situations.Length - 1;i++){
					if (state.situations[i] == cs){
						return state.situations[i+1];
					}
				}
			}
			return state.situations[0];
		}
		return defV; 
	}
	
	/// <summary>
	/// A table drop needs only a waiting item. A field drop needs no running timer, room in storage
	/// and the price of nextState.
	/// </summary>
	public override bool IsReadyForDrop (DropType dropType = DropType.FIELD)
	{
	 	if (dropType == DropType.TABLE){
			return table.Count > 0;
		} else {
			if (!timerOn && currentState.dropItems.Length > 0){
				if (EntityStorage.instance.canAccommodate(currentState.dropItems)){
					// getPrice removes the next state's items here when they are sufficient.
					if (getPrice(currentState.nextState) == null){
						return true;
					} else {
						GUID.instance.notEnought(GetStateByName(currentState.nextState).requiredItems, this, currentState.nextState);
						return false;
					}
				} else {
					GUID.instance.ShowStoreInc();
					return false;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Counts the leading run of entries equal to table[0]; with del it removes all of the run but
	/// the first. Example: [egg, egg, egg, milk] gives 3, and with del leaves [egg, milk].
	/// </summary>
	int tableDropCount(bool del = false){
		int index = 1;
		int count = 1;
		while (table.Count > index && table[index] == table[0]){
			if (del){
				table.RemoveAt(index);
			} else {
				index++;
			}
			count++;
		}
		return count;
	}
	public override void harvest(){
		// Waiting drops are collected before the state advances.
		if (table.Count > 0){
			dropFromTable();
		} else {
			NextState();
			Traning.changeState(EnableAction.ENTITY_HARVEST, null);
		}
		
	}
	
	void dropFromTable ()
	{
		if (table.Count < 1){
			return;
		}
		// Experience and coin bypass the storage capacity check.
		if (table[0] != "experience" && table[0] != "coin"){
			int count = tableDropCount() ;
			if (!EntityStorage.instance.canAccommodate(table[0], count)){
				GUID.instance.ShowStoreInc();
				return;
			}
		}
		// The run collapses to a single entry, which is removed after dropItem gets the whole
		// count.
		int dropCount = tableDropCount(true);
		dropItem(table[0], dropCount, "Harvest");
		// расход
		table.RemoveAt(0);
		Traning.changeState(EnableAction.ENTITY_DROP_TABLE, null);
		if (table.Count > 0 && table[0] == "experience"){
			// если много дропа опыта выпадало последовательно подряд 
			dropFromTable();
			return;
		}
		updateDropSprite();
	}
	
	/// <summary>
	/// The tree is found on myBuildingObject.
	/// </summary>
	void harvestMe ()
	{
		if (myBuildingObject != null){
			EntityTree tree = myBuildingObject.gameObject.GetComponent<EntityTree>();
			if (tree != null){
				tree.harvestFruit(gameObject);
			} else {
				Debug.LogError("EntityTree not found!");
			}
		}
	}
	
	void destroyMe ()
	{
		// Fruits notify their tree before the entity is removed.
		if (WhoAmI == EntityTypes.FRUIT){
			harvestMe();
		}
		Entities.DestroyEntity(gameObject);
		gameObject.SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
	}
	
	public override void Show () 
	{
		if (texturedObject && !texturedObject.activeSelf){
			texturedObject.SetActive(true);
		} 
	}
	
	public override void Hide () 
	{
		if (texturedObject && texturedObject.activeSelf){
			texturedObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the first drop that is neither coin nor ruby; boost uses it for logging and
	/// StoryList.
	/// </summary>
	public string currentProduct(){
		if (currentState == null || currentState.dropItems == null){
			return string.Empty;
		}
		foreach(EntityDropItem itm in currentState.dropItems){
			if (itm.itemType != "coin" && itm.itemType != "ruby"){
				return itm.itemType;
			}
		}
		return string.Empty;
	}
	
	
	public override void placed ()
	{
		// Entities placed from the shop start in the "build" state.
		if (shopItem != null){
			ChangeState("build");
			Traning.changeState(EnableAction.ENTITY_PLACED_BUILD,  null);
			if (SoundControl.instance.enableSounds){
				SoundControl.instance.PlaySound(SoundControl.instance.buildSound);
			}
		}
		afterPlaced();
		
	}
	
	#region SectorMap.IMapClick implementation
	public override void OnClick ()
	{
	
	}
	#endregion
	
}
