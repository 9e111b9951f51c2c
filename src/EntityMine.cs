/*
 * Runs a timed state machine for a placed entity that produces items, where each state may carry a
 * timer, drop items and a next state. Entering a state with drop items rolls them into the table
 * list and moves straight on through NextState, while Update polls about every half second and
 * lets TimerEnd advance the state once the timer passes Clocks.time. Clicking takes items from the
 * head of the table into the player's items, and updateDropSprite mirrors the table on the
 * dropSprites. Situations and their first view pick the animation for each state, and Serialize
 * and LoadParameters carry position, table, state and timer through JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EntityMine : EntityBase
{
	/// <summary>
	/// Filled in order by updateDropSprite, one sprite per non-experience table entry; sprites with
	/// no entry left are hidden.
	/// </summary>
	public DropSprite[] dropSprites;

	PercentView currentView;
	
	#region library

	/// <summary>
	/// Items waiting to be collected, one entry per unit, in the order Drop rolled them. Equal
	/// neighbours are taken together by dropFromTable, and the list is saved as one
	/// semicolon-joined string.
	/// </summary>
	public List<string> table = new List<string>();

    public override void AfterWake()
    {
        // The click icon starts hidden; Update shows it only while a running timer is within the
        // free speed-up window.
        clickMe = GetComponentInChildren<clickIco>();
        
        WhoAmI = EntityTypes.MINE;
        if (clickMe != null)
			clickMe.gameObject.SetActive(false);
    }
    #endregion
	
    void Start()
    {
        if (player != null)
        {
            player.AnimationComplete += OnAnimationComplete;
        }
        else Debug.LogError(name + " doesnt have player!");
		
		// When the profile is not loaded yet, the entity is left unlaunched here, and Update does
		// nothing until lounch runs.
		if (Profile.loaded) { lounch(); } //    <-    FOR IN-GAME SPAWNING
    }
	
	public override void lounch(bool forcibly = false)
	{
		// Repeated calls are ignored unless forcibly is set, so the coroutine and timer check are
		// not started twice.
		if (lounched && !forcibly) return;
		lounched = true;
		// A missing or unnamed state falls back to defaultState, and the situation is cleared so
		// the DEFAULT one is picked for that state.
		if (currentState == null || currentState.name == string.Empty)
		{
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}
		if (currentState != null && currentSituation == null) currentSituation = getSituation (currentState, string.Empty, AnimationSituation.DEFAULT);
		
		StartCoroutine(updateDropSprite());
		CheckTimerStatus();

        OnStateUpdate(AnimationSituation.NONE);
	}
	
	public override void stop()
	{
		lounched = false;
		currentState = null;
		currentSituation = null;
	}
	
	public override void AttachToParent()
	{
		if (transform.parent == null)
			gameObject.transform.parent = PlayerEntities.instance.gameObject.transform;
	}
	
	public override void LoadParameters(JSONObject data)
	{	
		// Clearing state first leaves lounched false, so a later lounch call sets the default
		// state up again.
		stop();
		
		if (data.HasField("ID")) ID = data.GetField("ID").str;
		AttachToParent();
		if (data.HasField("positionX"))
		transform.position = new Vector3(data.GetField("positionX").n,transform.position.y,data.GetField("positionZ").n);
        // The X/Z keys written by Serialize are read after the positionX/positionZ keys, so they
        // win when both are present.
        if (data.HasField("X"))
            transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
        if (data.HasField("territoryNumber"))
            this.territory_id = (int)data.GetField("territoryNumber").n;
        if (data.HasField("terrID"))
            this.territory_id = (int)data.GetField("terrID").n;
		
		table.Clear();
		if (data.HasField("table"))
		{
			string[] parts = data.GetField("table").str.Split(';');
			foreach(string t in parts)
			{
				// Blank pieces, such as those from a trailing ';', are dropped; kept pieces are
				// added untrimmed.
				if (t.Trim() != string.Empty)
					table.Add(t);
			}
		}
		
        // ChangeState gives a fresh full timer, and if the state has drop items it rolls them into
        // the table and moves on, so the saved timer read below must come after it.
        if (data.HasField("state"))
        ChangeState(data.GetField("state").str);

        if (data.HasField("timer"))
        { if (data.GetField("timer").str != string.Empty) currentTimer = long.Parse(data.GetField("timer").str); }
	}

    public override JSONObject Serialize()
	{
		string pStateName = string.Empty;
		if (currentState != null) pStateName = currentState.name;	
								
        JSONObject Res = new JSONObject(JSONObject.Type.OBJECT);
        Res.AddField("X", this.transform.position.x);
        Res.AddField("Z", this.transform.position.z);
        Res.AddField("asset", this.gameObject.name);
        Res.AddField("ID", ID);
        if (territory_id > 0)
            Res.AddField("terrID", territory_id);
				
		if (table.Count > 0)
		{
			string pTable = string.Empty;
			foreach(string t in table)
			{
				// Joined with ';' to match the Split in LoadParameters; for example wood, wood,
				// stone becomes "wood;wood;stone".
				if (pTable == string.Empty) pTable = t;
				else pTable = pTable + ";" + t;
			}
			Res.AddField("table", pTable);
		}
        if (pStateName != string.Empty)
            Res.AddField("state", pStateName);
		
		// Saved as a string so the long survives and can be read back with long.Parse. An ended
		// timer (-1) is saved too, so the fresh timer of the ChangeState in LoadParameters does
		// not replace it.
		if (currentTimer != 0) Res.AddField("timer", currentTimer.ToString());
		
        return Res;
    }

	float myDeltaTime = 0;
    void Update()
    {
		if (!lounched) return;
        // Time accumulates so the checks below run about twice a second, not every frame.
        myDeltaTime += Time.deltaTime;
        if (myDeltaTime < 0.5f) return;
		
	    if (clickMe != null)
        if (Profile.MyFarm)
        {
            // The icon shows only on the player's own farm, and only while a timer runs with less
            // than Game.freeSpeedUpTime left, the same window in which boostPrice returns 0.
            if (currentTimer - Clocks.time < Game.freeSpeedUpTime && currentTimer>0)
            {
                if (!clickMe.gameObject.activeSelf)
                    clickMe.gameObject.SetActive(true);
            }
            else if (clickMe.gameObject.activeSelf)
                clickMe.gameObject.SetActive(false);
        }
        myDeltaTime = 0;
		
        // TimerEnd sets the timer to -1, so this fires once per timer even though Update keeps
        // polling.
        if (currentTimer > 0 && currentTimer < Clocks.time)
        {
            TimerEnd();
            Traning.changeState(EnableAction.ENTITY_TIMER_END, this.gameObject);
        }
    }

    public override bool revert
    {
        set;
        get;
    }
	
	public void CheckTimerStatus()
	{
        if (currentTimer > 0)
        {
            // Percent is the part of the state's timer already used; with a timer of 600 and 150
            // left it is (1 - 150/600) * 100 = 75. An overrun timer gives more than 100, which is
            // capped.
            float leftTime = currentTimer - Clocks.time;
			if (currentState == null) percent = 0;
			else percent = (1f - leftTime / currentState.timer) * 100;
			if (percent > 100)
				percent = 100;
			
			ChangeViewState(AnimationSituation.NONE);
        }
		else percent = 100;
	}

    public void TimerEnd()
    {
        // Marking the timer ended before NextState stops Update from firing again; ChangeState
        // then sets a new timer if the next state has one.
        currentTimer = -1;
        percent = 100f;
        NextState();
    }
	
    /// <summary>
    /// The 0.5 second wait lets the "magic" effect show before the state moves on.
    /// </summary>
    public IEnumerator SpeedUp() {
		Effects.Spawn("magic", transform.position);
		yield return new WaitForSeconds(0.5f);
        TimerEnd();
    }

    IEnumerator updateDropSprite()
    { int curIndex = 0;
        for (int i = 0; i < dropSprites.Length; i++)
        { int lastIndex = curIndex;
            for (int s = curIndex; s < table.Count; s++)
                if (table[s] != "experience")
                {
                    curIndex = s+1;
                    dropSprites[i].gameObject.SetActive(true);
                    dropSprites[i].init(table[s]);
                    break;
                }
            // No non-experience entry was found for this sprite, so it is hidden.
            if (lastIndex == curIndex)
            {
                dropSprites[i].gameObject.SetActive(false);
            }
        }
        // All sprite work is done before this yield, which means it takes effect as soon as
        // StartCoroutine is called.
        yield return new WaitForEndOfFrame();
    }

	
	
	public void OnStateUpdate(AnimationSituation pSituation)
    {
        // Sprites are refreshed even without a state, so an emptied table still hides them.
        StartCoroutine(updateDropSprite());
		if (currentState == null) return;
        Show();
        ChangeViewState(pSituation);

        if (gameObject != null && Control.instance != null)
            Control.instance.updateState(gameObject);
    }

	ItemPrice[] getPrice(string pName)
	{
		EntityStateType pState = GetStateByName(pName);
		// Returns the required items when any of them is short and charges nothing. When all are
		// present, every one is removed and null is returned, as it also is for a state with no
		// requirements.
		if (pState.requiredItems.Length > 0)
		{
			foreach (ItemPrice i in pState.requiredItems)
			{
				if (PlayerItems.itemCount(i.typeName) < (i.count))
					return pState.requiredItems;
			}
			foreach (ItemPrice i in pState.requiredItems)
			{
				PlayerItems.RemoveItem(i.typeName, i.count, gameObject, "seed");
			}
		}
		return null;
	}
	
	public override bool setJob(string pName)
	{
		return false;
	}

    public override int boostPrice()
    {
        // Zero when no timer is running (-1 or 0) or when less than Game.freeSpeedUpTime is left.
        if (currentTimer < 1) return 0;
        float leftTime = currentTimer - Clocks.time;
        if (leftTime < Game.freeSpeedUpTime) return 0;

        if (Traning.isEnabled(EnableAction.COST_BOOST_PRICE))
		return (int)(leftTime / 1800f + 1);

        return 0;
    }
	
	public override void boost()
	{ int rubyCount = PlayerItems.itemCount("ruby");
		int pCost = boostPrice();
		string pProd = currentProduct();
        if (rubyCount >= pCost)
        {
            // Analytics logging is wrapped so a failure there is only logged and the speed-up
            // still goes ahead.
            try
            {
                if (currentState != null && currentState.plaintState == PlaintState.BROKEN && pProd == string.Empty)
                {
                    //events
                    NerdFlurry.log("Monetization - Speed-up Construction", NerdFlurry.str("Building ID", name)
                        + NerdFlurry.num("Rubies", pCost) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
                }
                else if (pProd != string.Empty)
                {
                    NerdFlurry.log("Monetization - Speed-up Production", NerdFlurry.str("Resource ID", pProd) + NerdFlurry.num("Rubies", pCost) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
                    NerdFlurry.log("Monetization - Speed-up Production - " + pProd, NerdFlurry.str("Resource ID", pProd) + NerdFlurry.num("Rubies", pCost) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
                }
            }
            catch
            {
                Debug.LogError("Error log when boost");
            }
			PlayerItems.RemoveItem("ruby",pCost,gameObject, "boost");
			// The timer is set to now instead of ending it here, so Update's next check finds it
			// passed and runs TimerEnd and the tutorial step.
			currentTimer = Clocks.time;

            StoryList.speedUp(pProd);
        }
        else
        {
            // Asks for the shortfall, the cost minus the rubies the player has.
            StartCoroutine(GUID.instance.notEnoughtDelay("ruby", pCost - rubyCount, "Speed-up"));
        }
		// The tutorial is told about the boost whether or not it was paid.
		Traning.changeState(EnableAction.ENTITY_BOOST, null);
	}
	
    public override void ChangeState(string stateName)
    {
		if (states.Length == 0) return;
        currentState = GetStateByName(stateName);
        if (currentState.timer > 0)
        { currentTimer = Clocks.time + currentState.timer; }
        else
        { currentTimer = -1; }
        // The percent, view and situation are cleared so that OnStateUpdate picks the view for the
        // new state from scratch.
        percent = -1f;
		currentView = null;
		currentSituation = null;
		
        if (Profile.loaded && GUID.instance!=null)
            if (Traning.isEnabled(EnableAction.QUEST_CHECK))
                GUID.instance.facedQList.checkAll();

        // Drop ends with NextState, so entering a dropping state chains straight into its next
        // state before the OnStateUpdate below runs.
        if (currentState!=null && currentState.dropItems != null)
        {
            if (currentState.dropItems.Length > 0)
                Drop();
        }
        OnStateUpdate(AnimationSituation.NONE);
    }

    public override PlaintState ActionState()
    {
		// SOW becomes GROW while its timer runs and READY once it has ended, and any other state
		// besides NONE, EMPTY and READY counts as GROW.
		if (currentState == null || currentState.plaintState == PlaintState.NONE) 
			return PlaintState.NONE;
        if (currentState.plaintState == (PlaintState.EMPTY))
        {
            return PlaintState.EMPTY;
        }
        if (currentState.plaintState == (PlaintState.READY))
        {
            return PlaintState.READY;
        }
        if (currentState.plaintState == (PlaintState.SOW))
        {
            if (currentTimer > 0)
            {
                return PlaintState.GROW;
            }
            else
            {
                return PlaintState.READY;
            }
        }
        else
        {
            return PlaintState.GROW;
        }
    }

    public override void NextState()
    {
		if (currentState == null) return;
        if (currentState.nextState != string.Empty)
        {
			// A state naming itself as next is not re-entered; because ChangeState can Drop and
			// Drop calls NextState, this would otherwise recurse without end.
			if (currentState.nextState == currentState.name) return;
            ChangeState(currentState.nextState);
        }
    }
	
	/// <summary>
	/// A situation is matched first by non-empty name or by a situation other than NONE. Failing
	/// that, the last DEFAULT one is used, and only without any DEFAULT does AutoChangeType choose.
	/// </summary>
	public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null)
	{
		SituationView res = null;
		if (state == null) return null;
		foreach(SituationView sv in state.situations)
		{
			if ((sv.name == pName && pName != string.Empty) 
				|| (sv.situation == pSit && pSit != AnimationSituation.NONE))
				return sv;
			if (sv.situation == AnimationSituation.DEFAULT)
				res = sv;
		}
		if (res == null)
		{
			if (state.AutoChangeType == changeViewType.RANDOM)
			{
				// The roll is 0..99 and is compared with a running sum of AutoUseChance. For
				// example, chances 30 and 70 with a roll of 40 give the second one. If the sum
				// never passes the roll, the first situation with a chance is used.
				int roll = Random.Range(0, 100);
				int sum = 0;
				SituationView firstWeighted = null;
				for(int s = 0; s < state.situations.Length; s++)
				{ SituationView sv = state.situations[s];
					if (sv.AutoUseChance > 0)
					{ if (firstWeighted == null) firstWeighted = sv;
						sum += sv.AutoUseChance;
						if (sum > roll) return sv;
					}
				}
				if (firstWeighted != null) return firstWeighted;
				if (res != null) return res;
				if (state.situations.Length > 0)
					return state.situations[0];
			}
			else if (state.AutoChangeType == changeViewType.SERIESLY)
			{
				// SERIESLY moves to the situation after cs, and wraps to the first when cs is the
				// last one or is not found.
				if (cs != null)
				{ for(int s = 0; s < state.situations.Length-1; s++)
						if (state.situations[s] == cs)
						{
							return state.situations[s+1];
						}
				}
				return state.situations[0];
			}
		}
		return res;
	}

    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
    {
        if (dropType == DropType.TABLE)
        {
            // Only table drops are offered, and only while items wait in the table.
            return table.Count > 0;
        }
        return false;
    }
	
	int tableDropCount(bool del = false)
	{
		int index = 1; int pCount = 1;
		// Counts the run of entries equal to table[0] at the head. For stone, stone, stone, wood
		// it returns 3, and with del it leaves stone, wood so that the caller removes the head
		// itself.
		while (table.Count > index && table[index] == table[0])
		{
			if (del)
				table.RemoveAt(index);
			else index++;
			pCount++;
		}
		return pCount;
	}
	
	//drop all equal items in row from table at once
	public override void harvest()
	{
		if (table.Count > 0) dropFromTable();
	}
	void dropFromTable()
	{if (table.Count < 1) return;
		int pCount;
		// Experience and coin skip the storage check; other items need room for the whole run, or
		// the storage upgrade prompt is shown and nothing is taken.
		if (table[0] != "experience" && table[0] != "coin")
		{
			pCount = tableDropCount(false);
			if (!EntityStorage.instance.canAccommodate(table[0], pCount))
			{
				GUID.instance.ShowStoreInc();
				return;
			}
		}
		pCount = tableDropCount(true);
		dropItem(table[0], pCount, "Harvest");
		table.RemoveAt(0);
		Traning.changeState(EnableAction.ENTITY_DROP_TABLE, null);
		// Experience at the new head is taken at once in the same click, and the sprites are only
		// refreshed once no experience is left at the head.
		if (table.Count > 0 && table[0]=="experience") 
			dropFromTable();
		else StartCoroutine(updateDropSprite());
	}
	
	void Drop()
	{
        foreach (EntityDropItem ei in currentState.dropItems)
        {
            // The roll is 0..99, so a chance of 100 always drops. The count is minCount up to
            // maxCount, the int maximum being exclusive.
            int roll = Random.Range(0, 100);
            if (roll < ei.chance)
            {
                int count = Random.Range(ei.minCount, ei.maxCount + 1);
                for (int i = 0; i < count; i++)
					table.Add(ei.itemType);
            }
        }
		Traning.changeState(EnableAction.ENTITY_DROP, gameObject);
        NextState();
	}
	
	void harvestMe()
	{
		// The tree found on myBuildingObject harvests this object; without a building nothing
		// happens.
		if (myBuildingObject != null)
		{
			EntityTree et = myBuildingObject.gameObject.GetComponent<EntityTree>();
			if (et != null)
				et.harvestFruit(gameObject);
			else Debug.LogError("EntityTree not found!");
		}		
	}
	
    public override void Show()
    {
		if (texturedObject)
		if (!texturedObject.activeSelf) texturedObject.SetActive(true);
    }

    public override void Hide()
    {
		if (texturedObject)
		if (texturedObject.activeSelf) texturedObject.SetActive(false);
    }

    void OnAnimationComplete()
    {
		// Movement situations keep replaying; other situations return to DEFAULT when the state's
		// AutoChangeType is TODEFAULT.
		if (!(currentSituation.situation == AnimationSituation.MOVEBACK || currentSituation.situation == AnimationSituation.MOVEFORW ||
			currentSituation.situation == AnimationSituation.MOVELEFT || currentSituation.situation == AnimationSituation.MOVERIGHT))
		{

			if (currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation != AnimationSituation.DEFAULT)
			{
				currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
			}
		}
		currentView = currentSituation.views[0];
		if (currentView.name != string.Empty)
		{
			// A view with an empty name, or one whose animation fails to play, hides the textured
			// object.
			if (playAnimation(currentView)) Show(); else Hide();
		}
		else Hide();		
    }

	public override void ChangeViewState(AnimationSituation pSituation)
	{
		// NONE keeps the current situation, and only a different, explicit situation causes a new
		// lookup.
		if (currentSituation == null || (currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE))
		{
			currentSituation = getSituation(currentState, string.Empty, pSituation);
			currentView = null;
		}
		if (currentSituation != null)
		{
			
			currentView = currentSituation.views[0];
			if (currentView.name != string.Empty)
			{
				if (currentView.playSound)
				if (SoundControl.instance.enableSounds)
					audio.Play();			
				if (playAnimation(currentView)) Show(); else Hide();
			}
			else Hide();
		}
	}
	
	public string currentProduct()
	{
		if (currentState == null) return string.Empty;
        if (currentState.dropItems == null) return string.Empty;
		foreach (EntityDropItem ei in currentState.dropItems)
		{
			// The product is the first drop item that is neither coin nor ruby, and empty if there
			// is none.
			if (ei.itemType != "coin" && ei.itemType != "ruby")
				return ei.itemType;
		}
		return string.Empty;
	}

    public override void placed()
    {
		afterPlaced();
    }
	
    public override void OnClick()
    {
        // A click collects the next run of equal items from the table, as harvest does, but
        // without the empty check, which dropFromTable repeats itself.
        dropFromTable();
    }
}
