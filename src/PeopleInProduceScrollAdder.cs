/*
 * Lays out one slot per usable place of a house in a horizontally scrolling field. Occupied slots
 * show the house's villagers sorted by quality, free places show empty slots, and one extra slot
 * offers the next living-area unlock when a requirement for it exists. initializingAdder must run
 * first to fetch the managers and wire the buttons. setLaborInHouse then binds a house and edit
 * page, builds the slots and resets to the compact view, and updateScrollFieldElements rebuilds
 * them whenever the tribe's head count changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PeopleInProduceScrollAdder : UIScrollFieldAdder
{
	/// <summary>
	/// Slots only ever grow: index i is the i-th slot from the left, and slots past the current
	/// target are hidden rather than removed.
	/// </summary>
	List<LaborInfoDisplay> laborItems = new List<LaborInfoDisplay>();
	/// <summary>
	/// Villagers of the house resolved from their ids and sorted by sortByQuality, so entry i feeds
	/// slot i.
	/// </summary>
	List<People> laborList = new List<People>();

	DatabaseManager dbManager;
	TribalManager tribalManager;
	ProduceEditPage produceEditPage;

	public UIIcon backgroundMask;
	public UIEventListener backgroundForCut;
	public UIButton expandBtn;
	public UIButton foldBtn;
	public Transform laborDisplay;

	List<int> peopleInHouse;

	/// <summary>
	/// Position (x, y) and size of the scroll field in the compact and detailed views;
	/// sizeAnimation blends between the two.
	/// </summary>
	public Rect simpleScrollSize;
	public Rect completeScrollSize;

	House house;


	PeopleInfoDisplay.Type displayType;
	/// <summary>
	/// Tribe head count at the last rebuild, compared by updateScrollFieldElements.
	/// </summary>
	int prvVillagerCount;


	public override void initializingAdder ()
	{
		dbManager = DatabaseManager.getRuntime ();

		tribalManager = GameObject.Find("Managers").GetComponent<TribalManager>();

		// simple display default
		displayType = PeopleInfoDisplay.Type.Simple;
		base.initializingAdder ();

		// mask block the event & cut the rangemask for content
		backgroundForCut.OnTapDelegateList += UIEventListener.blockTapEvent;
		backgroundForCut.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;

		UIEventListener curBtn;

		curBtn = expandBtn.GetComponent<UIEventListener>();
		// Tap and press end on either button both run switchBtnPressed, which toggles the view
		// whichever button was hit.
		curBtn.OnTapDelegateList += switchBtnPressed;
		curBtn.OnPressEndDelegateList += switchBtnPressed;
		curBtn = foldBtn.GetComponent<UIEventListener>();
		curBtn.OnTapDelegateList += switchBtnPressed;
		curBtn.OnPressEndDelegateList += switchBtnPressed;

		// hide the btn here
		expandBtn.hide();
		foldBtn.hide();
	}

	/// <summary>
	/// Needs initializingAdder to have run, since updateInfo reads dbManager. The content is moved
	/// back to its origin so the list opens at the leftmost slot, and the head count is stored last
	/// so the next updateScrollFieldElements does not rebuild again.
	/// </summary>
	public void setLaborInHouse(ProduceEditPage produceEditPage, House house)
	{
		this.house = house;
		this.produceEditPage = produceEditPage;
		peopleInHouse = house.peopleInHouse;

		content.transform.localPosition = Vector3.zero;

		updateInfo ();
		resetScollAdder ();

		prvVillagerCount = dbManager.tribeInfo.people.Count;
	}

	public override void updateScrollFieldElements ()
	{
		// Rebuilds only when the tribe-wide head count differs; a change inside this house that
		// leaves that count the same is not picked up here.
		if (dbManager.tribeInfo.people.Count != prvVillagerCount) {
			updateInfo ();
			prvVillagerCount = dbManager.tribeInfo.people.Count;
		}
	}

	public override void updateInfo ()
	{
		// The slot target is the living-area size, plus one if a requirement for size + 1 exists.
		// Example: size 3 with a requirement for 4 gives target 4; with 2 villagers, slots 0 and 1
		// show villagers, slot 2 is empty, slot 3 is the unlock slot, and older slots from index 4
		// on are hidden.
		int livingAreaSize = house.dynamicData.livingAreaSize;
		LivingAreaRequirement need = null;

		if (dbManager.livingAreaRequirements[(HouseType)house.type].ContainsKey (livingAreaSize + 1)) {
			// req being unlocked
			need = dbManager.livingAreaRequirements [(HouseType)house.type] [livingAreaSize + 1];
		}

		int targetLivingAreaSize = livingAreaSize + ((need == null) ? 0 : 1);

		// create new item
		for (int i = laborItems.Count; i < targetLivingAreaSize; i++) {
			createNewElement (i);
		}


		// register data on items
		getLaborList ();
		// The order of the tests matters: villagers take the first slots, the unlock slot sits at
		// the last target index, and the remaining places below livingAreaSize become empty slots.
		for (int i = 0; i < laborItems.Count; i++) {
			if (i < laborList.Count) {
				// there is someone in the house
				laborItems [i].setDataType (PeopleInfoDisplay.DataType.People);
				laborItems [i].setPeople (laborList [i], getWorkingArea (laborList [i].id));
				laborItems [i].show ();
				showAnItem (laborItems [i].transform);

			} else if (need != null && i == targetLivingAreaSize - 1) {
				// being unlocked
				int curCost = need.requiredSoulgem;

				// cost unlock
				if (dbManager.tribeInfo.tribalLevel >= need.requiredTribalLv) {
					laborItems [i].setDataType (PeopleInfoDisplay.DataType.CostUnlock);

				// next unlock or direct unlock for early access
				} else {
					// no early access
					if (need.earlyAccessRequiredSoulgem == -1){
						laborItems [i].setDataType (PeopleInfoDisplay.DataType.NextUnlock);
					} else {
						laborItems [i].setDataType (PeopleInfoDisplay.DataType.DirectUnlock);
						curCost = need.earlyAccessRequiredSoulgem;
					}
				}

				// note: people set to null
				laborItems[i].setPeople (null, -1);
				laborItems[i].setUnlockInfo (need.requiredTribalLv, dbManager.tribeInfo.wood, need.requiredWood, dbManager.tribeInfo.stone, need.requiredStone, curCost);
				laborItems [i].show ();
				showAnItem (laborItems [i].transform);

			} else if (i < livingAreaSize) {
				// is empty
				laborItems [i].setDataType (PeopleInfoDisplay.DataType.Empty);
				// note: people set to null
				laborItems [i].setPeople (null, -1);							// just replace the villager object
				laborItems [i].show ();
				showAnItem (laborItems [i].transform);

			} else {
				laborItems [i].hide ();
				hideAnItem (laborItems [i].transform);
			}
		}

		// Width is padding plus, per target slot, the first slot's width and both horizontal
		// margins; hidden slots past the target add nothing. Example: padding 10 + 10, slot width
		// 100, margins 5 + 5 and target 4 give 20 + 400 + 40 = 460.
		content.height = scrollField.height;
		content.width = padding.x + padding.z;

		// item width
		content.width += laborItems[0].GetComponent<LaborInfoDisplay>().getDisplayWidth() * targetLivingAreaSize;
		// interval width
		content.width += (margin.x + margin.z) * targetLivingAreaSize;

		// avoid the movable
		if (content.width <= scrollField.width) {
			content.width = scrollField.width;
		}
	}


	/// <summary>
	/// Initializes the new slot with produceEditPage, so setLaborInHouse must have set the page
	/// first, and applies the current view. Slot i is placed at slot i - 1's x plus this slot's
	/// width and both margins, so slots must be created in index order, as updateInfo does.
	/// Example: padding.x 10, margins 5 and 5, width 100 give x 15 and 125.
	/// </summary>
	protected override void createNewElement (int i)
	{
		LaborInfoDisplay element = Instantiate (laborDisplay).GetComponent<LaborInfoDisplay> ();
		element.initialize (produceEditPage);
		laborItems.Add (element);
		content.addChild (element);
		element.setDisplayType (displayType);

		// first layer of the calculation
		// may be reset in updateInfo()

		Vector3 newPos = new Vector3 (0, -padding.y - margin.y, -0.1f);
		float thisElementWidth = element.GetComponent<LaborInfoDisplay> ().getDisplayWidth ();

		if (i == 0) {
			newPos.x = padding.x + margin.x;
		} else {
			newPos.x = (laborItems [i - 1]).transform.localPosition.x;
			newPos.x += thisElementWidth + margin.z + margin.x;
		}

		newPos.y = 0 - (padding.y + margin.y);

        element.transform.localPosition = newPos;
	}


	/**
	 * Operations
	 */

	void getLaborList()
	{
		// A villager the tribe no longer holds is left out, and its place becomes an empty slot.
		laborList.Clear ();
		for (int i = 0; i < peopleInHouse.Count; i++) {
			if (tribalManager.peopleManager.people.ContainsKey (peopleInHouse [i]))
				laborList.Add (tribalManager.peopleManager.people [peopleInHouse [i]]);
		}

		laborList.Sort (sortByQuality);
	}


	/// <summary>
	/// Linear scan of produceDataList: returns the produceID of the first entry whose peopleID
	/// matches, or -1 when the villager works nowhere.
	/// </summary>
	int getWorkingArea(int peopleId)
	{
		foreach (KeyValuePair<int, ProduceData> pair in dbManager.tribeInfo.produceDataList) {
			if (pair.Value.peopleID == peopleId)
				return pair.Value.produceID;
		}

		return -1;
	}


	/// <summary>
	/// Descending comparer: rank first, then maxStamina, productivity and luck as tie-breakers;
	/// returning b.CompareTo(a) puts the higher key first. Example: equal ranks with maxStamina 50
	/// against 40 puts x before y.
	/// </summary>
	int sortByQuality(People x, People y)
	{
		float a = (int)x.rank;
		float b = (int)y.rank;

		if (a == b) {
			a = x.maxStamina;
			b = y.maxStamina;
		}

		if (a == b) {
			a = x.productivity;
			b = y.productivity;
		}

		if (a == b) {
			a = x.luck;
			b = y.luck;
		}

		// less stamina -> put last
		if (x.stamina <= 0) {
			a = a - 10000;
		}

		if (y.stamina <= 0) {
			b = b - 10000;
		}

		return b.CompareTo (a);
	}


	/// <summary>
	/// displayType is flipped before the actions are built, so the tween and setDisplayType receive
	/// the new view. Collapsing hides the mask, shrinks the field with ease-in and only then
	/// switches the slots to compact. Expanding shows the mask, switches the slots to detailed
	/// first and then grows the field. Either way, the slots change view while the field is at its
	/// compact size. Neither switch is shown again until the whole sequence ends.
	/// </summary>
	void switchBtnPressed(GameObject go)
	{
		// hide the button first
		hideSwitchBtn ();

		float animDuration = 0.2f;
		CCActionInterval changeDisplayType = null;

		if (displayType == PeopleInfoDisplay.Type.Complete) {
			// sets for simple
			displayType = PeopleInfoDisplay.Type.Simple;

			// operates on cutMask
			CameraControl.getRuntime().showFilter(-5);

			changeDisplayType = CCSequence.Create (
				CCCallFunc.Create(() => {
					backgroundMask.hide();
				}),
				CCEaseIn.Create(
					CCActionTween.Create(
						animDuration,
						sizeAnimation,
						displayType,
						0,
						1
					),
					2f
				),
				CCCallFunc.Create(gameObject, "setDisplayType", displayType)
			);
		}
		else{
			// sets for complete

			displayType = PeopleInfoDisplay.Type.Complete;
			changeDisplayType = CCSequence.Create (
				CCCallFunc.Create(() => {
					// operates on cutMask
					backgroundMask.show();
				}),
				CCCallFunc.Create(gameObject, "setDisplayType", displayType),
				CCEaseOut.Create(
					CCActionTween.Create(
						animDuration,
						sizeAnimation,
						displayType,
						0,
						1
					),
					2f
				)
			);
		}


		CocosAction.RunAction (gameObject, CCSequence.Create (
			changeDisplayType,
			CCCallFunc.Create (showSwitchBtn)));
	}

	/// <summary>
	/// Shows only the button that leads to the other view: fold when detailed, expand when compact.
	/// </summary>
	void showSwitchBtn()
	{
		if (displayType == PeopleInfoDisplay.Type.Complete)
			foldBtn.show ();
		else
			expandBtn.show ();
	}

	public void hideSwitchBtn()
	{
		expandBtn.hide ();
		foldBtn.hide ();
	}


	/// <summary>
	/// switchBtnPressed names this method by string in CCCallFunc, so renaming it needs that string
	/// changed too.
	/// </summary>
	void setDisplayType(PeopleInfoDisplay.Type type)
	{
		for (int i = 0; i < laborItems.Count; i++) {
			LaborInfoDisplay element = laborItems [i].GetComponent<LaborInfoDisplay> ();
			element.setDisplayType (type);
		}
	}

	/// <summary>
	/// Called from setLaborInHouse, so every newly bound house opens compact. sizeAnimation(0,
	/// Complete) sits at t = 0 of the compact-to-detailed blend, which snaps the field to
	/// simpleScrollSize.
	/// </summary>
	void resetScollAdder()
	{
		// reset display to simple

		foldBtn.hide ();
		backgroundMask.hide ();
		expandBtn.show ();
		displayType = PeopleInfoDisplay.Type.Simple;
		setDisplayType (displayType);
		sizeAnimation (0, PeopleInfoDisplay.Type.Complete);
	}


	/// <summary>
	/// Tween callback with value running from 0 to 1. arg names the view being moved to; position,
	/// field size, content height and the 2D collider size are lerped from the other view's rect to
	/// its rect. Example: widths 300 and 600 toward Complete at t = 0.5 give 450.
	/// </summary>
	public void sizeAnimation(double value, object arg)
	{
		float t = (float)value;

		Rect targetRect;
		Rect originalRect;
		PeopleInfoDisplay.Type targetType = (PeopleInfoDisplay.Type)arg;

		if (targetType == PeopleInfoDisplay.Type.Simple) {
			originalRect = completeScrollSize;
			targetRect = simpleScrollSize;
		} else {
			originalRect = simpleScrollSize;
			targetRect = completeScrollSize;
		}

		transform.localPosition = new Vector3 (
			Mathf.Lerp(originalRect.x, targetRect.x, t),
			Mathf.Lerp(originalRect.y, targetRect.y, t),
			transform.localPosition.z
		);

		scrollField.width = Mathf.Lerp (originalRect.width, targetRect.width, t);
		scrollField.height = Mathf.Lerp (originalRect.height, targetRect.height, t);
		content.height = scrollField.height;

		// collider:
		scrollField.GetComponent<BoxCollider2D> ().size = new Vector2 (scrollField.width, scrollField.height);
	}


	/**
	 * Getters
	 */

	public LaborInfoDisplay getLaborItem(int index)
	{
		if (index >= laborItems.Count) {
			Debug.Log ("No such item");
			return null;
		}

		return laborItems [index];
	}

	/// <summary>
	/// Passes res an index near the found slot, clamped so that slots among the first five give 0
	/// and at least five slots remain from it to the end. Example: with 12 slots, a match at 9
	/// gives 7, at 6 gives 6 and at 3 gives 0. Returns null without calling res when no slot holds
	/// the id.
	/// </summary>
	public LaborInfoDisplay getLaborItemByID(int ID, Action<int> res)
	{
		for (int i = 0; i < laborItems.Count; i++) {
			People curPeople = laborItems[i].getPeople();

			if (curPeople != null && curPeople.id == ID) {

				if (i < 5)
					res (0);
				else if (laborItems.Count - i < 5)
					res (laborItems.Count - 5);
				else
					res (i);

				return laborItems [i];
			}
		}

		return null;
	}


	public void switchDisplayToIdle(int peopleID)
	{
		LaborInfoDisplay curItem = laborItems.Find (x => {return x.getPeople() != null && x.getPeople().id == peopleID;});

		if (curItem != null)
			curItem.switchToIdle();
	}


	public bool hasPeople()
	{
		return peopleInHouse.Count > 0 ? true : false;
	}



	/// <summary>
	/// The mask is hidden together with the field so it does not stay up after the detailed view
	/// has shown it.
	/// </summary>
	public void hide()
	{
		scrollField.hide ();

		// if complete display is on, the mask will be turned on
		backgroundMask.hide ();
	}

	public void show()
	{
		scrollField.show ();
	}


	/// <summary>
	/// Walks the slots in sorted display order, so the first villager of that profession with
	/// stamina left is returned; null when none qualifies.
	/// </summary>
	public LaborInfoDisplay getTargetProfessionLabor(People.Profession profession)
	{
		foreach(LaborInfoDisplay item in laborItems)
			if (item.getPeople() != null && profession == item.getPeople().profession && item.getPeople ().stamina > 0)
				return item;

		return null;
	}
}
