/*
 * Runs a fruit through a timed state machine in which each state can carry a timer, drop items,
 * required items and animation situations. lounch or LoadParameters sets the current state, and
 * Update compares the stored end time with Clocks.time every 0.5 s to update percent and call
 * TimerEnd. TimerEnd either moves on to the next state or leaves a ready state with items for the
 * player to collect. Collecting runs IsReadyForDrop, which checks storage and pays the next
 * state's price, then harvest, NextState and ChangeState, which drops the old state's items and
 * removes the fruit from its tree on a HARVEST state. OnStateUpdate, ChangeViewState and
 * OnAnimationComplete keep the shown view in line with state and percent.
 */
using UnityEngine;
using System;

public class EntityFruit : EntityBase
{
	[System.NonSerialized]
	public string parentID;
	[System.NonSerialized]
	private PercentView currentView;
	[System.NonSerialized]
	private float myDeltaTime= 0f;
	/// <summary>
	/// Percent at which the next view of a PERCENT or STATIC situation starts; -1 lets any
	/// non-negative percent pass the redraw check in ChangeViewState.
	/// </summary>
	private float nextPercent = 0f;
	public EntityFruit()
	{
	}
	
	public override void AfterWake()
	{
		WhoAmI = EntityTypes.FRUIT;
	}
	
	// Use this for initialization
	void Start()
	{
		if (player != null)
		{
			player.AnimationComplete += OnAnimationComplete;
		}
		else
		{
			Debug.LogError(this.name + " doesnt have player!");
		}
		// The fruit starts here only if the profile is already loaded; otherwise lounch is not
		// called from this method.
		if (Profile.loaded)
		{
			lounch();
		}
	} 
	
	/// <summary>
	/// Has no effect when already launched, unless forcibly is set; a state that is missing or has
	/// no name falls back to defaultState with its DEFAULT situation.
	/// </summary>
	public override void lounch(bool forcibly=false)
	{
		if (lounched && !forcibly)  return;
		lounched = true;
		if (currentState == null || currentState.name == string.Empty)
		{
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}
		if (currentState != null && currentSituation==null)
		{
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}
		// A timer below 1 means none is running (-1, 0, or the -5 that Serialize writes for 0), so
		// the state is treated as finished at once, and this may advance it.
		if (currentTimer < 1)
		{
			TimerEnd();
		}
		this.AttachToParent();
		OnStateUpdate(AnimationSituation.NONE);
	}
	
	/// <summary>
	/// After stop, a later lounch that finds no state starts again from defaultState.
	/// </summary>
	public override void stop()
	{
		lounched = false;
		currentState = null;
		currentSituation = null;
	}
	
	/// <summary>
	/// Searches every EntityTree under PlayerEntities for the stored ID; the first match becomes
	/// the parent object and transform and is told about the fruit. Nothing happens when the fruit
	/// is already attached.
	/// </summary>
	public override void AttachToParent()
	{
		if (parentID != string.Empty && myBuildingObject == null)
		{
			EntityTree[] trees = PlayerEntities.instance.GetComponentsInChildren<EntityTree>();
			foreach(EntityTree tree in trees)
			{
				if (tree.ID == parentID)
				{
					myBuildingObject = tree.gameObject;
					myTrans.parent = myBuildingObject.transform;
					tree.added(this.gameObject);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the stored ID, or takes the ID of the parent object's EntityBase and stores it;
	/// returns an empty string when neither exists.
	/// </summary>
	public string ParentID()
	{
		if (!String.IsNullOrEmpty(parentID))
		{
			return parentID;
		}
		else if (myBuildingObject)
		{
			EntityBase tree = myBuildingObject.GetComponent<EntityBase>();
			if (tree != null && tree.ID != String.Empty)
			{
				parentID = tree.ID;
				return tree.ID;
			}
		}
		return String.Empty;
	}
		
	public override void LoadParameters(JSONObject data)
    {
		// stop clears lounched and the state, so the data below fully sets the state and lounch
		// can run again later.
		stop();
		if (data.HasField("ID"))
        {
            ID = data.GetField("ID").str;
        }
		if (data.HasField("PARENT_ID"))
		{
			parentID = data.GetField("PARENT_ID").str;
		}
		else
		{
			parentID = String.Empty;
		}
		AttachToParent();
		if (data.HasField("state")) 
        {
            currentState = GetStateByName(data.GetField("state").str);
			currentSituation = null;
        }
        // The timer is an absolute end time compared with Clocks.time; the "-5" written by
        // Serialize parses to -5, which counts as no running timer.
        if (data.HasField("timer") && data.GetField("timer").str != String.Empty) 
        {
            currentTimer = Int64.Parse(data.GetField("timer").str);
        }
		OnStateUpdate(AnimationSituation.NONE);
	}
	
	public override JSONObject Serialize()
    {
        JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
		ret.AddField("PARENT_ID", ParentID());
		ret.AddField("asset", this.gameObject.name);
		ret.AddField("ID", ID);
        if (currentState != null) 
        {
            ret.AddField("state", currentState.name);
        }
        // A zero timer is stored as "-5" and read back as a value below 1, so it keeps its meaning
        // of no running timer.
        if (currentTimer == 0)
        {
            ret.AddField("timer", "-5");
        }
        else
        {
            ret.AddField("timer", currentTimer.ToString());
        }
        return ret;
    }
	
	// Update is called once per frame
	void Update()
	{
		if (!lounched) return;
		myDeltaTime += Time.deltaTime;
		if (myDeltaTime < 0.5f) return; else myDeltaTime = 0f;
		// Example: a state timer of 100 with an end time of 1000 at Clocks.time 960 gives subTime
		// 40 and percent (1 - 0.4) * 100 = 60. The result is capped at 100.
		if (currentTimer > 0)
		{
			if (currentTimer < Clocks.time)
			{
				TimerEnd();
			}
			else
			{
				float subTime = currentTimer - Clocks.time;
				if (currentState == null) 
				{
					percent = 0;
				}
				else
				{
					percent = (1 - subTime / currentState.timer) * 100;
				}
				if (percent > 100) percent = 100;
			}
		}
	}
	
	/// <summary>
	/// Passes through to the animation player; reads false and ignores writes when there is no
	/// player.
	/// </summary>
	public override bool revert{
		get{
			if (player != null)
			{
				return player.revert;
			}
			return false;
		}
		set{
			if (player != null)
			{
				player.revert = value;
			}
		}
	}

	/// <summary>
	/// Marks the state finished: no timer, full percent, and nextPercent -1 so the next view update
	/// picks a view again. A state with no drops moves on by itself unless the next state needs
	/// items; a state with drops stays and only refreshes its view.
	/// </summary>
	public void TimerEnd()
	{
		Traning.changeState(EnableAction.ENTITY_TIMER_END, gameObject);
		currentTimer = -1;
		nextPercent = -1;
		percent = 100;
		if (currentState == null || currentState.dropItems == null || currentState.dropItems.Length < 1)
		{
			if (currentState != null && currentState.nextState != null && currentState.nextState != String.Empty)
			{
				EntityStateType es = this.GetStateByName(currentState.nextState);
				if (es.requiredItems == null || es.requiredItems.Length < 1)
				{
					this.NextState();
				}
			}
		}
		else
		{
			OnStateUpdate(AnimationSituation.NONE);
		}
	}

	public void OnStateUpdate(AnimationSituation pSituation)
    {
		if (currentState == null) 
			return;
		Show();
		ChangeViewState(pSituation);
		if (gameObject != null && Control.instance !=null)
			Control.instance.updateState(gameObject);
		
		// One-shot flag set by boost when no similar entity was found. After the state changes, it
		// opens the menu on this fruit if the new state has drops, or else enables Control again
		// after boost disabled it.
		if (openMenuOnStateChange)
		{
			openMenuOnStateChange = false;
			if (currentState.dropItems.Length > 0)
			{
				Control.instance.ChangeCurrentTarget(gameObject);
				Control.instance.doShowMenu();
			}
			else
			{
				Control.Enable();
			}
		}
	}
	
	/// <summary>
	/// All or nothing: if any required item is short, returns the whole required list and takes
	/// nothing; otherwise removes every required item and returns null. A null result therefore
	/// means paid or nothing to pay.
	/// </summary>
	private ItemPrice[] getPrice(string pName)
	{
		EntityStateType es = this.GetStateByName(pName);
		if (es.requiredItems.Length > 0)
		{
			foreach(ItemPrice ip in es.requiredItems)
			{
				if (ip.count > PlayerItems.itemCount(ip.typeName))
				{
					return es.requiredItems;
				}
			}
			foreach(ItemPrice ip in es.requiredItems)
			{
				PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "seed");
			}
		}
		return null;
	}

	public override bool setJob(string pName) 
    {
		return false;
    }

    /// <summary>
    /// Free when no timer is running, when less than Game.freeSpeedUpTime remains, or while
    /// COST_BOOST_PRICE is disabled. Otherwise one ruby per 1800 of remaining time, rounded down,
    /// plus one: 4000 left gives (int)(2.22 + 1) = 3.
    /// </summary>
    public override int boostPrice() 
    {
			if (currentTimer < 1)
			{
				return 0;
			}
			float leftTime = (currentTimer - Clocks.time);
			if (leftTime < Game.freeSpeedUpTime)
			{
				return 0;
			}
			if (Traning.isEnabled(EnableAction.COST_BOOST_PRICE, string.Empty))
				return (int)(leftTime / 1800 + 1);	
			else
				return 0;
    }
	
    public override void boost() 
    {
		    // Price and product are read before anything changes, so the log and the ruby removal
		    // use the same values.
		    int rubyCount = PlayerItems.itemCount("ruby");
		    int boostPrice = this.boostPrice();
			string prod = currentProduct();
			if (rubyCount >= boostPrice)
            {
				 try {
                    // A BROKEN state with no product is logged as construction; any product is
                    // logged twice, once in general and once under its own name. Logging errors
                    // are caught so that the boost still goes ahead.
                    if (currentState != null && currentState.plaintState == PlaintState.BROKEN && prod == string.Empty)
                    {
                        NerdFlurry.log("Monetization - Speed-up Construction", 
						       	    NerdFlurry.str("Building ID", name)+ 
						        	NerdFlurry.num("Rubies", boostPrice)+ 
						        	NerdFlurry.userLevel()+
						        	NerdFlurry.userCoins()+
						        	NerdFlurry.userRubies()+
						        	NerdFlurry.totalTime()+
						        	NerdFlurry.levTime());
                    }
                    else if(prod != string.Empty)
                    {
                         NerdFlurry.log("Monetization - Speed-up Production", 
						      	     NerdFlurry.str("Resource ID", prod)+ 
						             NerdFlurry.num("Rubies", boostPrice)+ 
						             NerdFlurry.userLevel()+
						             NerdFlurry.userCoins()+
						             NerdFlurry.userRubies()+
						             NerdFlurry.totalTime()+
						             NerdFlurry.levTime());

                        NerdFlurry.log("Monetization - Speed-up Production - " + prod, 
						      	    NerdFlurry.str("Resource ID", prod)+ 
						            NerdFlurry.num("Rubies", boostPrice)+ 
						            NerdFlurry.userLevel()+
						            NerdFlurry.userCoins()+
						            NerdFlurry.userRubies()+
						            NerdFlurry.totalTime()+
						            NerdFlurry.levTime());

                    }
                   
                }
                catch
                {
                    Debug.LogError("Error log when boost");
                }
                PlayerItems.RemoveItem("ruby", boostPrice, gameObject, "boost");
				EntityBase similar = EntityBase.findNearSimilar(this, true);
				if (similar != null)
				{
					// Focus moves to a similar entity when there is one; otherwise the menu is
					// reopened on this fruit through openMenuOnStateChange on the next state
					// update, with Control disabled until then.
					StartCoroutine(Control.instance.delayChangeTarget(similar.gameObject));
				}
				else
				{
					openMenuOnStateChange = true;
					Control.Disable();
				}
                // Setting the end time to now lets a later Update call TimerEnd once Clocks.time
                // has moved past it.
                currentTimer = Clocks.time;
				StoryList.speedUp(prod);
            }
            else
            {
				StartCoroutine(GUID.instance.notEnoughtDelay("ruby", boostPrice - rubyCount, "Speed-up"));
            }
			// The training event fires whether or not the boost was paid.
			Traning.changeState(EnableAction.ENTITY_BOOST);
    }
    
    public override void ChangeState(string stateName) 
    {
		if (states.Length == 0) return;
		// Drops belong to the state being left, so harvesting from a ready state yields that
		// state's items.
		Drop();
		currentState = GetStateByName(stateName);
		// Reaching a HARVEST state removes the fruit instead of starting a timer.
		if (currentState.plaintState == PlaintState.HARVEST)
		{
			destroyMe();
			return;
		}
		// A positive state timer sets an absolute end time; otherwise -1 marks that no timer is
		// running.
		if (currentState.timer > 0)
		{
			currentTimer = Clocks.time + currentState.timer;
		}
		else
		{
			currentTimer = -1;
		}
		percent = 0f;
		nextPercent = -1;
		// Clearing the view and situation makes the view update below start from the new state's
		// situations.
		currentView = null;
		currentSituation = null;
		OnStateUpdate(AnimationSituation.NONE);
		if (Profile.loaded && GUID.instance != null && Traning.isEnabled(EnableAction.QUEST_CHECK, string.Empty))
		    GUID.instance.facedQList.checkAll();
    }
    
    /// <summary>
    /// A SOW state reports GROW while its timer is above 1 and READY otherwise; any state not named
    /// here also reports GROW.
    /// </summary>
    public override PlaintState ActionState() 
    {
		if (currentState == null || currentState.plaintState == PlaintState.NONE) 
            return PlaintState.NONE;
		if (currentState.plaintState == PlaintState.EMPTY) 
			return PlaintState.EMPTY;
		if (currentState.plaintState == PlaintState.READY) 
            return PlaintState.READY;
        if (currentState.plaintState == PlaintState.SOW)
        {
            if (currentTimer > 1)
                return PlaintState.GROW;
            return PlaintState.READY;
        }
        return PlaintState.GROW;
    }
    
    public override void NextState() 
    {
		if (currentState == null) return;
		if (currentState.nextState != string.Empty)
		{
			// A state whose next state is itself is left as it is; otherwise each call would drop
			// its items and restart its timer again.
			if (currentState.nextState == currentState.name) return;
			this.ChangeState(currentState.nextState);
		}
    }

    /// <summary>
    /// Returns the first situation matching a non-empty name or a non-NONE situation, and remembers
    /// the last DEFAULT situation seen. If there is no DEFAULT, RANDOM rolls a weighted pick and
    /// SERIESLY returns the situation after cs, wrapping to the first when cs is last or not found;
    /// any other type then gives null.
    /// </summary>
    public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit= AnimationSituation.NONE, SituationView cs=null)
    {
		SituationView defaultSit= null;
		if (state == null) return null;
		foreach(SituationView sv in state.situations)
		{
			if ((sv.name == pName && pName != string.Empty) || (sv.situation == pSit && pSit!=AnimationSituation.NONE))
			{
				return sv;
			}
			if (sv.situation == AnimationSituation.DEFAULT)
			{
				defaultSit = sv;
			}
		}
		if (defaultSit == null) 
		{
			if (state.AutoChangeType == changeViewType.RANDOM)
			{
				// The roll is 0..99. With weights 30 and 70, a roll of 29 picks the first and a
				// roll of 30 picks the second. If the weights never exceed the roll, the first
				// weighted situation is used.
				int chance = UnityEngine.Random.Range(0, 100);
				int count = 0;
				SituationView sw = null;
				foreach(SituationView sv in state.situations)
				{
					if (sv.AutoUseChance>0)
					{
						if (sw==null) sw=sv;
						count += sv.AutoUseChance;
						if (count > chance)
						{
							return sv;
						}
					}
				}
				if (sw != null) return sw;
				if (defaultSit != null) return defaultSit;
				if (state.situations.Length > 0) return state.situations[0]; 
				return null;
			}
			else if (state.AutoChangeType == changeViewType.SERIESLY)
			{
				if (cs != null)
				{
					for(int i=0; i<state.situations.Length-1; i++)
					{
						if (state.situations[i] == cs)
						{
							return state.situations[i+1];
						}
					}
				}
				return state.situations[0];
			}
		}
		return defaultSit;
	}
    
    /// <summary>
    /// A TABLE drop is never ready, and neither is a running timer. A finished state with drops
    /// must fit into storage and then pays the next state's price through getPrice, so a true
    /// result has already spent those items. A shortfall opens the not-enough window, and full
    /// storage shows the storage prompt.
    /// </summary>
    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
    {
        if (dropType == DropType.TABLE)
            return false;
        if (currentTimer > 0)
            return false;
        if (currentTimer < 1 && currentState.dropItems.Length > 0)
        {
			if (EntityStorage.instance.canAccommodate(currentState.dropItems))
			{
				if (getPrice(currentState.nextState) == null) return true;
				else
				{
					GUID.instance.notEnought(this.GetStateByName(currentState.nextState).requiredItems, this, currentState.nextState);
					return false;
				}
			}
			else
			{
				GUID.instance.ShowStoreInc();
				return false;
			}
        }
        return false;
    }

    /// <summary>
    /// NextState leads to ChangeState, which drops the items and may destroy the fruit.
    /// </summary>
    public override void harvest() 
    {
        this.NextState();
		Traning.changeState(EnableAction.ENTITY_HARVEST);
    }

    private void Drop()
    {
		if (currentState != null && currentState.dropItems != null && currentState.dropItems.Length > 0)
		{
			Traning.changeState(EnableAction.ENTITY_DROP, gameObject);
				foreach(EntityDropItem edi in currentState.dropItems)
				{
					// Each item rolls on its own; a chance of 25 passes for rolls 0 to 24.
					if (UnityEngine.Random.Range(0, 100) < edi.chance)
					{
						// The integer Range excludes its maximum, hence the + 1: min 1 and max 3
						// give 1, 2 or 3. Equal bounds give that value.
						int count = UnityEngine.Random.Range(edi.minCount, edi.maxCount + 1);
						dropItem(edi.itemType, count, "Harvest");
					}
				}
		}
    }
    
    /// <summary>
    /// The parent tree is told before the entity is destroyed; the entity is destroyed whether or
    /// not a tree was found.
    /// </summary>
    private void destroyMe()
    {
        if (myBuildingObject != null)
        {
            EntityTree et = myBuildingObject.gameObject.GetComponent<EntityTree>();
            if (et != null)
            {
                et.harvestFruit(this.gameObject);
            }
            else
            {
                Debug.LogError("EntityTree not found!");
            }
        }  
        Entities.DestroyEntity(this.gameObject);        
    }
    
    
    public override void Show()
    {
        if (texturedObject && texturedObject.activeSelf == false)
        {
            texturedObject.SetActive(true);
        }
    }
    
    public override void Hide()
    {
        if (texturedObject && texturedObject.activeSelf == true)
        {
            texturedObject.SetActive(false);
        }
    }
    
    private void OnAnimationComplete()
    {
        // In a TODEFAULT state a finished non-default animation goes back to the DEFAULT
        // situation. Otherwise an existing view is left alone, and only a cleared view is replaced
        // by the first view of the current situation.
        if (currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation != AnimationSituation.DEFAULT)
        {
            currentSituation = getSituation(currentState, String.Empty, AnimationSituation.DEFAULT);
        }
        else if (currentView != null)
        {
            return;
        }
        currentView = currentSituation.views[0];
        if (currentView.name != string.Empty)
        {
            if (playAnimation(currentView))
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        else
        {
            Hide();
        }
    }
	
    public override void ChangeViewState(AnimationSituation pSituation)
    {
        // A NONE request keeps the current situation; a different situation resets the view so
        // that it is chosen again.
        if (currentSituation == null || (currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE))
        {
            currentSituation = getSituation(currentState, String.Empty, pSituation);
            currentView = null;
        }
        if (currentSituation != null)
        {
            if (currentSituation.animation == AnimationType.PERCENT || currentSituation.animation == AnimationType.STATIC)
            {
                // With views listed in ascending percent, the loop keeps the last view whose
                // percent has been reached: thresholds 0, 50 and 80 at percent 60 pick the 50 view
                // and set nextPercent to 80. With no current view, the first view is always taken.
                if (percent >= nextPercent || currentTimer < 1)
                {
                    int count = currentSituation.views.Length;
                    for(int i=0; i<count; i++)
                    {
                        if (percent < currentSituation.views[i].percent && currentView != null)
                        {
                            break;
                        }
                        currentView = currentSituation.views[i];
                        if (i<count-1)
                        {
                           nextPercent = currentSituation.views[i+1].percent;
                        }
                        else
                        {
                            nextPercent = 100.0f;
                        }
                    }
                    if (currentView.name != string.Empty)
                    {
                        if (currentView.playSound && SoundControl.instance.enableSounds)
                        {
                            audio.Play();
                        }
                        if (playAnimation(currentView))
                        {
                            Show();
                        }
                        else
                        {
                            Hide();  
                        }
                    }
                    else
                    {
                        Hide();
                    }

                }
            } 
            else if (currentSituation.animation == AnimationType.FRAME)
            {
                // FRAME and SITUATION only start their first view when none is set; later changes
                // come from OnAnimationComplete.
                if (currentView == null)
                {
                    currentView = currentSituation.views[0];
                    if (currentView.name != string.Empty)
                    {
                        if (currentView.playSound && SoundControl.instance.enableSounds)
                        {
                            audio.Play();
                        }
                        if (playAnimation(currentView))
                        {
                            Show();
                        }
                        else
                        {
                            Hide();
                        }
                    }
                    else
                    {
                        Hide();
                    }
                }
            } 
            else if (currentSituation.animation == AnimationType.SITUATION)
            {
                if (currentView == null)
                {
                    currentView = currentSituation.views[0];
                    if (currentView.name != string.Empty)
                    {
                        if (currentView.playSound && SoundControl.instance.enableSounds)
                        {
                            audio.Play();
                        }
                        if (playAnimation(currentView))
                        {
                            Show();
                        }
                        else
                        {
                            Hide();
                        }
                    }
                    else
                    {
                        Hide();
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// First dropped item that is neither coin nor ruby, or empty; boost uses it for logging and
	/// StoryList.
	/// </summary>
	public string currentProduct()
	{
		if (currentState == null || currentState.dropItems == null) return string.Empty;
		foreach(EntityDropItem edi in currentState.dropItems)
		{
			if (edi.itemType != "coin" && edi.itemType != "ruby")
			{
				return edi.itemType;
			}
		}
		return string.Empty;
	}
	
	public override void placed()
	{
		afterPlaced();
	}
	
	public override void OnClick()
	{
		
	}
}
