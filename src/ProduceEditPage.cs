/*
 * Runs a drag-and-drop hiring flow on top of the DatabaseManager. initialize must run first, since
 * it fetches dbManager and prepares the slots. setHouse then fills slotProduceIds index for index
 * with slotDisplays. startDraggingVillager arms Update, which moves the figure each frame and
 * starts the drop coroutine on release. drop reads the slot Update last hovered, charges the
 * tribe, and waits for the server call before writing the new ProduceData into the tribe's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The production page of a production house: a work area (ProduceSlotDisplay) for each of the
/// house's productions and the list of the house's villagers (scrollAdder). A villager dragged from
/// the list onto a free work area starts producing there, paid with coins (or soul gems when coins
/// are short). The number adders show the tribe's resources; equipment and element info pop up
/// over what was pressed.
/// </summary>
public class ProduceEditPage : UIIcon
{
	public ProduceSlotDisplay[] slotDisplays;
	public PeopleInProduceScrollAdder scrollAdder;
	public Villager draggingVillager;
	public HouseDialogs houseDialogs;
	public NumberAddAnimation meatNumberAdder;
	public NumberAddAnimation grassNumberAdder;
	public NumberAddAnimation fishNumberAdder;
	public NumberAddAnimation shellNumberAdder;
	public NumberAddAnimation woodNumberAdder;
	public NumberAddAnimation stoneNumberAdder;
	public NumberAddAnimation honeyNumberAdder;
	public AbilityInfo infoBubble;
	public string harvestBgSheet = "UI/HouseDialog/Textures/Production/harvest_bgs";

	DatabaseManager dbManager;
	House house;
	/// <summary>
	/// Parallel to slotDisplays: entry i is the production id of slot i. It stays empty until
	/// setHouse runs.
	/// </summary>
	int[] slotProduceIds = new int[0];
	LaborInfoDisplay draggedFrom;
	ProduceSlotDisplay hovered;
	bool dragging;

	public bool isDragging
	{
		get { return dragging; }
	}

	public void initialize(HouseDialogs houseDialogs)
	{
		dbManager = DatabaseManager.getRuntime();
		this.houseDialogs = houseDialogs;
		// One sheet is loaded here and handed to every slot.
		SpriteSheet harvestBgs = new SpriteSheet(harvestBgSheet);
		foreach (ProduceSlotDisplay slot in slotDisplays)
			slot.initialize(this, harvestBgs);
		scrollAdder.initializingAdder();
		if (infoBubble != null)
			infoBubble.initialize();
		if (draggingVillager != null)
			draggingVillager.gameObject.SetActive(false);
		hide();
	}

	/// <summary>Shows the house: its productions are numbered house type * 10 + 1, + 2 ...</summary>
	public void setHouse(House house)
	{
		this.house = house;
		slotProduceIds = new int[slotDisplays.Length];
		for (int i = 0; i < slotDisplays.Length; i++)
		{
			// For example, house type 3 gives ids 31, 32 and 33 for the first three slots.
			int produceId = house.type * 10 + i + 1;
			slotProduceIds[i] = produceId;
			// A house makes only the productions the settings name; the other slots stay hidden.
			if (!dbManager.produceSetting.ContainsKey(produceId))
			{
				slotDisplays[i].hide();
				continue;
			}
			ProduceData data;
			// With no production running there, data stays null, so people stays null too, and the
			// slot gets both nulls.
			dbManager.tribeInfo.produceDataList.TryGetValue(produceId, out data);
			People people = null;
			if (data != null)
				people = dbManager.tribeInfo.people.Find(x => x.id == data.peopleID);
			slotDisplays[i].setData(produceId, data, people);
			slotDisplays[i].show();
		}
		// The villager list is rebuilt for this house, and the counters animate to the current
		// stock.
		scrollAdder.setLaborInHouse(this, house);
		updateResources();
	}

	void updateResources()
	{
		setNumber(meatNumberAdder, dbManager.tribeInfo.meat);
		setNumber(grassNumberAdder, dbManager.tribeInfo.grass);
		setNumber(fishNumberAdder, dbManager.tribeInfo.fish);
		setNumber(shellNumberAdder, dbManager.tribeInfo.shell);
		setNumber(woodNumberAdder, dbManager.tribeInfo.wood);
		setNumber(stoneNumberAdder, dbManager.tribeInfo.stone);
		setNumber(honeyNumberAdder, dbManager.tribeInfo.honey);
	}

	static void setNumber(NumberAddAnimation adder, int value)
	{
		// Counters left unassigned are skipped.
		if (adder != null)
			adder.changeTargetNumber(value, 0.5f);
	}

	/// <summary>A villager is picked up from the list; the dragged figure follows the pointer.</summary>
	public void startDraggingVillager(LaborInfoDisplay from)
	{
		draggedFrom = from;
		// Unlike initialize, this does not check draggingVillager for null, so it must be assigned
		// before any drag.
		draggingVillager.initialize(from.getPeople(), dbManager.tribeInfo.country, true);
		draggingVillager.gameObject.SetActive(true);
		if (draggingVillager.sAnim != null && draggingVillager.sAnim.state != null)
			draggingVillager.sAnim.state.SetAnimation(0, "hang_02", true);
		dragging = true;
	}

	ProduceSlotDisplay slotUnderPointer(Vector3 world)
	{
		foreach (ProduceSlotDisplay slot in slotDisplays)
		{
			Collider2D c = slot.GetComponent<Collider2D>();
			if (c != null && c.OverlapPoint(world))
				return slot;
		}
		return null;
	}

	void Update()
	{
		if (!dragging || Camera.main == null)
			return;
		Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The figure keeps its own depth, so only x and y follow the pointer.
		world.z = draggingVillager.transform.position.z;
		draggingVillager.transform.position = world;

		ProduceSlotDisplay over = slotUnderPointer(world);
		// Slots change state only when the pointer moves to a different slot. A busy slot is left
		// alone, because only a previewing slot goes back to idle and only an idle slot starts
		// previewing.
		if (over != hovered)
		{
			if (hovered != null && hovered.isPreviewing())
				hovered.switchToIdle();
			hovered = over;
			if (hovered != null && hovered.isIdling())
				hovered.switchToPreview();
		}
		// StartCoroutine runs drop up to its first yield at once, and that clears dragging, so a
		// held-off button starts only one drop.
		if (!Input.GetMouseButton(0))
			StartCoroutine(drop());
	}

	IEnumerator drop()
	{
		dragging = false;
		draggingVillager.gameObject.SetActive(false);
		// The slot is read before hovered is cleared; releasing over no slot or an unworkable one
		// returns both sides to idle.
		ProduceSlotDisplay target = hovered;
		hovered = null;
		People people = draggedFrom.getPeople();
		if (target == null || !target.isWorkable())
		{
			if (target != null)
				target.switchToIdle();
			draggedFrom.switchToIdle();
			yield break;
		}

		// The slot's position in slotDisplays picks its production id.
		int produceId = slotProduceIds[System.Array.IndexOf(slotDisplays, target)];
		ProduceSetting setting = dbManager.produceSetting[produceId];
		int cost = setting.coinCost;
		int soulgemCost = dbManager.getSoulgemCost(cost);
		int resourceType = 1;
		bool paid = false;
		int ok = -1;
		// If both coins and gems are short, nothing is paid, and a yes answer only opens the shop.
		// For example, cost 100 with 80 coins and enough gems takes the second branch and asks to
		// spend soulgemCost gems instead.
		if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
		{
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), x => ok = x));
			if (ok == YesNoDialog.yes)
				houseDialogs.gotoShop.turnOn();
		}
		else if (dbManager.tribeInfo.coin < cost)
		{
			yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "produceArea", "confirmWithSoulgem"), soulgemCost, x => ok = x));
			if (ok == 1)
			{
				resourceType = 2;
				paid = true;
			}
		}
		else
		{
			paid = true;
		}

		if (!paid)
		{
			target.switchToIdle();
			draggedFrom.switchToIdle();
			yield break;
		}

		// Resources are deducted before the server request below is awaited.
		if (resourceType == 1)
		{
			dbManager.tribeInfo.coin -= cost;
		}
		else
		{
			dbManager.tribeInfo.soulGem -= soulgemCost;
			dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, soulgemCost);
		}

		// The start time is taken before the request, and the data is stored only after it
		// returns.
		ProduceData data = new ProduceData(produceId, people.id, DatabaseManager.now);
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.startProduceResource(produceId, people.id, resourceType));
		SystemDialog.hideConnectingSplash();
		dbManager.tribeInfo.produceDataList[produceId] = data;
		target.setData(produceId, data, people);
		scrollAdder.updateInfo();
		dbManager.missionCenter.updateMissionProgress();
	}

	public void showEquipmentInfo(DatabaseManager.ItemType equipment, Vector3 position)
	{
		// The bubble appears 0.3 units above the pressed point.
		if (infoBubble != null)
			infoBubble.show(dbManager.getItemDesc((int)equipment), position + Vector3.up * 0.3f);
	}

	public void showElementInfo(int produceId, Element element, Vector3 position)
	{
		if (infoBubble != null)
			infoBubble.show(dbManager.localeString("dialogs", "produceArea", "element", element.ToString()), position + Vector3.up * 0.3f);
	}

	public void hideInfo()
	{
		if (infoBubble != null)
			infoBubble.hide();
	}

	public override void hide()
	{
		// A drag in progress is dropped without placing the villager.
		dragging = false;
		if (draggingVillager != null)
			draggingVillager.gameObject.SetActive(false);
		if (scrollAdder != null)
			scrollAdder.hideSwitchBtn();
		// The work areas are shown by setHouse, each only for a production the house has.
		foreach (ProduceSlotDisplay slot in slotDisplays)
			slot.hide();
		base.hide();
	}
}
