using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The defense page of a tower: the villagers living in it (peopleInTowerScrollAdder) and the
/// defense slots (slotDisplays). Dragging a villager onto a slot puts it at that place of the
/// defense order (defenseSequence); the order is saved to the server when the page closes. The
/// buttons of the villager cards act on the card's villager through the tower dialog.
/// </summary>
public class TowerEditPage : UIIcon
{
	public TowerEditDialog towerEditDialog;
	public PeopleInTowerScrollAdder peopleInTowerScrollAdder;
	public TowerSlotDisplay[] slotDisplays;
	public UIButton changeTypeBtn;
	PeopleInfoDisplay.Type displayType;
	public Villager dragger;
	public AbilityInfo abilityInfo;
	public List<int> defenseSequence = new List<int>();
	/// <summary>The villager whose card button was pressed last.</summary>
	public People activatedPeople { get; private set; }

	DatabaseManager dbManager;
	HouseDialogs houseDialogs;
	Tower tower;
	People draggedPeople;
	bool dragging;
	bool changed;

	/// <summary>The tower the page shows (setTower).</summary>
	public Tower currentTower
	{
		get { return tower; }
	}

	public bool isDragging
	{
		get { return dragging; }
	}

	public void initialize(TowerEditDialog towerEditDialog, HouseDialogs houseDialogs)
	{
		dbManager = DatabaseManager.getRuntime();
		this.towerEditDialog = towerEditDialog;
		this.houseDialogs = houseDialogs;
		peopleInTowerScrollAdder.initializingAdder();
		peopleInTowerScrollAdder.setTowerEditPage(this);
		if (abilityInfo != null)
			abilityInfo.initialize();
		if (dragger != null)
			dragger.gameObject.SetActive(false);
		UIEventListener changeType = changeTypeBtn.GetComponent<UIEventListener>();
		changeType.OnTapDelegateList += toggleDisplayType;
		changeType.OnPressEndDelegateList += toggleDisplayType;
		hide();
	}

	public void setTower(Tower tower)
	{
		this.tower = tower;
		defenseSequence = new List<int>(tower.defendedAreaPeopleSequence);
		changed = false;
		peopleInTowerScrollAdder.setPeopleInTower(tower);
	}

	People peopleOf(GameObject listenerObject)
	{
		PeopleInTowerDisplay display = peopleInTowerScrollAdder.getDisplayItemByEventListener(listenerObject);
		return display != null ? display.getPeople() : null;
	}

	public void startDraggingVillager(GameObject go, Vector2 delta)
	{
		People people = peopleOf(go);
		if (people == null || dragger == null)
			return;
		draggedPeople = people;
		dragger.initialize(people, dbManager.tribeInfo.country, true);
		dragger.gameObject.SetActive(true);
		if (dragger.sAnim != null && dragger.sAnim.state != null)
			dragger.sAnim.state.SetAnimation(0, "hang_02", true);
		dragging = true;
	}

	void Update()
	{
		if (!dragging || Camera.main == null)
			return;
		Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		world.z = dragger.transform.position.z;
		dragger.transform.position = world;
		if (Input.GetMouseButton(0))
			return;
		dragging = false;
		dragger.gameObject.SetActive(false);
		for (int i = 0; i < slotDisplays.Length; i++)
		{
			Collider2D c = slotDisplays[i].GetComponent<Collider2D>();
			if (c != null && c.OverlapPoint(world))
			{
				placeDefender(draggedPeople.id, i);
				break;
			}
		}
		draggedPeople = null;
	}

	/// <summary>The change-type button switches the villagers' rows between simple and complete.</summary>
	void toggleDisplayType(GameObject go)
	{
		displayType = displayType == PeopleInfoDisplay.Type.Simple ? PeopleInfoDisplay.Type.Complete : PeopleInfoDisplay.Type.Simple;
		peopleInTowerScrollAdder.setDisplayType(displayType);
	}

	/// <summary>Puts the villager at the slot's place of the defense order (or last when the order is shorter).</summary>
	void placeDefender(int peopleID, int place)
	{
		defenseSequence.Remove(peopleID);
		defenseSequence.Insert(Mathf.Min(place, defenseSequence.Count), peopleID);
		changed = true;
		peopleInTowerScrollAdder.updateInfo();
		SFXspeaker.play(gameObject, "click", 0.5f);
	}

	/// <summary>Saves a changed defense order to the tower and the server.</summary>
	public IEnumerator saveDefenseSequence()
	{
		if (!changed || tower == null)
			yield break;
		changed = false;
		tower.defendedAreaPeopleSequence.Clear();
		tower.defendedAreaPeopleSequence.AddRange(defenseSequence);
		ResponseType response = null;
		yield return StartCoroutine(dbManager.changeDefendedAreaPeopleSequence(tower, x => response = x));
		if (response == null || !response.isSuccess)
			Debug.LogWarning("TowerEditPage: the defense order was not saved");
	}

	public void showAbilityInfo(GameObject go)
	{
		People people = peopleOf(go);
		if (people != null && abilityInfo != null)
			abilityInfo.show(dbManager.localeString("profession", people.profession.ToString(), "name"), go.transform.position + Vector3.up * 0.3f);
	}

	public void hideAbilityInfo(GameObject go)
	{
		if (abilityInfo != null)
			abilityInfo.hide();
	}

	public void onTapDisplayAddStaminaBtn(GameObject go)
	{
		activatedPeople = peopleOf(go);
		if (activatedPeople != null)
			houseDialogs.refillStamina.turnOn();
	}

	public void onTapDisplayFunctionBtn(GameObject go)
	{
		activatedPeople = peopleOf(go);
		if (activatedPeople != null)
			houseDialogs.banish.turnOn();
	}

	public void onTapDisplayEquipBtn(GameObject go)
	{
		activatedPeople = peopleOf(go);
		if (activatedPeople != null)
			houseDialogs.showDetail.turnOn();
	}

	public void onTapDisplayUnlockBtn(GameObject go)
	{
		houseDialogs.unlockPeopleSlot.turnOn();
	}

	public override void hide()
	{
		dragging = false;
		if (dragger != null)
			dragger.gameObject.SetActive(false);
		base.hide();
	}
}
