/*
 * On release, when training enables TOWNSHOP_SELL, runs the town shop quest if the car is idle,
 * but first checks every required item. During training a busy car is forced idle; outside
 * training, a busy car makes the camera follow it. If the shop is not ready, friends are called
 * instead.
 */
using UnityEngine;

public class StartRecButton : MonoBehaviour {
	void OnPress (bool isPressed) {
		if (!isPressed && (Traning.isEnabled(EnableAction.TOWNSHOP_SELL)))
		{
			if(TownShop.instance.isReady())
			{
				if(Traning.Active && GUID.instance.Car.carState != carStateEnum.IDLE)
				{
					GUID.instance.Car.makeIdle();
				}
				if(GUID.instance.Car.carState == carStateEnum.IDLE)
				{
					QuestType _quest = TownShop.instance.getQuest();
					foreach(QuestItem _item in _quest.requiredItems)
					{
						if(PlayerItems.itemCount(_item.itemName) < _item.count)
						{
							GUID.instance.notEnought(_quest, true);
							TownShop.instance.visible = false;
							return;
						}
					}
					TownShop.instance.doIt(_quest);
					TownShop.instance.visible = false;
				}
				else
				{
					TownShop.instance.visible = false;
					IsoCameraMove.SetTarget(GUID.instance.Car.gameObject,false);
				}
			}
			else
			{
				GUID.instance.callFriends(true);
			}
			
		}
	}
}
