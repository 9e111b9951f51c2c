/*
 * Manages a garbage object that is cleared by harvesting. harvest pays the next state's required
 * items, rolls the current state's drops, moves to the next state and starts delayerdDestroyer.
 * States have no timers: ChangeState plays the first view of the first situation and sets the
 * timer to zero. The object is destroyed by destroyer, which can be started by that delay or by an
 * animation finishing in a HARVEST state. Serialize keeps its JSON cached until changed is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EntityGarbage : EntityBase
{
	public EntityGarbage()
	{
	}
	
	public override void AfterWake()
	{
		WhoAmI = EntityTypes.TREE;
		if (player != null)
		{
			player.AnimationComplete += OnAnimationComplete;
		}
	}
	
	public override void Show()
	{
		if (texturedObject != null && texturedObject.activeSelf == false)
		{
			texturedObject.SetActive(true);
		}
	}
	
	public override void Hide()
	{
		if (texturedObject != null && texturedObject.activeSelf == true)
		{
			texturedObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Unsubscribes first so that a second finished animation cannot start another destroyer.
	/// </summary>
	private void OnAnimationComplete()
	{
		if (currentState != null && currentState.plaintState == PlaintState.HARVEST)
		{
			player.AnimationComplete -= OnAnimationComplete;
			StartCoroutine(destroyer());
		}
	}
    
	private IEnumerator destroyer()
	{
		GameObject destroyEffect = Effects.Spawn("destroy", this.transform.position, 0.75f);
        yield return new WaitForSeconds(0.75f);
        // Both the harvest timer path and the animation path can start a destroyer. The first one
        // to finish stops the others; each effect removes itself after its 0.75 s all the same.
        this.StopAllCoroutines();
 	   	Entities.DestroyEntity(this.gameObject);
        GameObject.Destroy(destroyEffect);
	}
    
    /// <summary>
    /// Waits 3 s after harvest and then starts the destroy sequence.
    /// </summary>
    private IEnumerator delayerdDestroyer()
    {
        yield return new WaitForSeconds(3.0f);
        StartCoroutine(destroyer());
    }
	
	
	public override JSONObject Serialize()
	{
		// The cached object is returned until changed is set, so position or ID updates are saved
		// only after that flag is raised.
		if (serialized != null && !changed)
		{
			 return serialized;
		}
		serialized = new JSONObject(JSONObject.Type.OBJECT);
		serialized.AddField("X", this.transform.position.x);
		serialized.AddField("Z", this.transform.position.z);
		serialized.AddField("asset", gameObject.name);
		serialized.AddField("ID", ID);
		if (territory_id > 0)
		{
			serialized.AddField("terrID", territory_id);
		}
		return serialized;
	}
	
	public override void LoadParameters(JSONObject data)
	{
		gameObject.name = data.GetField("asset").str;
		if (data.HasField("ID"))
		{
			ID = data.GetField("ID").str;
		}
		if (data.HasField("positionX"))
		{
			this.transform.position = new Vector3(data.GetField("positionX").n, this.transform.position.y, data.GetField("positionZ").n);
		}
		// X and Z are read after positionX and positionZ, and terrID after territoryNumber, so the
		// newer keys win when both appear; Y is kept as it was.
		if (data.HasField("X"))
		{
			this.transform.position = new Vector3(data.GetField("X").n, this.transform.position.y, data.GetField("Z").n);
		}
		if (data.HasField("territoryNumber"))
		{
			territory_id = (int)data.GetField("territoryNumber").n;
		}
		if (data.HasField("terrID"))
		{
			territory_id = (int)data.GetField("terrID").n;
		}
		AttachToParent();
	}
	
	/// <summary>
	/// Ignores forcibly; plays the first view of the default state's first situation without
	/// checking for timers.
	/// </summary>
	public override void lounch(bool forcibly=false)
	{
		if (lounched) return;
		lounched = true;
		currentState = GetStateByName(defaultState);
		if (currentState != null)
		{
			playAnimation(currentState.situations[0].views[0]);
		}
		else
		{
			Debug.LogError("not found state ["+defaultState+"] in "+this.gameObject.name);
		}
		this.AttachToParent();
	}
	
	public override PlaintState ActionState() 
    {
		if (currentState == null || currentState.plaintState == PlaintState.NONE) 
            return PlaintState.NONE;
		if (currentState.plaintState == PlaintState.EMPTY) 
			return PlaintState.EMPTY;
		if (currentState.plaintState == PlaintState.READY) 
            return PlaintState.READY;
        return PlaintState.GROW;
    }

	public override bool setJob(string pName) 
	{
		return false;
	}
	
	/// <summary>
	/// Only FIELD drops are checked, and only for storage space; the price is paid later in
	/// harvest.
	/// </summary>
	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
	{
		if (dropType == DropType.FIELD && currentState.dropItems.Length > 0)
		{
			if (EntityStorage.instance.canAccommodate(currentState.dropItems))
			{
				return true;
			}
			else
			{
				GUID.instance.ShowStoreInc();
				return false;
			}
		}
		return false;
	}
	
	public override void harvest() 
	{
        EntityStateType newState = this.GetStateByName(currentState.nextState);
        if (newState != null)
        {
            // Nothing is taken unless every required item is available; missing items open the
            // not-enough window with the next state's name.
            if (PlayerItems.Enought(newState.requiredItems))
			{
				foreach(ItemPrice ip in newState.requiredItems)
				{
					PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "harvest");
				}
     			foreach(EntityDropItem edi in currentState.dropItems)
				{
					if (UnityEngine.Random.Range(0, 100) < edi.chance)
					{
						int count = UnityEngine.Random.Range(edi.minCount, edi.maxCount + 1);
						dropItem(edi.itemType, count, "Harvest");
					}
				}
				Traning.changeState(EnableAction.ENTITY_HARVEST);
                this.NextState();
                StartCoroutine(delayerdDestroyer());
			}
			else
			{
				GUID.instance.notEnought(newState.requiredItems, this, newState.name);
			}

        }
	}
	
	public override void boost() 
	{
		
	}
	
	public override int boostPrice() 
	{
		return 0;
	}
	
	public override void ChangeState(string stateName) 
	{
		// Switching state drops nothing and sets the timer to zero, as garbage states are not
		// timed.
		currentState = GetStateByName(stateName);
		player.playAnimation(currentState.situations[0].views[0]);
		currentTimer = 0;
		percent = 0f;
		if (Profile.loaded && GUID.instance != null && Traning.isEnabled(EnableAction.QUEST_CHECK, string.Empty))
			GUID.instance.facedQList.checkAll();
	}
	
	public override void NextState() 
	{
		ChangeState(currentState.nextState);
	}
	
	public override bool revert{
		get;
		set;
	}
	
	public override void stop()
	{
		
	}
	
	/// <summary>
	/// Places the object under the PlayerEntities root, and only when it has no parent yet.
	/// </summary>
	public override void AttachToParent()
	{
		if (this.myTrans.parent == null)
		{
			this.myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}
	
	public override void ChangeViewState(AnimationSituation pSituation)
	{
	}
	
	public override void placed()
	{
		afterPlaced();
	}
	
	public override void OnClick()
	{
	}

	}
