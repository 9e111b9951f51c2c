/*
 * Keeps a static registry of mob entities and shows or hides each one by the player's level and by
 * how many other mobs are busy. Mobs join through addMob, which applies saved parameters whose
 * "asset" matches the mob's name, and all are re-checked on level-up and after each mob state
 * change. Serialize caches the JSON array of every mob's state in serializedQuests, and
 * Unserialize pushes that cached text back into registered mobs.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// а тут вот обитают трудягки всякие - ban & mobs
/// </summary>
public class Mobs : MonoBehaviour 
{
	public static Mobs instance;
	public static List<EntityMOB> mobs = new List<EntityMOB>();
	public static bool needReSerialize = false;
	public static string serializedQuests;
	public static int whoNow = 0;

	void Awake()
	{
		instance = this;
		// From here on every level-up re-checks all registered mobs.
		Player.LevelUpEvent+=levelUpEvent;
	}

	/// <summary>
	/// An active mob is hidden when the player's level is below its minLevel; an inactive one is
	/// shown and put into "start" only when that level is reached and canIStart allows it.
	/// </summary>
	static private void checkMob(EntityMOB mob)
	{
		if(mob != null && mob.gameObject != null)
		if (mob.gameObject.activeSelf)
		{
			if (Player.instance.level < mob.minLevel) 
			{
				mob.gameObject.SetActive(false);				
			}
		}
		else 
			if (Player.instance.level >= mob.minLevel && canIStart(mob))
			{
				mob.gameObject.SetActive(true);
				mob.ChangeState("start");
			}
	}

	public static void stateChanged(EntityMOB pMob)
	{
		// A mob that has just entered "start" is hidden first, so the following full pass decides
		// afresh whether it may appear.
		if(pMob.currentState.name == "start")
			pMob.gameObject.SetActive(false);
		levelUpEvent();
	}

	public static bool canIStart(EntityMOB pMob)
	{
		int busy = 0;
		foreach (EntityMOB mob in mobs) 
		{
			if(mob != pMob && mob.gameObject.activeSelf)
			if(mob.currentState != null)			
			if(mob.currentState.AutoChangeType != changeViewType.MOVINGBACK)
				busy++;
		}
		// Mobs that are inactive, have no state, or are moving back don't count; e.g. two other
		// busy mobs give busy 2, so the answer is false.
		return (busy < 2);
	}

	public static void levelUpEvent()
	{
		foreach (EntityMOB mob in mobs) 
		{
			checkMob(mob);			
		}
	}

	public static void addMob (EntityMOB mob) 
	{	
		if(!mobs.Contains(mob)) 
		{
			mobs.Add(mob);
			if(serializedQuests !=null && serializedQuests != string.Empty) 
			{
				var jo = new JSONObject(serializedQuests);
				foreach(var qu in jo.list) 
				{
					// Every entry whose asset equals the mob's name is applied, in array order, so
					// a later duplicate overrides an earlier one.
					if(qu!=null && qu.HasField("asset") && mob.name == qu.GetField("asset").str) 
					{
						mob.LoadParameters(qu);
					}
				}
			}
        }
		// Runs even for an already registered mob, so calling addMob again just re-checks it.
		checkMob(mob);       
    }

	public static EntityMOB getMob(string pName) 
	{
        foreach (EntityMOB m in mobs) 
		{
       		if (m.name == pName) 
			{
				return m;
			}
        }
		return null;
	}

	public static void Unserialize() 
	{
		var jo = new JSONObject(serializedQuests);
		foreach(var qu in jo.list) {	
			if(qu!=null && qu.HasField("asset")) {
				EntityMOB m = getMob(qu.GetField("asset").str);
				if(m!=null) {
					m.LoadParameters(qu);
				}
			}
		}
	}
	
	public static string Serialize (bool rebuild) 
	{
		// The text is rebuilt when rebuild is passed, when needReSerialize is set, or when nothing
		// is cached yet; otherwise the cached string is returned unchanged.
		if(rebuild || needReSerialize || string.IsNullOrEmpty(serializedQuests)) 
		{
			needReSerialize = false;
			var jo = new JSONObject(JSONObject.Type.ARRAY);
			foreach (EntityMOB mob in mobs) 
			{
				jo.Add (mob.Serialize());
			}
			serializedQuests = jo.print();
		}
		return serializedQuests;
	}
}
