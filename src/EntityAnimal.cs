using UnityEngine;

/// <summary>
/// An animal in a yard: it is fed like a bed is sown and gives its product when its timer ends.
/// It finds its yard by parentID, or joins the yard it is dropped into, through EntityYard.added.
/// </summary>
public class EntityAnimal : EntityGardenBed
{
	public string parentID = "";

	public override void AfterWake()
	{
		WhoAmI = EntityTypes.ANIMAL;
	}

	public override void AttachToParent()
	{
		if (parentID != string.Empty && myBuildingObject == null)
		{
			foreach (EntityYard yard in PlayerEntities.instance.GetComponentsInChildren<EntityYard>())
			{
				if (yard.ID == parentID)
				{
					join(yard);
					return;
				}
			}
		}
	}

	void join(EntityYard yard)
	{
		myBuildingObject = yard.gameObject;
		myBuilding = yard.ID;
		yard.added(gameObject);
	}

	/// <summary>
	/// While a bought animal is carried, it is placeable only over a yard that takes it.
	/// </summary>
	public override bool collided()
	{
		if (myBuilding != string.Empty)
		{
			return myBuildingObject.GetComponent<EntityBase>().collided();
		}
		myBuildingObject = null;
		foreach (EntityYard yard in PlayerEntities.instance.GetComponentsInChildren<EntityYard>())
		{
			Bounds b = yard.collider.bounds;
			if (yard.canAdd(name) && b.Contains(new Vector3(myTrans.position.x, b.center.y, myTrans.position.z)))
			{
				myBuildingObject = yard.gameObject;
				return false;
			}
		}
		return true;
	}

	public override void placed()
	{
		if (myBuilding == string.Empty)
		{
			join(myBuildingObject.GetComponent<EntityYard>());
		}
		afterPlaced();
	}

	public override void LoadParameters(JSONObject data)
	{
		parentID = data.HasField("PARENT_ID") ? data.GetField("PARENT_ID").str : string.Empty;
		base.LoadParameters(data);
	}

	public override JSONObject Serialize()
	{
		JSONObject data = base.Serialize();
		if (data != null)
		{
			data.AddField("PARENT_ID", parentID);
		}
		return data;
	}

	/// <summary>
	/// A RANDOMMOVE situation sends the animal walking between the yard's places.
	/// </summary>
	public override void ChangeViewState(AnimationSituation pSituation)
	{
		base.ChangeViewState(pSituation);
		RandomMove mover = GetComponent<RandomMove>();
		if (mover != null && currentSituation != null && currentSituation.situation == AnimationSituation.RANDOMMOVE)
		{
			mover.doRandMove();
		}
	}
}
