public class EntityMailBox : EntityBase {

	public EntityMailBox() {
	}

	public override void AfterWake() {
		// Marks this entity as a mailbox when it wakes, before Start runs lounch.
		WhoAmI = EntityTypes.MAILBOX;
	}

	public override void Show() {
		// Only toggles when the visible state would actually change, and does nothing when no
		// textured object is set.
		if(texturedObject != null && !texturedObject.activeSelf) {
			texturedObject.SetActive(true);
		}
	}

	public override void Hide() {
		if(texturedObject != null && texturedObject.activeSelf) {
			texturedObject.SetActive(false);
		}
	}

	void Start () {

		lounch();

	}
	
	public override JSONObject Serialize () {
		return null;
	}

	public override void LoadParameters (JSONObject data) {
	}

	public override void lounch (bool forcibly = false) {
		// Publishes this entity to Gifts as the mailbox, then asks Gifts to check the box state.
		Gifts.mailBoxObject = GetComponent<EntityBase>();

		Gifts.instance.checkBoxState();

		// The default state is applied only when no state is set yet, so calling lounch again
		// keeps the current state.
		if (currentState == null) {
			ChangeState(defaultState);
		}

	}

	public override PlaintState ActionState () {
		return PlaintState.NONE;
	}
	
	public override bool setJob (string pName) {
		return false;
	}
	
	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)  {
		return false;
	}

	public override void harvest () {

	}

	public override void boost () {
	
	}

	public override int boostPrice () {
		return 0;
	}

	public override void ChangeState (string stateName) {
		currentState = GetStateByName (stateName);
		if(currentState != null)
		{
			// Uses only the first view of the first situation; empty situations or views lists
			// would throw here.
			PercentView view = currentState.situations[0].views[0];
			if(view != null)
			{
				playAnimation(view);
			}
		}
	}

	public override void NextState () {

	}

	public override bool revert {
		get;
		set;
	}

	public override void stop () {

	}

	public override void AttachToParent () {

	}

	public override void ChangeViewState (AnimationSituation pSituation) {

	}

	public override void placed () {
		afterPlaced();
	}

	public override void OnClick () {

	}
}
