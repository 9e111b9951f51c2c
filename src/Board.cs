/*
 * Shows and hides the quest board. Showing activates it, sets the localized title (hidden during
 * training), fills the stickers from Quests and selects one. Hiding runs the ShowHideTweener when
 * there is one; otherwise OnHide deactivates the board and re-enables Control.
 */
using UnityEngine;

public class Board : MonoBehaviour 
{
    public StickerItemsContainer StickerItems;
    public UILabel label;
    private ShowHideTweener tweener;
    /// <summary>
    /// Static handle set in Awake; ReqItemsContainer.cancelQuest reopens the board through it.
    /// </summary>
    public static Board instance;
    private void Awake() {
        instance = this;
        tweener = GetComponent<ShowHideTweener>();
        Quests.prepareQuests();
    }

    public bool visible
    {
        get
        {
            return gameObject.activeSelf;
        }

        set
        {
            if (value)
            {
                gameObject.SetActive(true);
                label.text = Language.GetValue("BOARD");
                label.gameObject.SetActive(!Traning.Active);
                fillQuests();
                if (tweener)
                    tweener.Show();
            }
            else
            {
                if (tweener)
                    tweener.Hide();
                else
                    OnHide();
            }

        }
    }

    void fillQuests() {
        Quests.prepareQuests();
        StickerItems.numItems = Quests.quests.Count;
        // Selects the first done quest. For example, quests [open, done, done] press sticker 1;
        // with none done, sticker 0 is pressed.
        bool pFlagForShowQuest = true;
        for (int i = 0; i < Quests.quests.Count; i++) {
            StickerItems.itemsList[i].init(Quests.quests[i]);
            if (pFlagForShowQuest) {
                if (StickerItems.itemsList[i].myQuest.checkDone()) {
                    // Goes through StickerItem.OnPress, so the selection only happens when
                    // training allows CAR_DESK_SWITCH.
                    StickerItems.itemsList[i].OnPress(true);
                    pFlagForShowQuest = false;
                }
            }
        }
        if (pFlagForShowQuest)
            StickerItems.itemsList[0].OnPress(true);
    }

    void OnHide()
    {
        gameObject.SetActive(false);
        Control.Enable();
    }

    void OnShow()
    {
        Traning.changeState(EnableAction.CAR_DESK_OPEN);
    }
}
