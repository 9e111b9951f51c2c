using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A town quest-giver: a tourist without the wharf. It registers with Mobs, which shows it from
/// minLevel on, and reports each state change there. States as a tourist's: "start" walks in,
/// "wait" (EMPTY) holds the request, a MOVINGBACK state walks out.
/// </summary>
public class EntityMOB : EntityTourist
{
	public int minLevel;

	public override void AfterWake()
	{
		base.AfterWake();
		Mobs.addMob(this);
	}

	/// <summary>
	/// With false the player hands over the goods and is paid; a new request follows either way.
	/// </summary>
	public new bool execQuest(bool firstStart)
	{
		if (!firstStart)
		{
			if (currentState == null || currentState.plaintState != PlaintState.EMPTY)
			{
				return false;
			}
			List<string> remItems = PlayerEntities.checkSeeds(currentState.requiredItems);
			if (remItems != null)
			{
				GUID.instance.lastSeed(remItems, this, "QUEST");
				return false;
			}
			if (!PlayerItems.Enought(currentState.requiredItems))
			{
				GUID.instance.notEnought(currentState.requiredItems, this, "QUEST");
				return false;
			}
			PlayerItems.pay(currentState.requiredItems, gameObject);
			if (mover)
			{
				mover.stopMove(false);
			}
			if (path)
			{
				path.stopMove(false);
			}
			UpdateState(true, true, AnimationSituation.NONE);
			Mobs.needReSerialize = true;
		}
		return base.execQuest(true);
	}

	/// <summary>
	/// Asking again for the state it is in restarts it, so a mob shown again in "start" walks in.
	/// </summary>
	public override void ChangeState(string stateName)
	{
		if (currentState != null && currentState.name == stateName)
		{
			lounch(true);
			return;
		}
		base.ChangeState(stateName);
		Mobs.needReSerialize = true;
		Mobs.stateChanged(this);
	}

	public override JSONObject Serialize()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("asset", name);
		data.AddField("X", myTrans.position.x);
		data.AddField("Z", myTrans.position.z);
		if (currentState != null)
		{
			data.AddField("state", currentState.name);
			data.AddField("stateVals", currentState.serialize());
		}
		return data;
	}

	public override void LoadParameters(JSONObject data)
	{
		if (data.HasField("X"))
		{
			myTrans.position = new Vector3(data.GetField("X").n, myTrans.position.y, data.GetField("Z").n);
		}
		if (data.HasField("state"))
		{
			currentState = GetStateByName(data.GetField("state").str);
			currentSituation = null;
			if (currentState != null && data.HasField("stateVals"))
			{
				currentState.unserialize(data.GetField("stateVals"));
			}
		}
		lounch(true);
	}
}
