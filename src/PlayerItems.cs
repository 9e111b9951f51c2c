/*
 * Keeps the player's inventory as a name-to-counter dictionary on a singleton. AddItem and
 * RemoveItem change the dictionary, after which OnItemsUpdate recomputes TotalCount, drops a
 * visual item at the given object and raises ItemsUpdatedEvent. Experience goes to Player instead
 * of the dictionary. purchase grants a bank good's bonuses, logs analytics and saves the profile.
 * Serialize and Unserialize move the dictionary to and from a JSON array of type/count objects
 * held in serializedItems, and give a starter kit when nothing is saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerItems : MonoBehaviour
{
    public string serializedItems;
    /// <summary>
    /// Raised after each stock update and by callEvent; subscribers receive no details of the
    /// change.
    /// </summary>
    public static event PlayerItemsHandler ItemsUpdatedEvent;
    public static PlayerItems instance;
    public const string ExperienceName = "experience";
    public const string rubyName = "ruby";
    public const string coinName = "coin";
    public const string nailName = "metal";

    private Dictionary<string, counter> items = new Dictionary<string, counter>();
    public static int TotalCount = 0;

    void Awake()
    {
        instance = this;
    }

    public static void callEvent() {
        ItemsUpdatedEvent?.Invoke();
    }

    public static void OnItemsUpdate(string pName, int pCount, GameObject pObject)
    {
        TotalCount = totalCount();
        // A dropped item appears only for a non-null object and a nonzero change; removals pass a
        // negative count.
        if (pObject && pCount != 0)
            GUID.instance.DropContainer.DropItem(pName,  pObject ? pObject : Control.currentTarget, pCount);
        ItemsUpdatedEvent?.Invoke();
    }

    public static void adddelayed(string pName, int count, GameObject obj)
    {
        instance.StartCoroutine(instance.delayer(pName, count, obj));
    }
    /// <summary>
    /// Adds the item two seconds later with neither delay nor free set, so a delayed ruby is not
    /// logged as free.
    /// </summary>
    IEnumerator delayer(string pName, int count, GameObject obj) {
        yield return new WaitForSeconds(2);
        AddItem(pName, count, obj, false, false);
    }

    /// <summary>
    /// An unknown sku logs an error and returns before anything is granted. Analytics exceptions
    /// are caught so the grant below still happens.
    /// </summary>
    public static void purchase(string sku)
    {
        virtualGood good = BankAssets.getGood(sku);
        if (good == null)
        {
            Debug.LogError("not found good for " + sku);
            return;         
        }
        try
        {
            NerdFlurry.log("Monetization - Purchase Currency", NerdFlurry.str("Currency", NerdFlurry.inAppName(good.item))+NerdFlurry.str("Tier ID", good.price.ToString())+NerdFlurry.str("Reference", BankWindow.from)+NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime(), false);
            if (good.item == PlayerItems.rubyName)
            {
                NerdFlurry.log("Monetization - Purchase Rubies", NerdFlurry.str("Tier ID", good.price.ToString()) + NerdFlurry.str("Reference", BankWindow.from)+ NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime(), false);
                NerdFlurry.log("Monetization - Purchase Rubies - "+good.price.ToString(), NerdFlurry.str("Reference", BankWindow.from)+NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime(), false);
            }
            else if (good.item == PlayerItems.coinName)
            {
                NerdFlurry.log("Monetization - Purchase Coins", NerdFlurry.str("Tier ID", good.price.ToString()) + NerdFlurry.str("Reference", BankWindow.from) + NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime(), false);
                NerdFlurry.log("Monetization - Purchase Coins - " + good.price.ToString(), NerdFlurry.str("Reference", BankWindow.from)+NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime(), false);
            }
        }
        catch{
            Debug.LogError("log exception when buying");    
        }
        // Добавяем валюту
        if (good.bonuses != null && good.bonuses.Length > 0)
        {
            foreach (virtualBonus vb in good.bonuses)
            {
                // Bonuses use delay true, so they arrive through the coroutine two seconds later
                // and drop at the storage entity.
                if (vb.count > 0)
                    AddItem(vb.name, vb.count, EntityStorage.instance.gameObject, true, false);
            }
        }
        // Для статистики
        instance.StartCoroutine(Onliner.stat(good.item+":"+good.price.ToString()+"/"+good.tag));
        // Отображаем состояние
        GUID.instance.HideBank();
        GUID.instance.message(Language.GetValue("BUY"), Language.GetValue("BUY_"+good.item.ToUpper(), good.count.ToString()), string.Empty, string.Empty);
        // Все бай окна осуждаются в Profile, тут мы должны запомнить по какому пути пришли
        Profile.addBuy(sku);
        // Даже если эта сделка была специальным предложением, удаляем ее
        SpecialOffer.stopOffer();
        Profile.instance.saveNow(true, false, "buy");
    }

    /// <summary>
    /// With delay set, the add is handed to the coroutine and the method returns. Experience
    /// bypasses the dictionary and goes to Player.AddExperience. For other names, an existing
    /// counter is incremented or a new one is created. The count's sign is not checked.
    /// </summary>
    public static void AddItem(string pName, int count, GameObject obj = null, bool delay = false, bool free = false)
    {
        // Хак, если мы по ошибке зовем реф до его реального внедрения
        // или мы его убрали а код остался
        if (instance == null)
            return;
        if (delay)
        {
            adddelayed(pName, count, obj);
            return;
        }

        // Registered for every non-delayed add, including experience and names that are later
        // ignored as empty.
        Achives.RegisterEvent(pName, AchieveType.COLLECT, count);
        if (pName == ExperienceName)
        {
            if (obj != null) SoundControl.instance.PlaySound(SoundControl.instance.expSound);
            Player.AddExperience(count);
            OnItemsUpdate(pName, count, obj);
        }
        else
        {
            if (pName == PlayerItems.rubyName && free) {
                try {
                    NerdFlurry.log("Monetization - Free Rubies Earned", NerdFlurry.num("Rubies", count) + NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime(), false);
                }
                catch {
                    Debug.Log("Error log when add rubies");
                }
            }
            if (pName == PlayerItems.coinName && obj != null) SoundControl.instance.PlaySound(SoundControl.instance.coinSound);
            // The empty-name check comes after the sound and analytics steps, so those can still
            // fire for an empty name.
            if (pName == null || pName == string.Empty)
                return;
            if (instance.items.ContainsKey(pName))
                instance.items[pName].Add(count);
            else
                instance.items[pName] = new counter(count);
            OnItemsUpdate(pName, count, obj);
        }
    }

    /// <summary>
    /// Returns false without change when the name is empty or unknown, or when stock is short. An
    /// exact match deletes the key, so itemCount and Serialize then see no entry. For example, with
    /// 5 coins, removing 5 deletes the key, removing 3 leaves 2 and removing 6 fails.
    /// </summary>
    public static bool RemoveItem(string pName, int rate, GameObject obj = null, string pStatisticTag = "")
    {
        if (pName == null || pName == string.Empty)
            return false;

        if (instance.items.ContainsKey(pName))
        {
            int c = instance.items[pName].count;
            if (c < rate)
                return false;
            if (c == rate)
                instance.items.Remove(pName);
            else
                instance.items[pName].count = c - rate;

            OnItemsUpdate(pName, -rate, obj);
            if (pName == PlayerItems.coinName) SoundControl.instance.PlaySound(SoundControl.instance.coinSound);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Empty saved data gives the starter stock through AddItem, with each add firing its own
    /// update. Otherwise counters are rebuilt directly from the JSON, skipping entries without
    /// "type", and one update follows with an empty name and no drop.
    /// </summary>
    public static void Unserialize()
    {
        instance.items.Clear();
        if (string.IsNullOrEmpty(instance.serializedItems))
        {
            AddItem(coinName, 100, null, false, false);
            AddItem(rubyName, 5, null, false, false);
            AddItem("corn", 6, null, false, false);
            AddItem("wheat", 6, null, false, false);
            AddItem("cabbage", 4, null, false, false);
            AddItem("beet", 4, null, false, false);
            AddItem("feed_chicken", 6, null, false, false);
        }
        else
        {
            JSONObject items = new JSONObject(instance.serializedItems);
            foreach (JSONObject obj in items.list)
            {
                if (obj.HasField("type"))
                    instance.items[obj.GetField("type").str] = new counter((int)obj.GetField("count").n);
            }
            OnItemsUpdate(string.Empty, 0, null);
        }
    }

    public string[] itemsKeys()
    {
        string[] res = new string[items.Count];
        int i = 0;
        foreach (KeyValuePair<string, counter> pair in items){
            res[i++] = pair.Key;
        }
        return res;
    }

    /// <summary>
    /// Empty or missing names read as zero.
    /// </summary>
    public static int itemCount(string pName)
    {
        if (pName == null || pName == string.Empty)
            return 0;
        if(instance.items.ContainsKey(pName))
            return instance.items[pName].count;
        return 0;
    }

    /// <summary>
    /// Returns true only if every price is covered; an empty array passes.
    /// </summary>
    public static bool Enought(ItemPrice[] items)
    {
        foreach (ItemPrice item in items) {
            if (itemCount(item.typeName) < item.count)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Each RemoveItem result is ignored. Without a prior Enought check, short items are skipped
    /// while the others are still taken.
    /// </summary>
    public static void pay(ItemPrice[] items, GameObject go)
    {
        foreach (ItemPrice item in items)
        {
            RemoveItem(item.typeName, item.count, go, "pay");
        }
    }

    public static string Serialize()
    {
        JSONObject res = new JSONObject(JSONObject.Type.ARRAY);
        foreach (KeyValuePair<string, counter> pair in instance.items)
        {
            JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
            obj.AddField("type", pair.Key);
            obj.AddField("count", pair.Value.count);
            res.Add(obj);
        }
        instance.serializedItems = res.print();
        return instance.serializedItems;
    }

    /// <summary>
    /// Sums the counts of items outside the BUILDINGS and TOOL categories. Names with no item type
    /// are logged and not counted.
    /// </summary>
    private static int totalCount() {
        int i = 0;
        ItemType tp;
        foreach (KeyValuePair<string, counter> pair in instance.items) {
            tp = Items.GetItemType(pair.Key);
            if (tp != null && tp.category != ItemCategory.BUILDINGS && tp.category != ItemCategory.TOOL)
                i += pair.Value.count;
            else if (tp == null)
                Debug.Log(pair.Key+" have not category!");
        }
        return i;
    }
}
