/*
 * Fills one bank slot from a virtual good: its currency icon, amount, localized price, an optional
 * sticker and a grid of bonus icons made from a prefab. A slot can be initialised again for
 * another good, so init first destroys the bonus objects it created last time. Clicking records
 * the good on GUID's bank as the item being bought and starts the platform purchase by the good's
 * tag.
 */
using UnityEngine;

public class BankItem : MonoBehaviour {
	public virtualGood myGood;
	public int mult;
	
	public UILabel count;
	public UILabel price;
	public UISprite currency;
	public UISprite sticker;
	public UISprite SpriteStar;
	public BankBonus bonusPrefab;
	private BankBonus[] bonuses;
	public UILabel BonusLabel;
	
	public void init(  virtualGood good ) {
		gameObject.SetActive( true );
		myGood = good;
		currency.spriteName = good.item;
		currency.MakePixelPerfect();
		count.text = good.count.ToString();
		price.text =  Language.GetValue("MONEY"+BankAssets.suffix,good.price.ToString(),good.OkPrice.ToString());
		if(good.icon==string.Empty) {
			sticker.gameObject.SetActive(false);
		} else {
			sticker.spriteName = good.icon;
			sticker.gameObject.SetActive(true);
		}
		
		// The earlier call's bonus objects are removed; the finally block clears the array even if
		// a destroy throws.
		if (bonuses!= null && bonuses.Length > 0) {
			try
			{
				foreach(BankBonus b in bonuses) {
					if (b != null && b.gameObject != null) {
						Destroy ( b.gameObject );
					}
				}
			}
			finally
			{
				bonuses = null;
			}
		}
		
		if (good.bonuses != null && good.bonuses.Length > 0) {
			// The array is sized for every bonus, but ruby and coin entries get no icon, so
			// trailing slots can stay null, which the destroy loop above checks for.
			bonuses = new BankBonus[good.bonuses.Length];
			BonusLabel.text = Language.GetValue("MEGA_BONUS","","");
			GameObject o;
			int x = -132;
			int y = -255;//перед создаснием кнопок запомним значение игрека, так как картинки будут расположены в два ряда
			int i = 0;
						
			foreach (virtualBonus b in good.bonuses) {
				if ( b.name != "ruby" && b.name  != "coin") {
					o = (GameObject) GameObject.Instantiate(bonusPrefab.gameObject);
					o.transform.parent = gameObject.transform;
					o.transform.localPosition = new Vector3(x, y, 0f);
					o.transform.localScale = new Vector3( 0.6f,0.6f,0.6f);
					bonuses[i] = o.GetComponent<BankBonus>();
					bonuses[i++].init (b);
					// Icons fill two columns with x alternating between -132 and -22, and every
					// second icon moves y down by 125; for example, three icons land at
					// (-132,-255), (-22,-255) and (-132,-380).
					if (x == -132)
						x = -22;
					else{
						y -= 125;
						x = -132;
					}
				}
			}
		} else {
			BonusLabel.text = Language.GetValue("NO_BONUS","","");
		}
	}
	
	private void OnClick() {
		Debug.Log( "Buying " + myGood.tag + " pack");

		GUID.instance.Bank.buyingItem = myGood;
		BankWindow.instance.purchase(myGood.tag);
		
	}
}
