using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One window used for two purposes, chosen by the static type flag: confirming the last seed, or
/// confirming a quest step.
/// </summary>
public class LastSeed : MonoBehaviour {
	public NAItemsContainer seeds;
	public UILabel label;
	public UILabel okBut;
	public UILabel cancelBut;
	public UILabel text;

	/// <summary>
	/// The state is static, so onConfirm can be called without an instance and only the most recent
	/// init counts.
	/// </summary>
	private static EntityBase myEntityState = null;
	private static string newState;
	private static bool type;	// if false - quest confirm, if true - remove of last digging seed (routine for diggins and seeds)

	public static bool confirmed = false;
	// init as last seed window
	public void init(List<string> names){
		label.text = Language.GetValue("LSWINDOW", string.Empty, string.Empty);
		text.text = Language.GetValue("LSTEXT", string.Empty, string.Empty);
		okBut.text = Language.GetValue("CONFIRM", string.Empty, string.Empty);
		cancelBut.text = Language.GetValue("CANCEL", string.Empty, string.Empty);
		seeds.numItems = names.Count;
		type = true;
		for(int i=0; i<names.Count; i++){
			// getItems is rebuilt on each pass. It holds the names.Count visible items in order.
			seeds.getItems()[i].init(names[i]);
		}
	}

	// init as quest OkCancel window
	public void init(List<string> names, EntityBase pEntity, string pState){
		// The entity and state are kept only for the quest path of onConfirm.
		myEntityState = pEntity;
		newState = pState;
		label.text = Language.GetValue("LSWINDOW", string.Empty, string.Empty);
		text.text = Language.GetValue("LSTEXT", string.Empty, string.Empty);
		okBut.text = Language.GetValue("CONFIRM", string.Empty, string.Empty);
		cancelBut.text = Language.GetValue("CANCEL", string.Empty, string.Empty);
		seeds.numItems = names.Count;
		type = false;
		for (int i=0; i<names.Count; i++){
			seeds.getItems()[i].init(names[i]);
		}
	}
	
	// routine on confirm
	public static void onConfirm() {
		// Sets confirmed and never resets it here.
		confirmed = true;
		if (type) {
			CarButton.runQuest();
		} else {
			// A MOB (a town mob or a tourist) runs its quest. Any other entity is switched to newState.
			if (myEntityState.WhoAmI==EntityTypes.MOB) {
				if (myEntityState.gameObject.GetComponent<EntityMOB>() != null)
					myEntityState.gameObject.GetComponent<EntityMOB>().execQuest(false);
				else
					myEntityState.gameObject.GetComponent<EntityTourist>().execQuest(false);
			} else {
				myEntityState.setJob(newState);
			}
		}
		GUID.instance.closeLastSeed();
	}

	public bool visible {
		// Always reports true, whatever the window's real state.
		get{ return true; }
		set{ ShowHideTweener sht = GetComponent<ShowHideTweener>();
			if (!value) {
				if (sht) sht.Hide();
				else this.OnHide();
			} else {
				NGUITools.SetActive(gameObject, true);
				if (sht) sht.Show();
			}
		}
	}
	
	private void OnHide() {
		NGUITools.SetActive(gameObject, false);
		Control.Enable();
	}
}
