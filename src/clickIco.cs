/*
 * Click marker. On enable it picks one of two symbols according to Profile.MyFarm and reloads the
 * clip. go registers the click with the current friend, rolls each drop, and then hides the
 * marker.
 */
using UnityEngine;

public class clickIco : MonoBehaviour
{
	public EntityDropItem[] drop;
	
	void OnEnable()
	{
		SwitchIco();
	}
	
	public void SwitchIco()
	{
		MovieClipBehaviour mc = GetComponent<MovieClipBehaviour>();
		
		if(mc != null)
		{
			if(Profile.MyFarm)
			{
				mc.symbolName = "tableClickTime";
			}
			else
			{
				mc.symbolName = "tableClick";
			}
		
			mc.Awake();
		}
	}
		
	public void go(EntityBase entity)
	{
		Profile.curFriend.doClick(entity);
		
		foreach(EntityDropItem item in drop)
		{
			// Integer Random.Range excludes its upper bound, so chance is a percentage and count
			// falls between minCount and maxCount less one.
			if(Random.Range(0,100) < item.chance)
			{
				int count = Random.Range(item.minCount, item.maxCount);
				entity.dropItem(item.itemType, count, "friend drop");
			}
		}
		
		gameObject.SetActive(false);
	}
}
