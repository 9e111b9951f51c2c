/*
 * A garden bed entity that runs a timed state machine. A state is picked by name, and its timer
 * becomes an absolute deadline on Clocks.time. Update checks that deadline about twice a second to
 * work out a growth percent and switch views, and TimerEnd then either moves on to the next state
 * by itself or waits for the player to harvest the drops. Sowing goes setJob → sow → getPrice,
 * which charges the target state's required items before ChangeState. Leaving a state that has
 * drops rolls and drops items. Serialize and LoadParameters carry position, territory, state name
 * and timer through JSON.
 */
using UnityEngine;

public class EntityGardenBed : EntityBase {
	/// <summary>
	/// The view entry of currentSituation now shown; null makes ChangeViewState or
	/// OnAnimationComplete choose one again.
	/// </summary>
	private PercentView currentView;
	/// <summary>
	/// Percent at which the next view of a PERCENT situation takes over; -1 makes the next percent
	/// check always pass.
	/// </summary>
	int nextPercent;
	/// <summary>
	/// Adds up frame time so the timer work in Update runs about every 0.5 seconds, not every
	/// frame.
	/// </summary>
	float myDeltaTime;
	public override void AfterWake(){
		WhoAmI = EntityTypes.GARDENBED;
	}

	void Start(){
		// The AnimationComplete subscription lets TODEFAULT states fall back to their default
		// situation after an animation ends.
		if (player != null){
			player.AnimationComplete+=OnAnimationComplete;
		} else {
			Debug.LogError(this.name+" doesnt have player!");
		}
		if (Profile.loaded){
			lounch();
		}
	}

	public override void lounch(bool forcibly = false){
		// With forcibly=true the setup runs again even on a launched bed.
		if (lounched && !forcibly){ return; }
		lounched = true;
		if (currentState==null || currentState.name==string.Empty){
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}
		if (currentState!=null && currentSituation==null){
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}
		// A value below -2 holds the remaining seconds as a negative number and becomes a
		// deadline, e.g. -600 gives Clocks.time + 600. Values from -2 to 0 mean the timer of a
		// timed state has already run out.
		if (currentTimer < -2){
			currentTimer = Clocks.time - currentTimer;
		} else if (currentTimer < 1 && currentState.timer > 0){
			TimerEnd();
		}
	}

	/// <summary>
	/// Clears the state so the next lounch starts over; LoadParameters calls this, so a loaded bed
	/// stays unlaunched until lounch runs again.
	/// </summary>
	public override void stop(){
		lounched=false;
		currentState=null;
		currentSituation=null;
	}

	public override void AttachToParent(){
		if (this.gameObject.transform.parent==null) {
			this.gameObject.transform.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public override void LoadParameters(JSONObject data){
		string stateName = string.Empty;
		if (data.HasField("state")) { stateName= data.GetField("state").str; }
		stop();
		if (data.HasField("ID")) { ID = data.GetField("ID").str; }
		if (ID=="9801ee9a-d705-45a7-a370-8e1a31118d8b"){ Debug.Log ("u"); }
		AttachToParent();
		// Both key spellings are accepted; when both are present, the later "X"/"Z" and "terrID"
		// values win. Y always keeps the current height.
		if (data.HasField ("positionX")) {
			base.transform.position = new Vector3 (data.GetField ("positionX").n, base.transform.position.y, data.GetField ("positionZ").n);
		}
		if (data.HasField ("X")) {
			base.transform.position = new Vector3 (data.GetField ("X").n, base.transform.position.y, data.GetField ("Z").n);
		}
		if (data.HasField ("territoryNumber")) {
			territory_id = (int)data.GetField ("territoryNumber").n;
		}
		if (data.HasField ("terrID")) {
			territory_id = (int)data.GetField ("terrID").n;
		}

		// The situation is cleared so that lounch picks the DEFAULT situation of the loaded state.
		if (stateName!=string.Empty){
			currentState = GetStateByName(stateName);
			currentSituation = null;
		}

		if (data.HasField ("timer") && data.GetField ("timer").str!=string.Empty) {
			// The timer string is read with long.Parse, so text that is not a number throws here.
			currentTimer = long.Parse(data.GetField ("timer").str);
		}
	}

	public override JSONObject Serialize(){
		// Returns null instead of data when this object's name equals the shop item's name.
		if (shopItem!=null && shopItem.name==this.name){ return null; }
		var jsonData = new JSONObject(JSONObject.Type.OBJECT);
		jsonData.AddField ("X", base.transform.position.x);
		jsonData.AddField ("Z", base.transform.position.z);
		jsonData.AddField ("asset", this.gameObject.name);
		jsonData.AddField ("ID", this.ID);
		if (territory_id>0){ jsonData.AddField ("terrID", territory_id); }
			
		if (currentState!=null){
			jsonData.AddField("state", currentState.name);
		}
		// Only a running deadline is written, so a finished timer comes back as absent.
		if (currentTimer>0){
			jsonData.AddField("timer", currentTimer.ToString());
		}
		return jsonData;
	}

	public override bool revert {get; set;}

	void Update(){
		if (!lounched){ return; }
		if (ID=="9801ee9a-d705-45a7-a370-8e1a31118d8b"){ Debug.Log ("u"); }
		myDeltaTime+=Time.deltaTime;
		if (myDeltaTime<0.5f){ return; }
		myDeltaTime = 0;
		// Example: a state timer of 600 with the deadline 150 s away gives percent (1 − 150/600) ×
		// 100 = 75. If more time remains than the whole state timer, the deadline is pulled in to
		// Clocks.time + timer first.
		if (currentTimer>0){
			if (currentTimer<Clocks.time){
				TimerEnd();
			} else {
				float needSeconds = (currentTimer-Clocks.time);
				if (currentState != null && needSeconds > currentState.timer){
					currentTimer = Clocks.time + currentState.timer;
					needSeconds = currentState.timer;
				}
				if (currentState==null){
					this.percent = 0;
				} else {
					this.percent = (1f-(needSeconds/currentState.timer))*100; 
				}
				if (this.percent > 100){ this.percent = 100; }
				// Reaching nextPercent switches to the next growth view.
				if (this.percent >= nextPercent ){
					ChangeViewState(AnimationSituation.NONE);
				}
			}
		}
	}

	/// <summary>
	/// Marks the timer as done (-1, percent 100). A state without drops moves on by itself only if
	/// its next state needs no items. A state with drops stays and refreshes its view so the
	/// harvest view shows. openMenuOnStateChange is set by boost when no similar entity was found
	/// nearby.
	/// </summary>
	public void TimerEnd(){
		Traning.changeState(EnableAction.ENTITY_TIMER_END, this.gameObject);
		this.currentTimer = -1;
		nextPercent = -1;
		this.percent = 100;
		if (currentState.dropItems == null || currentState.dropItems.Length<1){
			if (currentState!=null && currentState.nextState !=null && currentState.nextState!=string.Empty){
				EntityStateType nextState = GetStateByName(currentState.nextState);
				if (nextState.requiredItems==null || nextState.requiredItems.Length<1){
					NextState();
				}
			}
		} else {
			this.ChangeViewState(AnimationSituation.NONE);
		}
		if (openMenuOnStateChange){
			openMenuOnStateChange=false;
			if (currentState.dropItems.Length>0){
				Control.instance.ChangeCurrentTarget(this.gameObject);
				Control.instance.doShowMenu();
			} else {
                Control.Enable();
            }
		}
	}

	public void OnStateUpdate(AnimationSituation pSituation){
		if (currentState == null){ return; }
		this.Show();
		this.gameObject.BroadcastMessage("OnStateChange", this, SendMessageOptions.DontRequireReceiver);
		ChangeViewState(pSituation);
		if ((this.gameObject!=null)&&(Control.instance!=null)) {
			Control.instance.updateState(this.gameObject);
		}
	}

	/// <summary>
	/// Returns the full required list, with nothing removed, when any item is short. Items are
	/// removed only after every count passes, so the player is never charged in part. Returns null
	/// when the state needs nothing or the items were taken.
	/// </summary>
	ItemPrice[] getPrice(string pName){
		EntityStateType pState = GetStateByName(pName);
		if (pState.requiredItems.Length>0){
			foreach(ItemPrice NeedItem in pState.requiredItems){
				if (PlayerItems.itemCount(NeedItem.typeName)<NeedItem.count){
					return pState.requiredItems;
				}
			}
			foreach(ItemPrice NeedItem in pState.requiredItems){
				PlayerItems.RemoveItem(NeedItem.typeName, NeedItem.count, this.gameObject, "seed");
			}
		}
		return null;
	}

	public override bool setJob(string pName){
		// Only an EMPTY bed accepts a job.
		if (this.currentState!=null && this.currentState.plaintState==PlaintState.EMPTY){
			return sow(pName);
		}
		return false;
	}

	public bool sow(string plaintName){
		ItemPrice[] needList = getPrice(plaintName);
		// On a shortage the missing items are shown and the state stays as it is.
		if (needList!=null){
			GUID.instance.notEnought(needList, this, plaintName);
			return false;
		}
		ChangeState(plaintName);
		return true;
	}

	/// <summary>
	/// Example: 4000 s left gives (int)(4000/1800 + 1) = 3 rubies. The price is 0 with no running
	/// timer, below Game.freeSpeedUpTime, or when Traning does not enable COST_BOOST_PRICE.
	/// </summary>
	public override int boostPrice(){
		if (currentTimer<1){ return 0;}
		float needSeconds = (currentTimer-Clocks.time);
		if (needSeconds<Game.freeSpeedUpTime){ return 0; }

        if (Traning.isEnabled(EnableAction.COST_BOOST_PRICE, string.Empty))
        {
            return (int)(needSeconds / 1800f + 1);
        }

		return 0;
	}

	public override void boost(){
		var rubin = PlayerItems.itemCount("ruby");
		int need = boostPrice();
		string product = currentProduct();
		if (rubin >= need){
            // Logging is wrapped so that a failure there does not stop the boost.
            try
            {
                if (currentState != null && currentState.plaintState == PlaintState.BROKEN && product == string.Empty)
                {
                NerdFlurry.log("Monetization - Speed-up Construction",
                    NerdFlurry.str("Building ID", name) + NerdFlurry.num("Rubies", need) +
                    NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() +
                    NerdFlurry.totalTime() + NerdFlurry.levTime());
                }
                else if (product != string.Empty)
                {
                NerdFlurry.log("Monetization - Speed-up Production",
                    NerdFlurry.str("Resource ID", product) + NerdFlurry.num("Rubies", need) +
                    NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() +
                    NerdFlurry.totalTime() + NerdFlurry.levTime());
                    NerdFlurry.log("Monetization - Speed-up Production - " + product,
                        NerdFlurry.str("Resource ID", product) + NerdFlurry.num("Rubies", need) +
                        NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() +
                        NerdFlurry.totalTime() + NerdFlurry.levTime());
                }
            }
            catch { Debug.LogError("Error log when boost"); }
			PlayerItems.RemoveItem("ruby", need, this.gameObject, "boost");
			var nextEntityBase = EntityBase.findNearSimilar(this, true);
			if (nextEntityBase!=null){
				this.StartCoroutine(Control.instance.delayChangeTarget(nextEntityBase.gameObject));
			} else {
				openMenuOnStateChange=true;
			}
			// Setting the deadline to now lets Update call TimerEnd once Clocks.time moves past
			// it.
			currentTimer = Clocks.time;
			StoryList.speedUp(product);
		} else {
			this.StartCoroutine(GUID.instance.notEnoughtDelay("ruby", need-rubin, "Speed-up"));
		}
		// ENTITY_BOOST is reported whether or not the player could pay.
		Traning.changeState(EnableAction.ENTITY_BOOST, null);
	}

	public override void ChangeState(string stateName){
		if (states.Length==0){ return; }
		// Leaving a state with drops rolls each drop. The chance roll is 0..99, so a chance of 100
		// always drops, and the count runs from minCount to maxCount.
		if (currentState!=null && currentState.dropItems!=null && currentState.dropItems.Length>0){
			Traning.changeState(EnableAction.ENTITY_DROP, this.gameObject);
			Traning.changeState(EnableAction.ENTITY_HARVEST, this.gameObject);
			foreach(EntityDropItem drop in currentState.dropItems){
				var chance = UnityEngine.Random.Range(0, 100);
				if (chance < drop.chance){
					int count = UnityEngine.Random.Range(drop.minCount, drop.maxCount + 1);
					dropItem(drop.itemType, count, "Harvest");

				}
			}
		}
		// Example: a timer of 300 at Clocks.time 1000 sets the deadline to 1300; a state without a
		// timer gets -1. OnStateUpdate then shows the bed, broadcasts OnStateChange and refreshes
		// the view.
		this.currentState = GetStateByName(stateName);
		this.percent = 0;
		nextPercent = -1;
		currentView = null;
		currentSituation=null;
		if (currentState.timer >0){
			currentTimer = Clocks.time+currentState.timer;
		} else {
			currentTimer = -1;
		}
		OnStateUpdate(AnimationSituation.NONE);
	}

	public override PlaintState ActionState(){
		if (currentState==null || currentState.plaintState==PlaintState.NONE){ return PlaintState.NONE; }
		if (currentState.plaintState==PlaintState.EMPTY){
			return PlaintState.EMPTY;
		}
		if (currentState.plaintState==PlaintState.READY){
			return PlaintState.READY;
		}
		// A sown state reports GROW while its deadline runs and READY once it is done. Any state
		// not listed here reports GROW.
		if (currentState.plaintState==PlaintState.SOW){
			if (this.currentTimer > 0){
				return PlaintState.GROW;
			} else {
				return PlaintState.READY;
			}
		}
		return PlaintState.GROW;
	}

	public override void NextState(){
		if (currentState!=null){
			if (currentState.nextState!=string.Empty){
				// A state whose nextState is itself is left alone, so its drops are not rolled
				// again.
				if (currentState.nextState==this.currentState.name){ return; }
				ChangeState(currentState.nextState);
			}
		}
	}

	/// <summary>
	/// A match by name or by situation is returned first; otherwise the last DEFAULT entry is kept.
	/// With no DEFAULT, RANDOM weighs the entries by AutoUseChance: with chances 30 and 50 and a
	/// roll of 45, 30 is not above 45 but 80 is, so the second entry wins. A roll past the sum
	/// falls back to the first weighted entry. SERIESLY returns the entry after cs, wrapping to the
	/// first.
	/// </summary>
	static public SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs=null){
		SituationView defView = null;
		if (state==null){ return null; }
		for(int n=0; n<state.situations.Length; n++){
			var sv = state.situations[n];
			if ((sv.name==pName && pName!=string.Empty) || (sv.situation==pSit && pSit!= AnimationSituation.NONE)){
				return sv;
			}
			if ((sv.situation == AnimationSituation.DEFAULT)){
				defView = sv;
			}
		}
		if (defView==null){
			if (state.AutoChangeType == changeViewType.RANDOM){
				int roll = UnityEngine.Random.Range(0,100);
				int sum = 0;
				SituationView defaultSitView = null;
				for(int n=0; n<state.situations.Length; n++){
					var sv = state.situations[n];
					if (sv.AutoUseChance>0){
						if (defaultSitView==null){ defaultSitView = sv; }
						sum += sv.AutoUseChance;
						if (sum > roll){ 
							return sv; }
					}
				}
				if (defaultSitView!=null){ return defaultSitView; }
				if (defView!=null){ return defView; }
				if (state.situations.Length>0){
					return state.situations[0];
				}
			} else if (state.AutoChangeType == changeViewType.SERIESLY){
				if (cs!=null){
					for(int n=0; n<state.situations.Length-1; n++){
						if (state.situations[n]==cs){ return state.situations[n+1]; }
					}
				}
				return state.situations[0];
			}
		}
		return defView;
	}

	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD){
        if (dropType == DropType.TABLE)
        {
            return false;
        }
		// Needs an expired timer and drops, plus room in storage. getPrice on the next state also
		// takes that state's required items as a side effect.
		if (currentTimer<1 && currentState.dropItems.Length>0){
			if (EntityStorage.instance.canAccommodate(currentState.dropItems)){
				if (getPrice(currentState.nextState)==null){
					return true;
				} else {
					GUID.instance.notEnought(GetStateByName(currentState.nextState).requiredItems, this, currentState.nextState);
					return false;
				}
			} else {
				// No room in storage brings up the store-increase prompt.
				GUID.instance.ShowStoreInc();
			}
		}
		return false;
	}
	
	public override void harvest(){
		NextState();
	}

	public override void Show(){
		if (texturedObject && !(texturedObject.activeSelf)){
			texturedObject.SetActive(true);
		}
	}

	public override void Hide(){
		if (texturedObject && texturedObject.activeSelf){
			texturedObject.SetActive(false);
		}
	}

	void OnAnimationComplete(){
		// After a non-default animation, TODEFAULT goes back to DEFAULT; otherwise nothing happens
		// once a view is already chosen.
		if (currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation!=AnimationSituation.DEFAULT){
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		} else if (currentView != null) {
			return;
		}
		currentView = currentSituation.views[0];
		if (currentView.name!=string.Empty){
			if (playAnimation(currentView)){
				Show();
			} else {
				Hide();
			}
		} else {
			Hide();
		}
	}

	public override void ChangeViewState(AnimationSituation pSituation){
        // NONE keeps the current situation unless there is none yet.
        if (currentSituation == null || currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE)
        {
			currentSituation = getSituation(currentState, string.Empty, pSituation);
			currentView=null;
		}

		if (currentSituation!=null){
			if ((currentSituation.animation==AnimationType.PERCENT && (percent >= nextPercent || currentTimer<1) )|| 
				(currentSituation.animation!=AnimationType.PERCENT && currentView==null)) {
				// Keeps the last view whose percent is at or below the current one. Example: views
				// at 0, 50 and 100 with percent 60 select 50, set nextPercent to 100, and stop at
				// 100.
				int len = currentSituation.views.Length;
				for(int i=0; i < len; i++){
					if (percent < currentSituation.views[i].percent && currentView!=null){ break; }
					currentView = currentSituation.views[i];
					if (i<len-1){
						nextPercent = currentSituation.views[i+1].percent;
					} else {
						nextPercent = 100;
					}
				}
				// A view with an empty name hides the textured object.
				if (currentView.name!=string.Empty){
					if (currentView.playSound && SoundControl.instance.enableSounds) {
						audio.Play ();
					}
					if (playAnimation(currentView)){
						Show();
					} else {
						Hide();
					}
				} else {
					Hide();
				}
			}
		}
	}

	/// <summary>
	/// The first drop that is not coin or ruby; boost uses it to label its log entry and to call
	/// StoryList.speedUp.
	/// </summary>
	public string currentProduct(){
		if (currentState==null || currentState.dropItems==null){ return string.Empty; }
		foreach(EntityDropItem drop in currentState.dropItems){
			if (drop.itemType!="coin" && drop.itemType!="ruby"){
				return drop.itemType;
			}
		}
		return string.Empty;
	}

	public override void placed(){
		afterPlaced();
	}

	public override void OnClick(){
	}
}
