using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's send button: the truck takes the selected order.
/// </summary>
public class CarButton : MonoBehaviour
{
	void OnClick()
	{
		if (Traning.isEnabled(EnableAction.CAR_SEND))
			runQuest();
	}

	/// <summary>
	/// A busy truck is shown instead; a last seed asks first; missing goods open the buy window.
	/// </summary>
	public static void runQuest()
	{
		QuestType q = ReqItemsContainer.instance.myQuest;
		if (q == null)
			return;
		if (GUID.instance.Car.carState != carStateEnum.IDLE)
		{
			GUID.instance.CloseBoard();
			IsoCameraMove.SetTarget(GUID.instance.Car.gameObject, false, false);
			return;
		}
		List<string> last = PlayerEntities.checkSeeds(q.requiredItems);
		if (last != null)
		{
			GUID.instance.lastSeed(last);
			return;
		}
		if (!q.checkDone())
		{
			GUID.instance.notEnought(q);
			return;
		}
		GUID.instance.doSendCar(q);
		Quests.delQuest(q);
		Quests.fillQuests();
		GUID.instance.CloseBoard();
	}
}
