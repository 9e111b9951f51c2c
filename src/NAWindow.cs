/*
 * Offers to buy, with rubies, whatever the player lacks for an action. Each init overload resets
 * state through clear, records one context (quest, entity state change, storage upgrade, shop
 * purchase, extra room or land), and fills myItems with the missing counts and a ruby cost.
 * prepare then lays out the items and binds the buy button. onBuyClick spends the rubies, logs
 * analytics, grants the missing items and completes the recorded action, picking a branch by which
 * context fields are set. When rubies run short, it closes and reports the shortfall instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class NAWindow : MonoBehaviour
{
   public NAItemsContainer NAItems;
   public RubyButton buyButton;
   public UILabel label;
   public UILabel comment;
   public UILabel butLabel;
   public GameObject rubyIcon;
   public GameObject rubyCount;
   /// <summary>
   /// Entity whose state or job changes after payment, or the dock whose slot count grows for a
   /// room purchase.
   /// </summary>
   private EntityBase myEntityState;
   /// <summary>
   /// Entity being placed or bought; its placement is confirmed or cancelled through
   /// ControlMoveTarget.
   /// </summary>
   private EntityBase myEntity;
   private QuestType myQuest;
   /// <summary>
   /// Whole rubies charged, set by prepare or initRoom.
   /// </summary>
   private int price;
   private string newState;
   private EntityTypes upType;
   private closedTerrain myTerrain;
   /// <summary>
   /// Fractional ruby cost accumulated during an init; prepare truncates it into price and resets
   /// it to 0.
   /// </summary>
   private float tmpPrice = 0;
   /// <summary>
   /// Rubies per unit of item price, so 8 units of price cost one ruby.
   /// </summary>
   public static float coinPrice = 0.125f;
   /// <summary>
   /// For quests, true completes the purchase through TownShop and false through the car.
   /// </summary>
   private bool qType = false;
   /// <summary>
   /// Missing item names mapped to shortfalls. Add throws if the same name appears twice in one
   /// source list.
   /// </summary>
   private Dictionary<string, int> myItems = new Dictionary<string, int>();
   /// <summary>
   /// Context tag passed on with the not-enough-rubies report; clear leaves it alone.
   /// </summary>
   private string from = string.Empty;
    
   /// <summary>
   /// Quest variant: prices the quest's required items that the player lacks.
   /// </summary>
   public void init(QuestType quest, bool type)
   {
      clear();
      qType = type;
      myQuest = quest;
      label.text = Language.GetValue("NAWINDOW"); 
      butLabel.text = Language.GetValue("NAWBUTTON");
      comment.text = Language.GetValue("RUBY_TRADE");

      from = "Quest";

      foreach(QuestItem qi in quest.requiredItems)
      {
         // Only shortfalls are priced. Needing 5 with 3 owned gives c = 2; at an item price of 4
         // that costs 4*2*0.125 = 1 ruby. A price of 0 or less counts as 1.
         int c = qi.count-PlayerItems.itemCount(qi.itemName);
         if(c > 0)
         {
            myItems.Add(qi.itemName,c);
            float p = QuestTable.ItemPrice(qi.itemName,false);
            p = (p > 0 ? p : 1) * c * coinPrice;
            tmpPrice += (p > 0) ? p : 1;
         }
      }
      prepare();
   }

   /// <summary>
   /// Prices what the entity needs to switch to pState; the comment text depends on the entity
   /// type.
   /// </summary>
   public void init(ItemPrice[] pItems, EntityBase pEntity, string pState)
   {
      from = "Monetization - Insufficient Resource Purchase";
      clear();
      myEntityState = pEntity;
      newState = pState;
      label.text = Language.GetValue("NAWINDOW");
      butLabel.text = Language.GetValue("NAWBUTTON");

      // The Chest test must come before the general TREE branch, which would otherwise catch it.
      if(pEntity.WhoAmI == EntityTypes.GARDENBED)
      {
          comment.text = Language.GetValue("RUBY_SEEDS");
      }else if(pEntity.WhoAmI == EntityTypes.ANIMAL)
      {
          comment.text = Language.GetValue("RUBY_FEED");
      }else if(pEntity.WhoAmI == EntityTypes.TREE && pEntity.name == "Chest")
      {
          comment.text = Language.GetValue("RUBY_KEY");
      }else if(pEntity.WhoAmI == EntityTypes.TREE || pEntity.WhoAmI == EntityTypes.DEADPLANT)
      {
          comment.text = Language.GetValue("RUBY_TOOLS");
      }else if(pEntity.WhoAmI == EntityTypes.BUILDING)
      {
          comment.text = Language.GetValue("RUBY_BUILD");
      }else
      {
          comment.text = Language.GetValue("RUBY_CRAFT");
      }

      foreach(ItemPrice ip in pItems)
      {
         int c = ip.count-PlayerItems.itemCount(ip.typeName);
         if(c > 0)
         {
            myItems.Add(ip.typeName,c);
            float p = QuestTable.ItemPrice(ip.typeName,false);
            p = (p > 0 ? p : 1) * c * coinPrice;
            tmpPrice += (p > 0) ? p : 1;
         }
      }
      prepare();
   }
   /// <summary>
   /// Only STORAGE lists materials. Any other type leaves myItems empty, and prepare then charges
   /// the minimum of 1.
   /// </summary>
   public void init(EntityTypes pEntityType)
   {
       clear();
       upType = pEntityType;
       label.text = Language.GetValue("NAWINDOW");
       butLabel.text = Language.GetValue("NAWBUTTON");
       comment.text = Language.GetValue("RUBY_BUILD");
       from = "Gameplay - Storage upgrade";
       
       if(pEntityType == EntityTypes.STORAGE)
       {
           foreach(ItemPrice ip in EntityStorage.instance.needMaterials)
           {
              int c = ip.count-PlayerItems.itemCount(ip.typeName);
              if(c > 0)
              {
                 myItems.Add(ip.typeName,c);
                 float p  = QuestTable.ItemPrice(ip.typeName,false);
                  p = (p > 0 ? p : 1) * c * coinPrice;
                  tmpPrice += (p > 0) ? p : 1;
              }
           }
       }
       prepare();
   }

   /// <summary>
   /// Buying a shop entity without enough coins: the coin shortfall itself is what gets sold.
   /// </summary>
   public void init(EntityBase ent)
   {
      from = "Gameplay - Buy";
      clear();
      myEntity = ent;
      label.text = Language.GetValue("NAWINDOW");
      butLabel.text = Language.GetValue("NAWBUTTON");
      comment.text = Language.GetValue("RUBY_BUY");

      // Adds 1 ruby to the coin cost. For 20 missing coins that is 20*0.125+1 = 3.5, which prepare
      // truncates to 3.
      int c = ent.shopItem.priceVal - PlayerItems.itemCount("coin");
      myItems.Add("coin",c);
      tmpPrice = c * coinPrice + 1;
      prepare();
   }

   /// <summary>
   /// Extra-room purchase. It skips prepare: it shows one room entry and sets price itself.
   /// </summary>
   public void initRoom(EntityBase ent, EntityBase dockState)
   {
      from = "Monetization - Additional Room Purchase";
      clear();
      myEntity = ent;
      myEntityState = dockState;
      label.text = Language.GetValue("NAROOM");
      butLabel.text = Language.GetValue("ROOMBUTTON");
      
      if(ent.name == "sheep")
         comment.text = Language.GetValue("RUBY_ROOM_2",Language.GetValue("SHEEPFOLD").ToLower());
      else
         comment.text = Language.GetValue("RUBY_ROOM_1",Language.GetValue(dockState.name).ToLower());

      int c = ent.shopItem.priceVal - PlayerItems.itemCount("coin");
      myItems.Add("coin",c);
      NAItems.numItems = 1;
      List<NAItem> items = NAItems.getItems();
      items[0].init(ent.name ,Language.GetValue("ROOM_COUNT",(dockState.stackSlotAvail+1).ToString(),dockState.StackSlotMax.ToString()));
      // Cost rises by 10 per slot beyond the base. With stackSlotBase 2 and stackSlotAvail 3 the
      // next slot costs (3+1-2)*10 = 20 rubies.
      price = (dockState.stackSlotAvail+1-dockState.stackSlotBase)*10;
      buyButton.init(string.Empty,price,price);
      // Removing before adding keeps a single onBuyClick subscription however often the window is
      // reused.
      buyButton.ClickEvent -= onBuyClick;
      buyButton.ClickEvent += onBuyClick;
   }

   /// <summary>
   /// Land variant: prices the missing items from the terrain's price list.
   /// </summary>
   public void init(closedTerrain pTerr)
   {
      from = "Gameplay - Zone Unlocked";
      clear();
      myTerrain = pTerr;
      label.text = Language.GetValue("NAWINDOW");
      butLabel.text = Language.GetValue("NAWBUTTON");
      comment.text = Language.GetValue("RUBY_LAND");

      foreach(ItemPrice ip in myTerrain.price)
      {
         int c = ip.count-PlayerItems.itemCount(ip.typeName);
         if(c > 0)
         {
            myItems.Add(ip.typeName,c);
            float p = QuestTable.ItemPrice(ip.typeName,false);
            p = (p > 0 ? p : 1) * c * coinPrice;
            tmpPrice += (p > 0) ? p : 1;
         }
      }
      prepare();
   }
   
   /// <summary>
   /// Resets the context fields so onBuyClick's branches see only the current purchase. qType, from
   /// and the labels are left for each init to set.
   /// </summary>
   private void clear()
   {
      tmpPrice = 0;
      myEntityState = null;
      myItems.Clear();
      price = 0;
      myQuest = null;
      newState = string.Empty;
      myEntity = null;
      myTerrain = null;
      upType = EntityTypes.NONE;
   }

   private void prepare()
   {
       // Truncates toward zero with a minimum of 1, so 2.9 becomes 2 and 0.4 becomes 1.
       price = (int)tmpPrice;
       price = (price > 0) ? price : 1;
       tmpPrice = 0;

      // Items are filled in the dictionary's enumeration order. The guard skips any entry beyond
      // the number of items the container returned.
      NAItems.numItems = myItems.Count;
      List<NAItem> items = NAItems.getItems();
      int c = 0;
      foreach(KeyValuePair<string, int> kvp in myItems)
      {
         if(items.Count > c)
         {
            items[c].init(kvp.Key,kvp.Value);
         }
         c +=1;
      }
      buyButton.init(string.Empty,price, price);
      // Same single-subscription pattern as initRoom.
      buyButton.ClickEvent -= onBuyClick;
      buyButton.ClickEvent += onBuyClick;
   }

   private void onBuyClick()
   {
      int rubies = PlayerItems.itemCount("ruby");
      // The purchase goes ahead only if the player holds at least price rubies.
      if(rubies >= price)
      {
         // Picks the object credited as source for the analytics and RemoveItem calls. The first
         // set context field wins, and source stays null for a land purchase.
         GameObject source = null;
         if(myEntityState != null)
         {
             source = myEntityState.gameObject;
         }else if(myEntity != null)
         {
             source = myEntity.gameObject;
         }else if(myQuest != null && qType == true)
         {
             source = TownShop.instance.getShop();
         }else if(myQuest != null && qType == false)
         {
             source = GUID.instance.Car.gameObject;
         }else if(upType == EntityTypes.STORAGE)
         {
             source = EntityStorage.instance.gameObject;
         }

         foreach(KeyValuePair<string, int> kvp in myItems)
         {
            // Recomputes each entry's ruby share for logging only; the amount actually charged is
            // price.
            float p = QuestTable.ItemPrice(kvp.Key,false);
            p = (p > 0 ? p : 1) * kvp.Value * coinPrice;

            // Logging failures are caught so the purchase continues past them.
            try
            {
                NerdFlurry.log(
                    "Monetization - Insufficient Resource Purchase",
                    NerdFlurry.str("Building ID", source.name)+
                    NerdFlurry.num("Rubies", (int)((p < 1) ? 1 : p))+
                    NerdFlurry.str("Resource ID", kvp.Key) +
                    NerdFlurry.num("Count", kvp.Value)+
                    NerdFlurry.userLevel()+
                    NerdFlurry.userCoins()+
                    NerdFlurry.userRubies()+
                    NerdFlurry.totalTime()+
                    NerdFlurry.levTime()
                    );
                
                NerdFlurry.log(
                    "Monetization - Insufficient Resource Purchase - "+kvp.Key,
                    NerdFlurry.str("Building ID", source.name)+
                    NerdFlurry.num("Rubies", (int)((p < 1) ? 1 : p))+
                    NerdFlurry.num("Count", kvp.Value)+
                    NerdFlurry.userLevel()+
                    NerdFlurry.userCoins()+
                    NerdFlurry.userRubies()+
                    NerdFlurry.totalTime()+
                    NerdFlurry.levTime()
                );
            }
            catch
            {
                 Debug.LogError("Error log NAW");
            }

         }

         // Rubies are removed once, for the whole price, after every entry is logged.
         PlayerItems.RemoveItem("ruby",price,source,"notEnought");
         
         // Missing items are granted unless both myEntity and myEntityState are set. Only initRoom
         // sets both, so the room's coin entry is never granted.
         if(myEntity == null || myEntityState == null)
            foreach(KeyValuePair<string, int> kvp in myItems)
            {
                PlayerItems.AddItem(kvp.Key,kvp.Value);
            }
         
         Control.instance.closeAllInterfaces();           
         // The car is only dispatched if it is waiting, and the order then leaves the board;
         // otherwise the items are still granted but nothing is sent.
         if(myQuest != null && qType == false)
         {
            if(GUID.instance.Car.carState == carStateEnum.IDLE)
            {
               GUID.instance.doSendCar(myQuest);
               Quests.delQuest(myQuest);
               Quests.fillQuests();
            }
            myQuest = null;
            GUID.instance.closeNAW();
         }else if(myQuest != null && qType == true)         
         {
            TownShop.instance.doIt(myQuest);
            myQuest = null;
            GUID.instance.closeNAW();
         }else if(myEntityState != null && newState != string.Empty)
         {
            if(newState == "QUEST")
            {
               // A QUEST state runs the quest on the entity's EntityMOB, or on its EntityTourist
               // when there is no EntityMOB.
               LastSeed.confirmed = true;
               if(null != myEntityState.gameObject.GetComponent<EntityMOB>())
               {
                  myEntityState.gameObject.GetComponent<EntityMOB>().execQuest(false);
               }else
               {
                  myEntityState.gameObject.GetComponent<EntityTourist>().execQuest(false);
               }
            }else if(myEntityState.WhoAmI == EntityTypes.TREE || myEntityState.WhoAmI == EntityTypes.DEADPLANT)
            {
               // Trees and dead plants are harvested only when ready for a field drop.
               if(myEntityState.IsReadyForDrop(DropType.FIELD))
               {
                  myEntityState.harvest();
               }
            }else if(myEntityState.WhoAmI == EntityTypes.MINE)
            {
               // Mines delegate to the repair window.
               RepairWindow.instance.repair();
            }else if(myEntityState.WhoAmI == EntityTypes.BUILDING)
            {
                Sections.changed = true;
                Traning.changeState(EnableAction.NA_BUY);
               // A building pays the target state's required items, just granted above, before it
               // switches state.
               PlayerItems.pay(myEntityState.GetStateByName(newState).requiredItems, myEntityState.gameObject);
               myEntityState.ChangeState(newState);
            }else
            {
                // In this branch LastSeed.confirmed is false only for garden beds.
                if(myEntityState.WhoAmI == EntityTypes.GARDENBED)
                    LastSeed.confirmed = false;
                else
                    LastSeed.confirmed = true;
                
                myEntityState.setJob(newState);
            }
            myEntityState = null;
            GUID.instance.closeNAW();
         }else if(myEntity != null && myEntityState != null)
         {
            try
            {
                NerdFlurry.log(
                    "Monetization - Additional Room Purchase",
                    NerdFlurry.str("Building ID", myEntityState.name)+
                    NerdFlurry.num("Slot ID", myEntityState.stackSlotAvail+1)+
                    NerdFlurry.num("Rubies", buyButton.count)+
                    NerdFlurry.userLevel()+
                    NerdFlurry.userCoins()+
                    NerdFlurry.userRubies()+
                    NerdFlurry.totalTime()+
                    NerdFlurry.levTime()
                );
                
                NerdFlurry.log(
                    "Monetization - Additional Room Purchase - "+myEntityState.name,
                    NerdFlurry.num("Slot ID", myEntityState.stackSlotAvail+1)+
                    NerdFlurry.num("Rubies", buyButton.count)+
                    NerdFlurry.userLevel()+
                    NerdFlurry.userCoins()+
                    NerdFlurry.userRubies()+
                    NerdFlurry.totalTime()+
                    NerdFlurry.levTime()
                );
            }
            catch
            {
                 Debug.LogError("Error log why buy add slot for animals");
            }

            // Opens one more slot, then confirms the pending placement.
            myEntityState.stackSlotAvail += 1;
            ControlMoveTarget.OnConfirmButton();
            myEntity = null;
            myEntityState = null;
            GUID.instance.closeNAW();
         }else if(myEntity != null)
         {
            ControlMoveTarget.OnConfirmButton();
            myEntity = null;
            GUID.instance.closeNAW();
         }else if(upType == EntityTypes.STORAGE)
         {
             // Storage purchase: the upgrade runs and upType is reset.
             EntityStorage.instance.upGrade();
             upType = EntityTypes.NONE;
             GUID.instance.closeNAW();
         }else if(myTerrain != null)
         {
            // Land purchase: the terrain is bought and the reference dropped.
            myTerrain.buy();
            myTerrain = null;
            GUID.instance.closeNAW();
         }
      }else
      {
         // A pending placement is cancelled when the player cannot pay.
         if(myEntity)
         {
            ControlMoveTarget.OnCancelButton();
            myEntity = null;
         }
         GUID.instance.closeNAW();
         // Reports the exact shortfall, e.g. price 5 with 3 rubies reports 2, tagged with the
         // context set by init.
         GUID.instance.StartCoroutine(GUID.instance.notEnoughtDelay("ruby",price-rubies,from));
      }
   }

   public bool visible
   {
      get
      {
         // The getter always reports true; only the setter acts.
         return true;
      }
      set
      {
         ShowHideTweener showhide = GetComponent<ShowHideTweener>();
         // Hiding also cancels any pending placement, as the short-of-rubies path does.
         if(value == false)
         {
             if(myEntity)
             {
                ControlMoveTarget.OnCancelButton();
                myEntity = null;
             }
             if (showhide)
             {
                showhide.Hide();
             } 
             else
             {
                OnHide();
             }
         }
         else
         {
             // Activates the object; without a ShowHideTweener nothing else runs on show.
             NGUITools.SetActive(gameObject, true);
             if (showhide)
             {
                showhide.Show();
             }
         }
      }
   }

   private void Start()
   {
   }

   private void OnHide()
   {
       NGUITools.SetActive(gameObject, false);
       // Re-enables control after hiding. It runs directly, or from a tweener through
       // SendMessage("OnHide").
       Control.Enable();
   }
}
