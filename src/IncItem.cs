/*
 * Shows one required item with the count needed, and either a check mark or a ruby purchase button
 * for the missing amount. init works out the shortfall and its ruby price. A ruby click adds those
 * items to the player and re-inits whichever of StoreInc or RepairWindow is visible, so their rows
 * redraw with the new counts.
 */
using UnityEngine;

public class IncItem : MonoBehaviour
{
    public UISprite okIcon;
    public UILabel label;
    public UISprite sprite;

    public RubyButton ruby;

    public void init(string pName, int pCount)
    {
        // Example: needing 5 while owning 3 gives a shortfall of 2; owning more than needed is
        // clamped to 0.
        int lackCount = pCount - PlayerItems.itemCount(pName);
        int rubyPrice = 0;
        if (lackCount < 0)
            lackCount = 0;
        else if (lackCount > 0) {
            // Priced per missing unit, with a floor of 1 ruby so a nonzero shortfall is never
            // free.
            rubyPrice = QuestTable.ItemPrice(pName,true)*lackCount;
            if (rubyPrice < 1)
                rubyPrice = 1;
            }



        // The check mark shows only when nothing is missing, and the ruby button only when
        // something is, so exactly one of them is visible.
        NGUITools.SetActive(okIcon.gameObject, rubyPrice == 0);

        label.text = pCount.ToString();
        sprite.spriteName = pName;

        sprite.MakePixelPerfect();

        NGUITools.SetActive(ruby.gameObject, rubyPrice > 0);
        ruby.init(pName,lackCount,rubyPrice);

        // Removing the handler before adding it keeps repeated init calls from subscribing twice,
        // which would grant the items twice per click.
        ruby.ClickEvent -= rubyClick;
        ruby.ClickEvent += rubyClick;
    }

    void rubyClick() {
        
        PlayerItems.AddItem(ruby.item,ruby.count, EntityStorage.instance.gameObject,false,false);
        
        if ((StoreInc.instance != null) && (StoreInc.instance.visible))
            StoreInc.instance.init();
        
        if ((RepairWindow.instance != null) && (RepairWindow.instance.visible))
            RepairWindow.instance.init(RepairWindow.instance.myEntity, null);
    }
}
