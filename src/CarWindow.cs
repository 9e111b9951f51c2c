/*
 * Runs the car upgrade dialog. Showing it disables controls and fills its labels from the car
 * state on GUID.instance, and hiding it enables them again. The upgrade button hides the window
 * first and then levels the car up. At car level 5 or more, the price is hidden and the same
 * button becomes a close button.
 */
using UnityEngine;

public class CarWindow : MonoBehaviour {
	public ButtonClick closeButton;
	public ButtonClick upgradeButton;
	public UILabel mainLabel;
	public UILabel textLabel;
	
	public UILabel priceLabel;
	public UISprite currSprite;
	public GameObject priceContainer;
	
	
	public StaticMovieClipBehaviour carIcon;
	
	private void Awake() {
		closeButton.clickAction = closeAction;
		upgradeButton.clickAction = upgradeAction;
	}
	
	private void closeAction() {
		visible = false;
	}
	
	private void upgradeAction() {
		
		visible = false;
		GUID.instance.Car.LevelUp();
		
	}
	
	private void prepare() {
		mainLabel.text = Language.GetValue("CAR_NAME", "", "");
		string carName = GUID.instance.Car.GetNextCarName();
		
		// Awake runs again only when the next car's symbol differs from the one shown, so the icon
		// is rebuilt just on a change.
		if (carIcon.symbolName != carName) {
			carIcon.symbolName = carName;
			carIcon.Awake();
		}
		
		upgradeButton.label.text = Language.GetValue("UPGRADE", "", "");
		if (GUID.instance.Car.carLevel >= 5) {
			priceContainer.gameObject.SetActive(false);
			upgradeButton.clickAction = closeAction;
			upgradeButton.label.text = Language.GetValue("CLOSE", "", "");
			
			// The speed and drop values are multiplied by 100 for display; for example, a returned
			// 0.15 is shown as 15.
			textLabel.text = string.Format(Language.GetValue("CAR_MAX", "", ""), GUID.instance.Car.GetSpeedPercentAddition(GUID.instance.Car.carLevel) * 100.0f, GUID.instance.Car.GetSpecialDropChance(GUID.instance.Car.carLevel) * 100.0f);
		} else {
			// Cost and currency come from the entry at the current level's index, while the text
			// describes level carLevel + 1.
			priceLabel.text = GUID.instance.Car.carLevelsData[GUID.instance.Car.carLevel].cost.ToString();
			currSprite.spriteName = GUID.instance.Car.carLevelsData[GUID.instance.Car.carLevel].currItemName;
			priceContainer.gameObject.SetActive(true);
			
			textLabel.text = string.Format(Language.GetValue("CAR_UPGRADE", "", ""), GUID.instance.Car.GetSpeedPercentAddition(GUID.instance.Car.carLevel + 1) * 100.0f, GUID.instance.Car.GetSpecialDropChance(GUID.instance.Car.carLevel + 1) * 100.0f);
		}
	}
	#region show hide
	public bool visible{
		get {
			return this.gameObject.activeSelf;
		}
		set{
			ShowHideTweener t = gameObject.GetComponent<ShowHideTweener>();
			if (value) {
				Control.Disable();
				gameObject.SetActive(true);
				
				prepare();
				
				if(t)
					t.Show();
			} else {
				if(t)
					t.Hide();
				else
					OnHide();
			}
		}
	}
	void OnShow() {
	}
	void OnHide() {
		gameObject.SetActive (false);
		Control.Enable();
	}
	#endregion

}
