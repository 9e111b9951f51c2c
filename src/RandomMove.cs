using UnityEngine;

/// <summary>
/// Walks its entity from point to random point (a yard's places) at speed units per second. While
/// it walks, the entity shows the MOVE* situation of its heading if the state has one; on arrival
/// it goes back to DEFAULT.
/// </summary>
public class RandomMove : MonoBehaviour
{
	public positioner[] points;
	public float speed = 1f;

	bool moving;
	Vector3 target;

	public void initPoints(positioner[] pPoints, float pSpeed)
	{
		points = pPoints;
		speed = pSpeed;
	}

	public void doRandJump()
	{
		if (points != null && points.Length > 0)
		{
			transform.position = randomPoint();
			// From there the entity goes on with its situation: a RANDOMMOVE one walks on.
			GetComponent<EntityBase>().ChangeViewState(AnimationSituation.NONE);
		}
	}

	/// <summary>
	/// False when there is nowhere to go; a walk already under way just goes on.
	/// </summary>
	public bool doRandMove()
	{
		if (moving)
		{
			return true;
		}
		if (points == null || points.Length < 1)
		{
			return false;
		}
		target = randomPoint();
		moving = true;
		turn(GetComponent<EntityBase>(), target - transform.position);
		return true;
	}

	/// <summary>
	/// Stops the walk where it is; with arrived the entity also goes back to DEFAULT.
	/// </summary>
	public void stopMove(bool arrived)
	{
		moving = false;
		if (arrived)
		{
			GetComponent<EntityBase>().ChangeViewState(AnimationSituation.DEFAULT);
		}
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if (transform.position == target)
		{
			stopMove(true);
		}
	}

	Vector3 randomPoint()
	{
		return points[Random.Range(0, points.Length)].transform.position;
	}

	/// <summary>
	/// Shows the situation of a heading; screen right is +x, screen up (away) is +z.
	/// </summary>
	public static void turn(EntityBase entity, Vector3 dir)
	{
		AnimationSituation s;
		if (Mathf.Abs(dir.x) >= Mathf.Abs(dir.z))
		{
			s = (dir.x >= 0) ? AnimationSituation.MOVERIGHT : AnimationSituation.MOVELEFT;
		}
		else
		{
			s = (dir.z >= 0) ? AnimationSituation.MOVEBACK : AnimationSituation.MOVEFORW;
		}
		if (entity.ContainsSituation(s))
		{
			entity.ChangeViewState(s);
		}
	}
}
