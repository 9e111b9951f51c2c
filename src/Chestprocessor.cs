/*
 * Runs the single farm chest. Generate creates or restores the chestData of a friend or the
 * player, and PlaceNewChests instantiates the chest at a random free grid cell. clickChest opens
 * the ChestWindow, windowChestClick sells slot reveals for rubies, and reward hands out revealed
 * items and schedules the next chest. The static instance, the current chest and the places list
 * are shared across these calls; places is rebuilt from scene colliders for each placement and
 * cleared afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class Chestprocessor : MonoBehaviour {
	public static Chestprocessor instance;
	[System.NonSerialized]
	public chestObject chest = null;
	public chestObject chestPrefab;
	public ChestWindow window;
    Friend myFriend;
    public Vector4 chestSquare = new Vector4(-0.75f, -0.25f, 4.5f, 9);
    public int rubyNumber = 5;
    List<string> places = new List<string>();

    public int[] rubyPercents;
    void Awake() {
		instance = this;
	}

	public void clearChests() {
		if (chest != null) {
			Destroy(chest.gameObject);
			chest = null;
		}
	}

    public static void Generate(Friend pFriend, JsonObject sData = null)
    {
        // Raises the changed flag of whichever store owns pFriend, so its chest data gets saved.
        if ((WrapperBase.myAcc!=null) && (WrapperBase.myAcc == pFriend))
            WrapperBase.changed = true;
        else 
            Friends.changed = true;
        if (pFriend.chest == null)
        {
            // Saved data wins: a chest loaded from sData is kept as it is, and the regeneration
            // check below is skipped.
            if ((sData != null) && (sData.ContainsKey("chest")))
            {
                pFriend.chest = new chestData((JsonObject)sData ["chest"]);
                return;
            }
            else
            {
                pFriend.chest = null;
            }
        }
        // A nextGenTime of 0 marks a chest ready to place. A positive nextGenTime in the past
        // means the wait is over, and a fresh chestData(0) replaces the chest.
        if ((pFriend.chest==null) || ((pFriend.chest.nextGenTime > 0) && (pFriend.chest.nextGenTime < Clocks.time)))
        {
            pFriend.chest = new chestData(0);
        }
    }

    public void PlaceNewChests(Friend pFriend)
    {
        // No chest is placed while the training mode is active.
        if (Traning.Active)
                return;
        clearChests();
        Generate(pFriend);
        // A positive nextGenTime is the wait after a collected chest, so nothing is placed until
        // Generate resets it.
        if (pFriend.chest.nextGenTime==0)
        {
            Vector3 pos;
            // The chest keeps its saved cell until reposGenTime passes, then moves to a new free
            // cell for another 21600 time units.
            if ((pFriend.chest.reposGenTime < Clocks.time))
            {//find new place for chest
                if (places.Count<1)
                {
                    places = feelPlaces(chestSquare);
                }
                pos = findFreePlace(places);
                pFriend.chest.x = pos.x;
                // The ground position's z is stored in the chest's y field and read back the same
                // way.
                pFriend.chest.y = pos.z;
                pFriend.chest.reposGenTime = Clocks.time + 21600L;
                if (pFriend == WrapperBase.myAcc)
                    WrapperBase.changed = true;
                else 
                    Friends.changed = true;
            }
            else
            {
                pos = new Vector3(pFriend.chest.x, 0, pFriend.chest.y);
            }
            chest = ((GameObject)(Object.Instantiate(chestPrefab.gameObject, pos, new Quaternion(0, 0, 0, 0)))).GetComponent<chestObject>();
            chest.name = chest.name.Replace("(Clone)", System.String.Empty);
            chest.init(pFriend.chest);
        }
        // Clearing places makes the next placement recompute free cells from the colliders present
        // at that time.
        places.Clear();
    }

    /// <summary>
    /// Takes a random "x_z" key and removes it so it is not handed out twice, then parses it back
    /// to a ground position. An empty list gives Vector3.zero.
    /// </summary>
    public static Vector3 findFreePlace(List<string> pPlaces)
    {
        if (pPlaces.Count > 0)
        {
            // The int Random.Range excludes its upper bound, so any entry may be picked.
            int ind = Random.Range(0, pPlaces.Count);
            string place = pPlaces[ind];
            pPlaces.RemoveAt(ind);
            string[] pars = place.Split('_');
            return (new Vector3(float.Parse(pars[0]), 0, float.Parse(pars[1])));
        }else
            return Vector3.zero;
    }

    /// <summary>
    /// Lists every grid cell of the rectangle from (x, y) to (z, w) as an "x_z" text key, then
    /// removes the cells near scene colliders.
    /// </summary>
    public static List<string> feelPlaces(Vector4 pChestSquare)
    {
        float hor = pChestSquare.x;
        float vert = pChestSquare.y;
        List<string> pPlaces = new List<string>();
		while (hor < pChestSquare.z) {
			vert = pChestSquare.y;
				while (vert < pChestSquare.w) {
				pPlaces.Add(hor.ToString()+"_"+vert.ToString());
					vert += EntityBase.cellH;
				}
			hor += EntityBase.cellW;
		}
        // Only the colliders of active objects in the scene block cells.
        Collider[] itemsColliders = Object.FindObjectsOfType(typeof(Collider)) as Collider[];
        foreach (Collider item in itemsColliders)
        {
            // Snaps the collider's position to the grid and moves it back one cell. If cellW were
            // 0.5, x 2.1 gives 2.1 / 0.5 - 1 = 3.2, which rounds to 3, so left is 1.5.
            float left = Mathf.Round(item.gameObject.transform.position.x / EntityBase.cellW - 1f) * EntityBase.cellW;
            float top = Mathf.Round(item.gameObject.transform.position.z / EntityBase.cellH - 1f) * EntityBase.cellH;
            // The footprint is padded to 1.5 times the bounds plus one cell on each axis.
            float boundsW = item.bounds.size.x * 1.5f + EntityBase.cellW;
            float boundsH = item.bounds.size.z * 1.5f + EntityBase.cellH;

            hor = 0;
            // Only colliders that overlap the rectangle, with padded sizes between 0 and 7.5,
            // clear cells, so very large colliders leave the grid untouched.
            if ((left < pChestSquare.z) && (top < pChestSquare.w) && (left + boundsW > pChestSquare.x) && (top + boundsH > pChestSquare.y)
                  && boundsW < 7.5 && boundsH < 7.5 && boundsW > 0 && boundsH > 0)
            {
                while (hor <= boundsW)
                {
                    vert = 0;
                    while (vert < boundsH)
                    {
                        // Keys are rebuilt in the same ToString form as the grid because removal
                        // matches the text exactly.
                        pPlaces.Remove((left + hor).ToString() + "_" + (top + vert).ToString());
                        vert += EntityBase.cellH;
                    }
                    hor += EntityBase.cellW;
                }
            }
        }
        
        return pPlaces;
	}

	public void clickChest(chestObject pChest) {
		// The window is shown before init, and only when it is not already open, so a second click
		// does nothing.
		if (windowVisible() == false) {
			window.visible = true;
			window.init(pChest.data);
		}
	}

	public static bool windowVisible() {
		if (instance == null)
						return false;
		if (instance.window == null)
						return false;
		return instance.window.visible;

	}

	public static void hideWindow() {
		if (windowVisible())
			instance.window.visible = false;
	}

    public void reward()
    {
		// Only drop slots whose index is in opened are paid out.
		for (int i = 0; i < chest.data.dropItems.Length; i++) {
						ItemPrice itm = chest.data.dropItems[i];
						if ((itm != null) && (chest.data.opened.Contains (i.ToString ())))
								PlayerItems.AddItem (itm.typeName, itm.count, chest.gameObject, false, true);
				}

        // Both branches set the same wait; they differ only in which store is flagged for saving.
        if (Profile.MyFarm)
        {
            chest.data.nextGenTime = Clocks.time + 21600L;
            WrapperBase.changed = true;
        }
        else
        {
            chest.data.nextGenTime = Clocks.time + 21600L;
            Friends.changed = true;
        } 
        // kill plays the destroy animation and removes the object 1.5 seconds later, while the
        // reference here is dropped at once.
        chest.kill();
		chest = null;
	}

	public void windowChestClick(int pNr, int pPrice) {
        
        if (PlayerItems.itemCount("ruby")>=pPrice)
        {
            // rnd runs from 0 to 99, and rubyPercents is indexed by the number of slots bought so
            // far. A percent of 30 reveals the ruby slot for rnd 0 to 29, a 30% chance; beyond the
            // end of the array the chance is 0.
            int rnd = Random.Range(0, 100);
            int rndI = chest.data.chestsOpened.Length;
            if (rndI < rubyPercents.Length)
                rndI = rubyPercents[rndI];
            else
                rndI = 0;
            // Once every slot below rubyNumber is open, the ruby slot is the one left to reveal.
            if ((chest.data.opened.Contains(rubyNumber.ToString()) == false) && (rndI>rnd || chest.data.opened.Length >= rubyNumber))
                chest.data.opened += rubyNumber.ToString();
            else
            {
                // Picks the rnd2-th unopened slot, with rnd2 from 1 to 9, walking from 2 up to
                // rubyNumber - 1 and wrapping. With rubyNumber 5, no slot opened and rnd2 4, the
                // walk visits 2, 3, 4, 2 and picks 2.
                int rnd2 = Random.Range(1, 10);
                int rem = 1;
                // Loops forever only when every slot, the ruby one too, is already open.
                while (rnd2 > 0)
                {
                    rem++;
                    if (rem >= rubyNumber)
                        rem = 2;
                    if (chest.data.opened.Contains(rem.ToString()) == false)
                        rnd2--;
                }
                chest.data.opened += rem.ToString();            
            }
            PlayerItems.RemoveItem("ruby", pPrice, chest.gameObject, "Monetization - Open Slot Chest");
            // Slot ID is the count of revealed slots minus one.
            NerdFlurry.log("Monetization - Open Slot Chest", NerdFlurry.num("Slot ID", chest.data.opened.Length - 1) + NerdFlurry.num("Rubies", pPrice) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
            NerdFlurry.log("Monetization - Open Slot Chest " + (chest.data.opened.Length - 1).ToString(), NerdFlurry.num("Rubies", pPrice) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
            
			chest.data.chestsOpened += pNr.ToString();
			// Re-running init refreshes the prices and dims the button just bought.
			window.init(chest.data);
		} else {
			// Without enough rubies the bank opens instead, and the chest data stays unchanged.
			GUID.instance.ShowBank("ruby",true, "Monetization - Open Slot Chest");
		}
	}

}
