/*
 * Shows one required quest item: its icon, the required and owned counts, and a done mark.
 */
using UnityEngine;

public class ReqItem : MonoBehaviour 
{
    public UISprite icon;
    public UILabel count;
    public UILabel reqCount;
    public UISprite done;

    public void init(QuestItem pItem) {
        NGUITools.SetActive(done.gameObject, true);
        icon.spriteName = pItem.itemName;
        icon.MakePixelPerfect();
        // Enough owned shows the mark and a white count; otherwise the mark is hidden and the
        // count is orange-red.
        if (pItem.haveCount >= pItem.count) {
            NGUITools.SetActive(done.gameObject, true);
            count.color = Color.white;
        } else {
            NGUITools.SetActive(done.gameObject, false);
            count.color = new Color(1, 0.2f, 0);
        }
        // With 3 of 5 owned, the labels read "5 /" and "3".
        reqCount.text = pItem.count + " /";
        count.text = pItem.haveCount.ToString();
    }
}
