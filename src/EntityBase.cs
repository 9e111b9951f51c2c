using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every farm and town object. Its states come from the inspector; currentTimer is an
/// absolute Clocks.time deadline (-1 or 0 when none runs).
/// </summary>
public abstract class EntityBase : MonoBehaviour
{
	/// <summary>
	/// Size of the placement grid in world units.
	/// </summary>
	public static float cellW = 0.5f;
	public static float cellH = 0.5f;

	public EntityTypes WhoAmI;
	public string ID;
	public int territory_id;

	public EntityStateType[] states;
	public string defaultState;
	[NonSerialized] public EntityStateType currentState;
	[NonSerialized] public SituationView currentSituation;
	public long currentTimer;
	public float percent;
	[NonSerialized] public bool lounched;

	[NonSerialized] public Transform myTrans;
	[NonSerialized] public StatePlayer player;
	public GameObject texturedObject;
	public clickIco clickMe;

	public List<string> jobStack;
	public int stackSlotAvail;
	public int stackSlotBase;
	public int StackSlotMax;

	[NonSerialized] public ShopType shopItem;
	public GameObject myBuildingObject;
	public string myBuilding = "";

	public bool openMenuOnStateChange;
	[NonSerialized] public JSONObject serialized;
	[NonSerialized] public bool changed;
	public bool movable = true;
	public int collController;
	public bool destroyRigidbody;

	int touches;

	public EntityBase()
	{
	}

	public abstract void AfterWake();
	public abstract void lounch(bool forcibly = false);
	public abstract void stop();
	public abstract void AttachToParent();
	public abstract void LoadParameters(JSONObject data);
	public abstract JSONObject Serialize();
	public abstract bool revert { get; set; }
	public abstract bool setJob(string pName);
	public abstract int boostPrice();
	public abstract void boost();
	public abstract void ChangeState(string stateName);
	public abstract PlaintState ActionState();
	public abstract void NextState();
	public abstract bool IsReadyForDrop(DropType dropType = DropType.FIELD);
	public abstract void harvest();
	public abstract void Show();
	public abstract void Hide();
	public abstract void ChangeViewState(AnimationSituation pSituation);
	public abstract void placed();
	public abstract void OnClick();

	/// <summary>
	/// Public, because Entities.beforeLoad calls it again on every entity before a load.
	/// </summary>
	public void Awake()
	{
		myTrans = transform;
		player = GetComponentInChildren<StatePlayer>();
		if (string.IsNullOrEmpty(ID))
		{
			ID = Guid.NewGuid().ToString();
		}
		AfterWake();
	}

	void Start()
	{
		if (Profile.loaded)
		{
			lounch();
		}
	}

	void LateUpdate()
	{
		if (collController > 0)
		{
			collController--;
		}
		if (destroyRigidbody)
		{
			destroyRigidbody = false;
			touches = 0;
			if (rigidbody)
			{
				Destroy(rigidbody);
			}
		}
	}

	public virtual string timeToReady()
	{
		long left = currentTimer - Clocks.time;
		if (left <= 0)
		{
			return string.Empty;
		}
		return Clocks.secToStr(left);
	}

	public EntityStateType GetStateByName(string pName)
	{
		foreach (EntityStateType state in states)
		{
			if (state.name == pName)
			{
				return state;
			}
		}
		return null;
	}

	public bool ContainsSituation(AnimationSituation s)
	{
		if (currentState == null)
		{
			return false;
		}
		foreach (SituationView sv in currentState.situations)
		{
			if (sv.situation == s)
			{
				return true;
			}
		}
		return false;
	}

	public bool playAnimation(PercentView view)
	{
		return player != null && player.playAnimation(view);
	}

	public void dropItem(string item, int count, string statTag)
	{
		Debug.Log(name + " drops " + count + " " + item + " (" + statTag + ")");
		PlayerItems.AddItem(item, count, gameObject, false, false);
	}

	/// <summary>
	/// Ends every placed(): a bought or moved entity is saved from now on.
	/// </summary>
	public void afterPlaced()
	{
		shopItem = null;
		changed = true;
		Achives.RegisterEvent(name, AchieveType.ENTITY);
		Profile.instance.saveNow(true, false, "placed");
	}

	/// <summary>
	/// The nearest other entity of the same name; with needBoost only one that still grows.
	/// </summary>
	public static EntityBase findNearSimilar(EntityBase e, bool needBoost)
	{
		EntityBase[] all = PlayerEntities.getEnteties(e.name);
		EntityBase best = null;
		float bestDist = float.MaxValue;
		if (all == null)
		{
			return null;
		}
		foreach (EntityBase other in all)
		{
			if (other == e || (needBoost && other.ActionState() != PlaintState.GROW))
			{
				continue;
			}
			float dist = (other.transform.position - e.transform.position).sqrMagnitude;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = other;
			}
		}
		return best;
	}

	public string[] getMyProduction(int maxLevel)
	{
		return production(maxLevel, false);
	}

	public string[] getNewProduction(int level)
	{
		return production(level, true);
	}

	/// <summary>
	/// One entry per state: its product when the state's level fits, otherwise "".
	/// </summary>
	string[] production(int level, bool exact)
	{
		string[] res = new string[states.Length];
		for (int i = 0; i < states.Length; i++)
		{
			res[i] = string.Empty;
			if (exact ? states[i].PlayerLevel == level : states[i].PlayerLevel <= level)
			{
				foreach (EntityDropItem drop in states[i].dropItems)
				{
					if (drop.itemType != "coin" && drop.itemType != "ruby" && drop.itemType != PlayerItems.ExperienceName)
					{
						res[i] = drop.itemType;
						break;
					}
				}
			}
		}
		return res;
	}

	/// <summary>
	/// The seed-menu cells: every SOW state (a factory's recipes always, others only while empty)
	/// and, while a non-factory is ready, one harvest cell whose icon is the tool the next state
	/// asks for.
	/// </summary>
	public List<menuState> getAvailStates()
	{
		List<menuState> res = new List<menuState>();
		PlaintState now = ActionState();
		foreach (EntityStateType state in states)
		{
			if (state.plaintState != PlaintState.SOW)
			{
				continue;
			}
			if (WhoAmI == EntityTypes.FACTORY)
			{
				res.Add(new menuState(gameObject, state.name, state.iconName, PlaintState.SOW, state.dropCount().ToString(), state.PlayerLevel));
			}
			else if (now == PlaintState.EMPTY)
			{
				res.Add(new menuState(gameObject, state.name, state.needIcon(), PlaintState.SOW, string.Empty, state.PlayerLevel));
			}
		}
		if (now == PlaintState.READY && WhoAmI != EntityTypes.FACTORY)
		{
			res.Add(new menuState(gameObject, currentState.nextState, harvestIcon(), PlaintState.READY, string.Empty, 0));
		}
		return res;
	}

	public bool checkIcon(string spriteName)
	{
		return currentState != null && spriteName == harvestIcon();
	}

	string harvestIcon()
	{
		EntityStateType next = GetStateByName(currentState.nextState);
		string icon = (next != null) ? next.needIcon() : string.Empty;
		return (icon != string.Empty) ? icon : SeedMenuContainer.harvestState;
	}

	/// <summary>
	/// What a long press moves: the building an entity lives in, else the entity itself.
	/// </summary>
	public GameObject getMoveTarget()
	{
		if (myBuilding != string.Empty && myBuildingObject != null)
		{
			return myBuildingObject;
		}
		return gameObject;
	}

	public virtual bool collided()
	{
		return touches > 0;
	}

	void OnTriggerEnter(Collider other)
	{
		touch(1);
	}

	void OnTriggerExit(Collider other)
	{
		touch(-1);
	}

	/// <summary>
	/// Overlaps are ignored while collController counts down after a click bounce, and count only
	/// while the entity is moved (it has the Rigidbody the move adds): the other side is told of a
	/// contact, but not when the mover's Rigidbody goes.
	/// </summary>
	void touch(int delta)
	{
		if (collController > 0 || !rigidbody)
		{
			return;
		}
		touches += delta;
		if (ControlMoveTarget.enable && Control.currentTargetEntity == this)
		{
			ControlMoveTarget.collided(collided());
		}
	}
}
