/*
 * Fills one hint slot with an item's sprite, its required count and the stock held, colouring the
 * stock reddish when it falls short.
 */
using UnityEngine;

public class HintItem : MonoBehaviour {
  public UISprite sprite;
  public UILabel reqCount;
  public UILabel count;

  public void init(ItemPrice item) {
    sprite.spriteName = item.typeName;
    sprite.MakePixelPerfect();
    int onStockCount = PlayerItems.itemCount(item.typeName);
    int reqItemCount = item.count;

    count.color = (onStockCount < reqItemCount)? new Color(1.0f, 0.2f, 0.0f, 1.0f) : new Color(0.317f, 0.121f, 0.125f, 1.0f);
    count.text = "/" + onStockCount.ToString ();
    reqCount.text = reqItemCount.ToString ();
  }
}
