/*
 * Runs time-limited special offers. offerType holds one offer's settings, read from JSON with
 * defaults for missing keys. SpecialOffer keeps the offer list, merges offers fetched from the
 * network, and on level-up, on experience change or on load picks the offer that fits the player's
 * total spend and level. Starting an offer stores a deadline in validThru and in PlayerPrefs and
 * shows a countdown button on the player's own farm. Update ends the offer once Clocks.time passes
 * that deadline.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class offerType{
	public string name;
	public SpecWindow window;
	public int LevelStart;
	public float minPayed;
	public string offerText;
	public bool net = false;
	public int offerTime = 3600;
	public offerType(){}
	public offerType(Prime31.JsonObject data){
		upDate(data);
	}
	/// <summary>
	/// Missing keys fall back to level 5, no minimum spend, the default text, 3600 time and window
	/// 1; every offer read here is marked net.
	/// </summary>
	public void upDate(Prime31.JsonObject data){
		name = data["name"].ToString();
		if (data.ContainsKey("level"))
			LevelStart = int.Parse(data["level"].ToString());
		else
			LevelStart = 5;
		if (data.ContainsKey("payed"))
			minPayed = float.Parse(data["payed"].ToString());
		else
			minPayed = 0;
		if (data.ContainsKey("text"))
			offerText = data["text"].ToString();
		else
			offerText = "Super\rOff";
		if (data.ContainsKey("time"))
			offerTime = int.Parse(data["time"].ToString());
		else
			offerTime = 3600;
		// The window is found by substring through getWindow, falling back to the first offer's
		// window.
		window = SpecialOffer.getWindow(data.ContainsKey("window")?data["window"].ToString():"1");
		net = true;
	}
}
public class SpecialOffer : MonoBehaviour {
	public Specialbutton offerButton;
	
	public static SpecialOffer instance;
	
	[System.NonSerialized]
	public offerType offer;
	public offerType[] offers;
	private int exExp;
	[System.NonSerialized]
	public long validThru = -1;
	
	/// <summary>
	/// addExp is the experience margin above the level's minimum that can start an offer, and
	/// LevelStep spaces local offers across levels.
	/// </summary>
	private int addExp = 10;
	private int LevelStep = 3;

	private float dt;
	private double lastNetLoad;
	
	private void Awake(){
		instance = this;
		Player.ExperienceChangeEvent += new PlayerHandler(expChanged);
		Player.LevelUpEvent+= new PlayerHandler(levelUp);
		offerButton.gameObject.SetActive(false);
	}
	private void OnDestroy(){
		Player.ExperienceChangeEvent -= new PlayerHandler(expChanged);
		Player.LevelUpEvent -= new PlayerHandler(levelUp);
	}
	private void Start(){
		loadNetOffers();
		
	}
	private void loadNetOffers(){
		// Fetches at most once per 100 Clocks.time units, except when the clock reads 0.
		if (Clocks.time == 0 || (Clocks.time - lastNetLoad)>100) {
			lastNetLoad = Clocks.time;
			StartCoroutine(Onliner.getSpecOffers());
		}
	}
	public static void netOfferLoaded(string pText) {
		instance.lastNetLoad = Clocks.time;
		offerType t;
		object o = Prime31.Json.decode(pText);
		if (o != null) {
			List<object> res = (List<object>) o;
			if (res != null && res.Count > 0) {
				// An item whose name is already known updates that offer in place; a new name is
				// appended as a new offer.
				foreach(Prime31.JsonObject itm in res) {
					if (itm.ContainsKey("name")) {
						string name = itm["name"].ToString();
						t = getOffer(name);
						if (t==null)
							t = addOffer(itm);
						else
							t.upDate(itm);
						if (itm.ContainsKey("bundles")) {
							BankAssets.checkNetBundle(t.name, itm["bundles"]);
						}
					}
				}
				
			}
			instance.levelUp();
		}
		
		System.GC.Collect();
	}
	public static offerType getOffer(string pName) {
		if (instance != null) {
			foreach(offerType ot in instance.offers) {
				if (ot.name == pName)
					return ot;
			}
		}
		return null;
	}
	public static SpecWindow getWindow(string pNr) {
		if (instance != null) {
			foreach(offerType ot in instance.offers) {
				// Matches by substring in list order, so the first window whose name contains pNr
				// wins; with no match, offers[0]'s window is used.
				if (ot.window != null && ot.window.name.Contains(pNr))
					return ot.window;
			}
			return instance.offers[0].window;
		}
		return null;
	}
	public static offerType addOffer(Prime31.JsonObject pData) {
		if (instance == null)
			return null;
		
		offerType ot = new offerType(pData);
		offerType[] offers = new offerType[instance.offers.Length + 1];
		for(int i = 0;i<instance.offers.Length;i++)
			offers[i] = instance.offers[i];
		offers[offers.Length - 1] = ot;
		instance.offers = offers;
		return ot;
	}
	
	public void levelUp(){
		checkGroup();
		expChanged();
		if (Profile.MyFarm) {
			// On the own farm, a running offer's button comes back. Elsewhere the button is hidden
			// and a network refresh is attempted.
			if (validThru > 0  && !offerButton.gameObject.activeSelf)
				offerButton.gameObject.SetActive(true);
		} else {
			if (offerButton.gameObject.activeSelf) {
				offerButton.gameObject.SetActive(false);
				loadNetOffers();
			}
		}
		// A running offer's button is refreshed without writing a new deadline.
		if (validThru>0)
			startOffer(validThru);
	}
	
	private void expChanged(){
		if (validThru<1 && offer != null && Player.instance.level>=offer.LevelStart) {
			// Local offers start only every LevelStep levels from LevelStart, so LevelStart 5
			// gives levels 5, 8 and 11; net offers can start at any level. Experience must cross
			// minExp + addExp: with minExp 100, a previous 105 and a current 112 start the offer.
			if (offer.net || ((Player.instance.level - offer.LevelStart) % LevelStep == 0))
				if (exExp > 0 && (Player.instance.experience-PlayerExperience.minExp) >= addExp && (exExp - PlayerExperience.minExp) <= addExp)
					startOffer();
		}
		exExp =  Player.instance.experience;
	}
	
	private void Update(){
		if (validThru > 0) {
			if (validThru < Clocks.time)
				stopOffer();
			else {
				dt += Time.deltaTime;
				// Subtracting 1 keeps the leftover fraction, so the label updates about once per
				// second.
				if (dt > 1 ) {
					dt --;
					long timeLeft = instance.validThru - Clocks.time;
					if (timeLeft<0) timeLeft = 0;
					offerButton.timeLabel.text = Clocks.secToStr(timeLeft);
				}
			}
		}
	}
	
	public static void stopOffer(){
		instance.validThru = 0;
		instance.offerButton.gameObject.SetActive(false);
		PlayerPrefs.DeleteKey("offerTimeValidThru");
	}
	private void startOffer(long thru = 0){
		if (thru>0) {
			validThru = thru;
		} else {
			// A new offer runs offerTime from now, and its deadline is saved so loaded can restore
			// it.
			validThru = Clocks.time + offer.offerTime;
			PlayerPrefs.SetString("offerTimeValidThru", validThru.ToString());
		}
		offerButton.gameObject.SetActive(Profile.MyFarm);
		// Network text may carry a literal backslash-r, which is turned into a line break here.
		offerButton.textLabel.text = currentOffer.offerText.Replace("\\r","\r");
		if (currentOffer.offerText.Length<3)
			offerButton.textLabel.gameObject.transform.localScale = new Vector3(120,120,1);
		else
			offerButton.textLabel.gameObject.transform.localScale = new Vector3(45,45,1);
			
		// The backing's width follows the time label: the label's width plus 170.
		offerButton.timeBack.transform.localScale = new Vector3(offerButton.timeLabel.transform.localScale.x * offerButton.timeLabel.relativeSize.x + 170,
		                                                        offerButton.timeBack.transform.localScale.y,
		                                                        offerButton.timeBack.transform.localScale.z);
	}
	
	private void checkGroup(){
		// Bought tags are space-separated, and each bought pack's price is summed; a price that
		// won't parse adds 0.
		string bought = Profile.Buyed();
		string[] boughtTags = bought==string.Empty?null:bought.Split(' ');
		float priceBuyed = 0;
		if (boughtTags!=null) {
			foreach(string t in boughtTags) {
				virtualGood pack = BankAssets.getGood(t);
				if(pack != null) {
					float fPrice;
					float.TryParse(pack.price, out fPrice);
					priceBuyed += fPrice;
				}
			}
		}
		offer = null;
		// Takes the first net offer not yet bought whose spend minimum is met. If the player's
		// level is below that offer's start, the search stops and no net offer is picked.
		foreach(offerType ot in offers)
			if (ot.net == true && priceBuyed>= ot.minPayed && !((" "+bought+" ").Contains(" "+ot.name+" "))) {
				if (Player.instance.level<ot.LevelStart)
					break;
				offer = ot;
				break;
			}
		if (offer == null) {
			// Among local offers the last qualifying one is kept, but the loop stops at the first
			// qualifying offer above the player's level, so list order matters.
			foreach(offerType ot in offers)
				if (ot.net == false && priceBuyed>= ot.minPayed) {
					if (Player.instance.level<ot.LevelStart)
						break;
					offer = ot;
				}
			if (offer != null) {
				bool find = false;
				// A local offer is kept only if its page still has a pack the player hasn't
				// bought.
				foreach(virtualGood vg in BankAssets.virtualGoods) {
					if (vg.page == offer.name && !((" "+bought+" ").Contains(" "+vg.tag+" "))) {
						find = true;
						break;
					}
				}
				if (find == false)
					offer = null;
			}
		}
		
	}
		
	public static void loaded(){
		instance.levelUp();
		// A deadline saved in an earlier session is restored; startOffer given a positive value
		// doesn't save it again.
		if(PlayerPrefs.HasKey("offerTimeValidThru")){
			long thru;
			string t = PlayerPrefs.GetString("offerTimeValidThru");
			if(t!=string.Empty){
				long.TryParse(t, out thru);
				if(thru > 0){
					instance.startOffer(thru);
				}
			}
		}
	}
	
	public static offerType currentOffer{
		get{
			if (instance.offer!=null)
				return instance.offer;
			// Falls back to the first listed offer when none is selected.
			return instance.offers[0];
		}
	}
	public void purchase( string pName) {
		if (Game.platform == PlatformTypes.AMAZON) {
			AmazonIAPEventListener.instance.purchase( pName );
		} else {
			AMListener.instance.purchase(pName);
		}
	}
	#region show hide
	public static bool offerVisible(){
		if (instance==null)
			return false;
		if (instance.offer==null)
			return false;
		if (instance.offer.window == null)
			return false;
		return instance.offer.window.visible;
	}
	public static void showOffer(){
		if (Profile.MyFarm && !Traning.Active) {
			// The offer opens only on the own farm and outside training, and the window is made
			// visible before Init receives the offer name.
			currentOffer.window.visible = true;
			currentOffer.window.Init(currentOffer.name);
		}
	}
	public static void hideOffer(){
		currentOffer.window.visible = false;
	}
	#endregion
}
