/*
 * Fills a tower's scroll field with one slot per defender place, plus an unlock slot, and wires
 * every slot's touches to the tower edit page. setTowerEditPage must come before the first build,
 * since new slots are initialized and wired with that page; setPeopleInTower then binds the tower
 * and builds. Rebuilds come from explicit calls, and each frame Update checks for a shown villager
 * who has left the tower and asks the tower and dialog to refresh. resetScrollRange places and
 * sizes the field between the compact and detailed rects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PeopleInTowerScrollAdder : UIScrollFieldAdder
{
	/// <summary>
	/// Slots only ever grow; index i is the i-th slot from the left.
	/// </summary>
	List<PeopleInTowerDisplay> peopleItems = new List<PeopleInTowerDisplay>();
	List<People> peopleList = new List<People>();

	DatabaseManager dbManager;

	TowerEditPage towerEditPage;

	/// <summary>
	/// Position and size of the field for each view; resetScrollRange blends between the two.
	/// </summary>
	public Rect simpleScrollRange;
	public Rect completeScrollRange;

	Tower tower;

	/// <summary>
	/// View last passed to setDisplayType; updateInfo snaps the field to that view's rect.
	/// </summary>
	PeopleInfoDisplay.Type displayType;

	public override void initializingAdder ()
	{
		dbManager = DatabaseManager.getRuntime ();

		// Registers a touch-start handler whose body does nothing.
		GetComponent<UIEventListener>().OnTouchStartDelegateList += (GameObject go) => {
			// stop STS
		};

		base.initializingAdder ();
	}

	public void setTowerEditPage(TowerEditPage editPage)
	{
		towerEditPage = editPage;
	}

	public void setPeopleInTower(Tower tower)
	{
		this.tower = tower;
		updateInfo ();
	}

	/// <summary>
	/// Stores the view for the next updateInfo and applies it to every existing slot, each of which
	/// then refreshes its billboard.
	/// </summary>
	public void setDisplayType(PeopleInfoDisplay.Type type)
	{
		displayType = type;

		for (int i = 0; i < peopleItems.Count; i++) {
			peopleItems [i].setDisplayType (type);
		}
	}

	public void showDisplayItems()
	{
		updateInfo ();
	}

	public void hideDisplayItems()
	{
		for (int i = 0; i < peopleItems.Count; i++) {
			peopleItems [i].hide ();
		}
	}

	/// <summary>
	/// t runs from 0 to 1 toward targetType: position, field size, content height and the 2D
	/// collider size are lerped from the other view's rect. Example: heights 200 and 400 toward
	/// Simple at t = 0.25 give 350.
	/// </summary>
	public void resetScrollRange(PeopleInfoDisplay.Type targetType, float t)
	{
		Rect targetRect;
		Rect originalRect;

		if (targetType == PeopleInfoDisplay.Type.Simple) {
			originalRect = completeScrollRange;
			targetRect = simpleScrollRange;
		} else {
			originalRect = simpleScrollRange;
			targetRect = completeScrollRange;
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


	/// <summary>
	/// Maps the sender of a slot event back to the slot that owns that listener, checking every
	/// listener wired in createNewElement; Find gives null when no slot owns it.
	/// </summary>
	public PeopleInTowerDisplay getDisplayItemByEventListener(GameObject uieObj)
	{
		return peopleItems.Find (x => 
			(x.infoDisplay.simpleVillagerEventListener.gameObject == uieObj)
			|| (x.infoDisplay.simpleProfessionIconEventListener.gameObject == uieObj)
			|| (x.infoDisplay.completeProfessionIconEventListener.gameObject == uieObj)
			|| (x.infoDisplay.simpleAddStaminaBtnEventListener.gameObject == uieObj)
			|| (x.infoDisplay.completeAddStaminaBtnEventListener.gameObject == uieObj)
			|| (x.infoDisplay.functionBtnEventListener.gameObject == uieObj)
			|| (x.infoDisplay.equipBtnEventListener.gameObject == uieObj)
			|| (x.infoDisplay.simpleCostTapUnlockEventListener.gameObject == uieObj)
			|| (x.infoDisplay.simpleDirectTapUnlockEventListener.gameObject == uieObj)
			|| (x.infoDisplay.completeCostTapUnlockEventListener.gameObject == uieObj)
			|| (x.infoDisplay.completeDirectTapUnlockEventListener.gameObject == uieObj)
		);
	}

	/// <summary>
	/// Left empty; refreshes come from setPeopleInTower, showDisplayItems and Update.
	/// </summary>
	public override void updateScrollFieldElements ()
	{
	}
	/// <summary>
	/// Skipped while the edit page is absent or hiding. A slot still showing a villager the tower
	/// no longer lists triggers one defense-sequence update and dialog refresh, then scanning
	/// stops. Slots without a villager are ignored, which is why updateInfo clears the villager
	/// from every slot it hides.
	/// </summary>
	void Update()
	{
		if (towerEditPage == null || towerEditPage.isHiding()) {
			return;
		}

		for (int i = 0; i < peopleItems.Count; i++) {
			People curPeople = peopleItems [i].getPeople();

			if (curPeople != null && !tower.peopleInHouse.Contains(curPeople.id)) {
				tower.updateDefenseSequence(dbManager.tribeInfo);
				towerEditPage.towerEditDialog.updateInfo();
				break;
			}
		}
	}

	public override void updateInfo ()
	{
		// Same slot target as for production houses: the size, plus one when a requirement for
		// size + 1 exists. Example: size 2, a requirement for 3 and one villager give slot 0 a
		// villager, slot 1 empty and slot 2 the unlock.
		int livingAreaSize = tower.dynamicData.livingAreaSize;
		LivingAreaRequirement need = null;

		if (dbManager.livingAreaRequirements[(HouseType)tower.type].ContainsKey (livingAreaSize + 1)) {
			// req being unlocked
			need = dbManager.livingAreaRequirements [(HouseType)tower.type] [livingAreaSize + 1];
		}

		int targetLivingAreaSize = livingAreaSize + ((need == null) ? 0 : 1);

		// create new item
		for (int i = peopleItems.Count; i < targetLivingAreaSize; i++) {
			createNewElement (i);
		}

		// register data on items
		peopleList.Clear ();
		// Villagers are resolved by id from the tribe's people with List.Find, which gives null
		// for an id that is not found.
		for (int i = 0; i < tower.peopleInHouse.Count; i++) {
			People found = dbManager.tribeInfo.people.Find (x => { return x.id == tower.peopleInHouse [i]; });
			if (found != null)
				peopleList.Add (found);
		}
		peopleList.Sort (sortByQuality);

		for (int i = 0; i < peopleItems.Count; i++) {
			if (i < peopleList.Count) {
				// there is someone in the house
				peopleItems[i].show();

				peopleItems [i].setDataType (PeopleInfoDisplay.DataType.People);
				peopleItems [i].setPeople (peopleList [i]);

				// With stamina, the function button reads move-and-kick-out and equipping is
				// allowed. While being healed, it shows the healing shrine title. Otherwise it
				// shows kick-out; only the first case enables equip.
				if (peopleList[i] != null && peopleList[i].stamina > 0)
				{
					peopleItems[i].infoDisplay.setFunctionBtnText(dbManager.localeString("dialogs", "moveAndKickout"));
					peopleItems[i].infoDisplay.setEquipBtnEnabled(true);
				}
				else if (peopleList[i] != null && dbManager.tribeInfo.isHealingSomeone(peopleList[i].id))
				{
					peopleItems[i].infoDisplay.setFunctionBtnText(dbManager.localeString("dialogs", "healingShrine", "title"));
					peopleItems[i].infoDisplay.setEquipBtnEnabled(false);
				}
				else
				{
					peopleItems[i].infoDisplay.setFunctionBtnText(dbManager.localeString("dialogs", "barrack", "kickOut"));
					peopleItems[i].infoDisplay.setEquipBtnEnabled(false);
				}

				showAnItem (peopleItems [i].transform);

			} else if (i < livingAreaSize) {
				// is empty
				peopleItems[i].show();

				peopleItems [i].setDataType (PeopleInfoDisplay.DataType.Empty);
				// note: people set to null
				peopleItems [i].setPeople (null);							// just replace the villager object
				showAnItem (peopleItems [i].transform);

			} else if (need != null && i == targetLivingAreaSize - 1) {
				// being unlocked
				peopleItems[i].show();

				// note: people set to null
				peopleItems[i].setPeople (null);

				// Paid unlock at requiredSoulgem once the tribe level is reached; below that
				// level, either a preview slot or an early unlock at earlyAccessRequiredSoulgem.
				int curCost = need.requiredSoulgem;
				// cost unlock
				if (dbManager.tribeInfo.tribalLevel >= need.requiredTribalLv) {
					peopleItems [i].setDataType (PeopleInfoDisplay.DataType.CostUnlock);

					// next unlock
				} else {
					// no early access
					if (need.earlyAccessRequiredSoulgem == -1){
						peopleItems [i].setDataType (PeopleInfoDisplay.DataType.NextUnlock);
					}
					else
					{
						peopleItems [i].setDataType (PeopleInfoDisplay.DataType.DirectUnlock);
						curCost = need.earlyAccessRequiredSoulgem;
					}
				}

				peopleItems[i].infoDisplay.setUnlockInfo (need.requiredTribalLv, dbManager.tribeInfo.wood, need.requiredWood, dbManager.tribeInfo.stone, need.requiredStone, curCost);
				showAnItem (peopleItems [i].transform);

			} else {
				// Clearing the villager of a hidden slot keeps Update from treating it as someone
				// who left the tower.
				peopleItems [i].setPeople (null);

				peopleItems[i].hide ();
				hideAnItem (peopleItems [i].transform);
			}
		}

		/**
		 * Make Scrollfield's Layer to be scrollable
		 */

		resetScrollRange (displayType, 1);

		content.width = padding.x + padding.z;

		// Slot width is read from the first slot only when one exists; the total is padding plus,
		// per target slot, the slot width and both margins.
		if (targetLivingAreaSize > 0) {
			content.width += peopleItems [0].infoDisplay.getDisplayWidth () * targetLivingAreaSize;
			content.width += (margin.x + margin.z) * targetLivingAreaSize;
		}

		// avoid the movable
		if (content.width < scrollField.width) {
			content.width = scrollField.width;
		}
	}

	/// <summary>
	/// Descending comparer like the production list's, but ties after rank and maxStamina fall to
	/// hp, then dps. Exhausted villagers lose 10000 on the chosen key and sort behind the rest when
	/// the keys differ by less than 10000.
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
			a = x.hp;
			b = y.hp;
		}

		if (a == b) {
			a = x.dps;
			b = y.dps;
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
	/// Loads the slot prefab from Resources by path, so the asset must stay at that path;
	/// initialization and event wiring use towerEditPage, which must already be set.
	/// </summary>
	protected override void createNewElement (int i)
	{
		GameObject go = (GameObject)Instantiate (Resources.Load ("UI/HouseDialog/" + "PeopleInTowerDisplay"));
		PeopleInTowerDisplay element = go.GetComponent<PeopleInTowerDisplay> ();

		element.initialize (towerEditPage);

		peopleItems.Add (element);
		content.addChild (element);

		// register villagers' draggable event and profession info display event
		element.infoDisplay.simpleVillagerEventListener.OnDragStartDelegateList += towerEditPage.startDraggingVillager;

		element.infoDisplay.simpleProfessionIconEventListener.OnTouchStartDelegateList += towerEditPage.showAbilityInfo;
		element.infoDisplay.simpleProfessionIconEventListener.OnPressEndDelegateList += towerEditPage.hideAbilityInfo;

		element.infoDisplay.completeProfessionIconEventListener.OnTouchStartDelegateList += towerEditPage.showAbilityInfo;
		element.infoDisplay.completeProfessionIconEventListener.OnPressEndDelegateList += towerEditPage.hideAbilityInfo;

		element.infoDisplay.simpleAddStaminaBtnEventListener.OnTapDelegateList += towerEditPage.onTapDisplayAddStaminaBtn;
		element.infoDisplay.completeAddStaminaBtnEventListener.OnTapDelegateList += towerEditPage.onTapDisplayAddStaminaBtn;

		element.infoDisplay.functionBtnEventListener.OnTapDelegateList += towerEditPage.onTapDisplayFunctionBtn;
		element.infoDisplay.equipBtnEventListener.OnTapDelegateList += towerEditPage.onTapDisplayEquipBtn;

		element.infoDisplay.simpleCostTapUnlockEventListener.OnTapDelegateList += towerEditPage.onTapDisplayUnlockBtn;
		element.infoDisplay.simpleDirectTapUnlockEventListener.OnTapDelegateList += towerEditPage.onTapDisplayUnlockBtn;
		element.infoDisplay.completeCostTapUnlockEventListener.OnTapDelegateList += towerEditPage.onTapDisplayUnlockBtn;
		element.infoDisplay.completeDirectTapUnlockEventListener.OnTapDelegateList += towerEditPage.onTapDisplayUnlockBtn;

		// first layer of the calculation
		Vector3 newPos = new Vector3 ();
		// Slot i goes at slot i - 1's x plus this slot's width and both margins, and slot 0 goes
		// at padding.x + margin.x. Example: padding.x 10, margins 5 and 5, width 100 give x 15 and
		// 125.
		float thisElementWidth = element.infoDisplay.getDisplayWidth(); 

		// may be reset in updateInfo()
		if (i == 0) {
			newPos.x = padding.x + margin.x;
		} else {
			newPos.x = peopleItems [i - 1].transform.localPosition.x;
			newPos.x += thisElementWidth + margin.z + margin.x;
		}

		newPos.y = 0 - (padding.y + margin.y);
		newPos.z = -0.1f;

		element.transform.localPosition = newPos;
	}

}
