/*
 * Runs a town shop as a chain of named states: ChangeState picks the state, starts its animation
 * and, if it has a timer, sets an end time on Clocks.time. Update launches the default state once
 * the profile is loaded and, when the end time passes, drops the rewards of currentQuest once,
 * clears it and moves to nextState. Serialize and LoadParameters write and read the state, timer,
 * workers, goods and quest, and the loaded timer must be applied after ChangeState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A town trade shop. Hired friends fill workerIDs ("" is a free slot); the goods of lastSet are
/// sold during the state "recipe_1", and when its timer ends the shop pays currentQuest's rewards.
/// </summary>
public class EntityShop : EntityHouse
{
	public int workNum = 1;
	public string[] workerIDs;
	public List<ItemPrice> lastSet = new List<ItemPrice>();
	public string[] myGoods;
	[NonSerialized] public QuestType currentQuest;
	public Vector2 spriteShift;
	public Vector2 drawScale = new Vector2(1f, 1f);

	public override void AfterWake()
	{
		WhoAmI = EntityTypes.BUILDING;
		// Any length mismatch discards every saved ID: workNum 2 with one ID gives ["", ""].
		if (workerIDs == null || workerIDs.Length != workNum)
		{
			workerIDs = new string[workNum];
			for (int i = 0; i < workNum; i++)
			{
				workerIDs[i] = string.Empty;
			}
		}
	}

	public override void AttachToParent()
	{
	}

	public override void lounch(bool forcibly = false)
	{
		// Only when there is no state yet, so a loaded state is not replaced.
		if (currentState == null)
		{
			ChangeState(defaultState);
		}
	}

	void Update()
	{
		// A town building starts with the first frame after the load, as nothing launches it.
		if (currentState == null && Profile.loaded)
		{
			lounch();
		}
		// currentTimer is an end time on Clocks.time, or -1 when the state has none.
		if (currentTimer > 0 && currentTimer <= Clocks.time)
		{
			// Cleared first, so the rewards are paid and the state advanced only once.
			currentTimer = -1;
			if (currentQuest != null)
			{
				foreach (QuestItem item in currentQuest.rewardItems)
				{
					dropItem(item.itemName, item.count, "townShop");
				}
				currentQuest = null;
			}
			NextState();
			Sections.changed = true;
		}
	}

	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName);
		// With timer 60 at Clocks.time 1000 the end is 1060; a timer of 0 gives -1, so the state
		// lasts until changed.
		currentTimer = (currentState.timer > 0) ? Clocks.time + currentState.timer : -1;
		if (currentState.situations.Length > 0)
		{
			playAnimation(currentState.situations[0].views[0]);
		}
	}

	public override void NextState()
	{
		// An empty nextState, or one naming the state itself, keeps the state without restarting
		// its timer.
		if (currentState.nextState != string.Empty && currentState.nextState != currentState.name)
		{
			ChangeState(currentState.nextState);
		}
	}

	public override PlaintState ActionState()
	{
		return (currentState == null) ? PlaintState.NONE : currentState.plaintState;
	}

	public override void OnClick()
	{
		if (currentState != null && currentState.plaintState == PlaintState.BROKEN)
		{
			GUID.instance.showRepairWindow(this, "repair");
		}
		else if (currentTimer > 0)
		{
			// the repair or a sale runs: its timer, as for any growing entity
			NGUITools.SetActive(Control.instance.timerBar.gameObject, true);
			Control.instance.timerBar.init(this);
		}
		else
		{
			GUID.instance.showTownShop(this);
		}
	}

	public override JSONObject Serialize()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("asset", gameObject.name);
		data.AddField("ID", ID);
		if (currentState != null)
		{
			data.AddField("state", currentState.name);
		}
		data.AddField("timer", currentTimer.ToString());
		data.AddField("workers", string.Join(";", workerIDs));
		JSONObject goods = new JSONObject(JSONObject.Type.ARRAY);
		foreach (ItemPrice item in lastSet)
		{
			goods.Add(item.serialize());
		}
		data.AddField("lastSet", goods);
		if (currentQuest != null)
		{
			data.AddField("quest", currentQuest.serialize());
		}
		return data;
	}

	public override void LoadParameters(JSONObject data)
	{
		if (data.HasField("ID"))
		{
			ID = data.GetField("ID").str;
		}
		if (data.HasField("state"))
		{
			// ChangeState starts a fresh timer from now; the saved timer below overwrites it.
			ChangeState(data.GetField("state").str);
		}
		if (data.HasField("timer"))
		{
			currentTimer = long.Parse(data.GetField("timer").str);
		}
		if (data.HasField("workers"))
		{
			// "a;;b" gives ["a", "", "b"]; the count may differ from workNum.
			workerIDs = data.GetField("workers").str.Split(';');
		}
		lastSet.Clear();
		if (data.HasField("lastSet"))
		{
			foreach (JSONObject item in data.GetField("lastSet").list)
			{
				lastSet.Add(new ItemPrice(item));
			}
		}
		currentQuest = data.HasField("quest") ? new QuestType(data.GetField("quest")) : null;
	}
}
