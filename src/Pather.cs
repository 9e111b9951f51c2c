using System;
using UnityEngine;

/// <summary>
/// Walks a tourist or mob along its way (points, first to last, or back) at speed units per second
/// and sends "wayDone" at the end. With first set, the next walk starts at the way's first point.
/// </summary>
public class Pather : MonoBehaviour
{
	public Transform[] points;
	public float speed = 1f;
	[NonSerialized] public bool first;

	bool walking;
	int next;
	int step;

	public void doMove(bool back = false)
	{
		step = back ? -1 : 1;
		next = back ? points.Length - 1 : 0;
		if (first)
		{
			first = false;
			transform.position = points[next].position;
		}
		if (transform.position == points[next].position)
		{
			next += step;
		}
		walking = true;
		face();
	}

	/// <summary>
	/// Stops the walk where it is; with arrived the end of the way is reported anyway.
	/// </summary>
	public void stopMove(bool arrived)
	{
		walking = false;
		if (arrived)
		{
			SendMessage("wayDone");
		}
	}

	void Update()
	{
		if (!walking)
		{
			return;
		}
		if (next >= 0 && next < points.Length)
		{
			Vector3 target = points[next].position;
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			if (transform.position != target)
			{
				return;
			}
			next += step;
		}
		if (next < 0 || next >= points.Length)
		{
			stopMove(true);
		}
		else
		{
			face();
		}
	}

	void face()
	{
		if (next >= 0 && next < points.Length)
		{
			RandomMove.turn(GetComponent<EntityBase>(), points[next].position - transform.position);
		}
	}
}
