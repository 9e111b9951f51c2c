/*
 * One quest sticker on the board. Awake, and init which reruns it, fill child labels and sprites
 * from myQuest by their names: "Label" gets the building name, and "LabelN"/"IconN" show reward N.
 * Slot 2 falls back to the quest time when it is positive, and other unused slots are hidden.
 * "OkIcon" marks a done quest. Pressing asks the container to select this sticker.
 */
using UnityEngine;

public class StickerItem : MonoBehaviour 
{
    public QuestType myQuest;
    public int tab;
    public StickerItemsContainer cont;
    public GameObject ready;
    public Transform page;
	public int time = -1;

    void Awake() {
        // A sticker without a quest hides itself until init assigns one.
        if (myQuest == null)  {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        // Inactive children are included so slots hidden by an earlier fill can be shown again.
        UILabel[] labels = GetComponentsInChildren<UILabel>(true);
        foreach (UILabel item in labels) {
            if (item.name == "Label") {
                item.text = myQuest.localeBuilding();
            } else if (item.name.Substring(0, 5) == "Label" && item.name.Length == 6) {
                int id = int.Parse(item.name.Substring(5, 1));
                if (myQuest.rewardItems.Count > id) {
                    item.text = myQuest.rewardItems[id].count + "";
                } else if (id == 2 && time > 0) {
					NGUITools.SetActive(item.gameObject, true);
					item.text = Clocks.HourTime(time);
				} else {
                    NGUITools.SetActive(item.gameObject, false);
                }
            }
        }
        UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
        foreach (UISprite item in sprites) {
            if (item.name == "OkIcon") {
                NGUITools.SetActive(item.gameObject, myQuest.isDone);
                // ready keeps the first OkIcon found.
                if (ready == null)
                    ready = item.gameObject;
            } else if (item.name.Substring(0, 4) == "Icon" && item.name.Length == 5) {
                int id = int.Parse(item.name.Substring(4, 1));
                if (myQuest.rewardItems.Count > id) {
                    item.spriteName = myQuest.rewardItems[id].itemName;
                } else if (id == 2 && time > 0) {
					item.spriteName = "but_ico_time";
                    NGUITools.SetActive(item.gameObject, true); 
                } else {
                    NGUITools.SetActive(item.gameObject, false);
                }
            }
        }
    }

    public void init(QuestType pItem, int t = -1) {
        myQuest = pItem;
		// A time of -1 marks an untimed quest; choiceItem then uses showQuest instead of
		// showTimedQuest.
		time = t;
        Awake();
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed && Traning.isEnabled(EnableAction.CAR_DESK_SWITCH)) {
            cont.choiceItem(this);
        }
    }

    
}
