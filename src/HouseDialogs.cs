/*
 * Each open stores the tapped object as target and starts one flow coroutine, which first resets
 * every trigger, hides the navigation bars and shows the camera filter. flowControl then chooses a
 * flow by the target's type, and that flow polls the triggers once a frame, carrying out one
 * action at a time until one of next, back or exit is on. When the flow returns, endControlFlow
 * reads which of those is on to decide whether WindowManager opens the next stacked dialog, goes
 * back one, or clears its stack. Only one flow runs at a time, guarded by flowControlInAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Entities;

/// <summary>
/// Runs the dialogs of the village buildings as flows: WindowManager opens "houseDialogs" with the
/// building that was tapped, and the dialog of that building is shown until its exit, back or next
/// trigger. While it shows, the dialog's buttons turn on the triggers below (buy, banish, refill
/// stamina ...), which the flow carries out for the villager or slot the dialog marked. The house
/// navigation bar moves between buildings of the village.
/// </summary>
public class HouseDialogs : DialogEntries
{
	public ChooseBuildingDialog chooseBuildingDlg;
	public TowerEditDialog towerEditDlg;
	public TotemEditDialog totemEditDlg;
	public ZooEditDialog zooEditDlg;
	public HealingShrineDialog healingShrineDlg;
	public DinoLabDialog dinoLabDlg;
	public WatchtowerDialog watchtowerDlg;
	public ExploreRewardsDialog exploreRewardsDlg;
	public EvoWorkshopDialog evoWorkshopDlg;
	public VillagerComparisonDialog villagerComparisonDlg;
	/// <summary>The dialog holding the production page of the production houses.</summary>
	public UIDialog produceDlg;
	public ProduceEditPage produceEditPage;
	public ReadMailDialog readMailDlg;
	public HouseNaviBar houseNaviBar;

	/// <summary>
	/// next, back and exit end a flow; endControlFlow reads which one is on and picks what
	/// WindowManager shows afterwards.
	/// </summary>
	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	/// <summary>
	/// Each action trigger below is reset when a flow starts, and a flow resets one before it acts
	/// on it, so one press does one action.
	/// </summary>
	public CoroutineUtility.Trigger buy = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger banish = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger recall = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger refillStamina = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger showDetail = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger gotoShop = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger info = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger purchaseGacha = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger changePeopleDisplayType = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger speedupHealing = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger unlockPeopleSlot = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger startExplore = new CoroutineUtility.Trigger();
	/// <summary>A watchtower zone's buttons: collect a finished exploration, finish one for soul gems, raise the zone's level.</summary>
	public CoroutineUtility.Trigger endExplore = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger speedUpExplore = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger upDiscoveryLv = new CoroutineUtility.Trigger();
	/// <summary>An evo workshop slot's buttons: start its production, finish it for soul gems, collect it.</summary>
	public CoroutineUtility.Trigger produceEvoItem = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger speedUpEvoItem = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger collectEvoItem = new CoroutineUtility.Trigger();
	/// <summary>The tower dialog's upgrade button.</summary>
	public CoroutineUtility.Trigger upgrade = new CoroutineUtility.Trigger();

	WindowManager windowManager;
	CameraControl cameraCtrl;
	DatabaseManager dbManager;
	/// <summary>
	/// Set in startControlFlow and cleared in endControlFlow; while it is set, open ignores further
	/// calls, so a tap during a flow starts nothing.
	/// </summary>
	bool flowControlInAction;
	/// <summary>
	/// The first argument of the last accepted open; flowControl and chooseBuildingFlow pick their
	/// work by its type.
	/// </summary>
	object target;

	/// <summary>
	/// Must run before the first open, because every flow uses the window manager, camera control
	/// and database fetched here.
	/// </summary>
	public void initialize()
	{
		windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();
		dbManager = DatabaseManager.getRuntime();
		// Dialogs left unassigned are skipped, here and nowhere else, so a flow that needs one of
		// them still expects it to be set.
		foreach (UIDialog dialog in new UIDialog[] { chooseBuildingDlg, healingShrineDlg, dinoLabDlg, watchtowerDlg, exploreRewardsDlg, evoWorkshopDlg, villagerComparisonDlg, towerEditDlg, totemEditDlg, zooEditDlg, produceDlg, readMailDlg })
		{
			if (dialog != null)
				dialog.initialize();
		}
		// The dino lab's dialog does not hide itself when it is set up.
		if (dinoLabDlg != null)
			dinoLabDlg.close();
		if (towerEditDlg != null && towerEditDlg.towerEditPage != null)
			towerEditDlg.towerEditPage.initialize(towerEditDlg, this);
		if (produceEditPage != null)
			produceEditPage.initialize(this);
		if (produceDlg != null)
		{
			// The produce dialog's cancel button turns on exit both on a tap and at the end of a
			// press, which ends produceFlow through leaving.
			Transform cancel = produceDlg.transform.Find("ButtonCancel");
			if (cancel != null)
			{
				UIEventListener el = cancel.GetComponent<UIEventListener>();
				el.OnTapDelegateList += exit.turnOn;
				el.OnPressEndDelegateList += exit.turnOn;
			}
			produceDlg.hide();
		}
	}

	/// <summary>
	/// Looked up anew on each use from the object named "Managers".
	/// </summary>
	TribalManager tribalManager
	{
		get { return GameObject.Find("Managers").GetComponent<TribalManager>(); }
	}

	/// <summary>
	/// A call without a parameter, or one made while a flow runs, is dropped; otherwise its first
	/// parameter becomes the target.
	/// </summary>
	public override void open(params object[] param)
	{
		if (flowControlInAction || param == null || param.Length == 0)
			return;
		target = param[0];
		StartCoroutine(flowControl());
	}

	/// <summary>
	/// Resets all 22 triggers, the three leaving ones included, so nothing left on from an earlier
	/// flow acts in the new one.
	/// </summary>
	void resetTriggers()
	{
		foreach (CoroutineUtility.Trigger t in new CoroutineUtility.Trigger[] { next, back, exit, buy, banish, recall, refillStamina, showDetail, gotoShop, info, purchaseGacha, changePeopleDisplayType, speedupHealing, unlockPeopleSlot, startExplore, endExplore, speedUpExplore, upDiscoveryLv, produceEvoItem, speedUpEvoItem, collectEvoItem, upgrade })
			t.reset();
	}

	/// <summary>
	/// Called first in flowControl, before any dialog shows.
	/// </summary>
	void startControlFlow()
	{
		resetTriggers();
		flowControlInAction = true;
		windowManager.hideNaviBars();
		cameraCtrl.showFilter(-5f);
	}

	/// <summary>
	/// With next on, the dialog a flow pushed (for example the store from openShop) opens; with
	/// back on, this entry is popped and the one before reopens; with neither on (exit), the stack
	/// is cleared.
	/// </summary>
	void endControlFlow()
	{
		flowControlInAction = false;
		cameraCtrl.hideFilter();
		windowManager.showNaviBars();
		// next is checked before back, as in leaving, so if both are on, next decides.
		if (next.isOn())
		{
			windowManager.openLastDialog();
		}
		else if (back.isOn())
		{
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		}
		else
		{
			windowManager.clearStack();
		}
	}

	/// <summary>
	/// Tested in the order next, back, exit; every flow loop polls it once a frame.
	/// </summary>
	bool leaving
	{
		get
		{
			// The one seen is set again, for endControlFlow's check after the flow.
			if (next.isOn())
			{
				next.turnOn();
				return true;
			}
			else if (back.isOn())
			{
				back.turnOn();
				return true;
			}
			else if (exit.isOn())
			{
				exit.turnOn();
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The tests run top to bottom, so the narrow cases come first: a space tower goes to the
	/// choose-building flow and an empty normal zoo to placing a dino before the general Tower and
	/// Zoo branches, and Totem, EvoWorkshop and Tower are tested before House.
	/// </summary>
	IEnumerator flowControl()
	{
		startControlFlow();
		showNaviBarFor(target);
		// Read once here and handed to the flows whose dialogs open with an animation.
		bool animated = windowManager.animationTrigger.isOn();
		if (target is HealingShrine)
			yield return StartCoroutine(healingShrineFlow(animated));
		else if (target is DinoLab)
			yield return StartCoroutine(dinoLabFlow(animated));
		else if (target is ExpandSign || target is BuildZooSign || (target is Tower && ((Tower)target).type == (int)HouseType.space))
			yield return StartCoroutine(chooseBuildingFlow(animated));
		else if (target is Villager)
			yield return StartCoroutine(villagerComparisonFlow(animated, (Villager)target));
		else if (target is Zoo && ((Zoo)target).type == Zoo.Type.normal && ((Zoo)target).dino == null)
			yield return StartCoroutine(placeDinoFlow((Zoo)target));
		else if (target is WatchtowerDialog)
			yield return StartCoroutine(watchtowerFlow(animated));
		else if (target is Totem)
			yield return StartCoroutine(totemFlow((Totem)target));
		else if (target is EvoWorkshop)
			yield return StartCoroutine(evoWorkshopFlow((EvoWorkshop)target, animated));
		else if (target is Tower)
			yield return StartCoroutine(towerFlow((Tower)target));
		else if (target is House)
			yield return StartCoroutine(produceFlow((House)target));
		else if (target is PostOffice)
			yield return StartCoroutine(mailFlow());
		else if (target is Zoo && zooEditDlg != null)
		{
			// A zoo with a dino, or an arena zoo, just shows the zoo dialog until a leaving
			// trigger.
			zooEditDlg.zoo = (Zoo)target;
			yield return StartCoroutine(showUntilLeave(zooEditDlg));
		}
		else
			Debug.LogWarning("HouseDialogs: no dialog for " + target);
		// The bar is hidden after every flow, also after the unmatched case that only logs a
		// warning.
		if (houseNaviBar != null)
			houseNaviBar.hide();
		endControlFlow();
	}

	/// <summary>
	/// The house navigation bar steps from the building whose dialog is open to its neighbours
	/// (HouseNaviBar.moveToLeft / moveToRight open their dialog in place of this one).
	/// </summary>
	void showNaviBarFor(object building)
	{
		if (houseNaviBar == null)
			return;
		// Targets without a section here (signs, villagers, an empty normal zoo, the watchtower
		// dialog) show no bar; this return also skips show.
		HouseNaviBar.NaviBuildingSectionID section;
		if (building is Totem)
			section = HouseNaviBar.NaviBuildingSectionID.Totem;
		else if (building is Tower)
			section = HouseNaviBar.NaviBuildingSectionID.Tower;
		else if (building is PostOffice)
			section = HouseNaviBar.NaviBuildingSectionID.Postoffice;
		else if (building is EvoWorkshop)
			section = HouseNaviBar.NaviBuildingSectionID.EvoWorkshop;
		else if (building is GatheringCamp)
			section = HouseNaviBar.NaviBuildingSectionID.GatheringCamp;
		else if (building is Farmhouse)
			section = HouseNaviBar.NaviBuildingSectionID.Farmhouse;
		else if (building is Apiary)
			section = HouseNaviBar.NaviBuildingSectionID.Apiary;
		else if (building is Barrack)
			section = HouseNaviBar.NaviBuildingSectionID.Barrack;
		else if (building is HealingShrine)
			section = HouseNaviBar.NaviBuildingSectionID.HealingShrine;
		else if (building is DinoLab)
			section = HouseNaviBar.NaviBuildingSectionID.DinoLab;
		else if (building is Zoo && (((Zoo)building).dino != null || ((Zoo)building).type == Zoo.Type.arena))
			section = HouseNaviBar.NaviBuildingSectionID.Zoo;
		else
			return;
		houseNaviBar.setCurNaviSection(section, building);
		houseNaviBar.show();
	}

	/// <summary>
	/// Polls leaving once a frame while the dialog is up.
	/// </summary>
	IEnumerator showUntilLeave(UIDialog dialog)
	{
		dialog.show();
		while (!leaving)
			yield return null;
		dialog.hide();
	}

	// ---- totem, towers, production houses ----------------------------------------
	IEnumerator totemFlow(Totem totem)
	{
		totemEditDlg.totem = totem;
		purchaseGacha.reset();
		totemEditDlg.show();
		while (!leaving)
		{
			if (purchaseGacha.isOn())
			{
				purchaseGacha.reset();
				// The gacha page supplies the draw id and the count the player chose.
				yield return StartCoroutine(drawFlow(totemEditDlg.gachaPage.drawID, totemEditDlg.gachaPage.drawCount));
			}
			yield return null;
		}
		totemEditDlg.hide();
		// The totem's avatar is refreshed after its dialog hides.
		totem.updateAvatar();
	}

	/// <summary>
	/// A summon the gacha page asked for: a soul gem offer confirms its cost in the soul gem
	/// dialog (or, short of soul gems, offers the store), others in a yes/no one; the totem dialog hides during the summon and returns
	/// afterwards, the items drawn shown between.
	/// </summary>
	IEnumerator drawFlow(int drawID, int count)
	{
		// A count of 1 pays cost, any other count pays batchCost; for example a draw of 10 pays
		// batchCost.
		DrawData draw = dbManager.drawSettings[drawID];
		int cost = count == 1 ? draw.cost : draw.batchCost;
		// The confirm text takes count and cost as its format arguments.
		string text = string.Format(dbManager.localeString("dialogs", "gacha", "confirm"), count, cost);
		int ok = -1;
		if (draw.resourceType == (int)DatabaseManager.ItemType.soulGem && dbManager.tribeInfo.soulGem < cost)
		{
			// Short of soul gems, a yes leads to the store's soul gem page.
			yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem), x => { ok = x; }));
			// A yes pushes the store's cash page and turns next on, so the totem flow's leaving
			// check ends it and endControlFlow opens the store.
			if (ok == YesNoDialog.yes)
			{
				windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
				next.turnOn();
			}
			yield break;
		}
		if (draw.resourceType == (int)DatabaseManager.ItemType.soulGem)
			yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(text, cost, x => { ok = x; }));
		else
			yield return StartCoroutine(SystemDialog.yesNoDialog(text, x => { ok = x; }));
		// Any answer but 1 stops here, which includes the -1 left when no answer came.
		if (ok != 1)
			yield break;
		// The totem dialog is hidden during the draw and shown again at the end, also when no
		// items came back.
		totemEditDlg.hide();
		List<ItemInfoObject> items = null;
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.drawGacha(drawID, count, x => { items = x; }));
		SystemDialog.hideConnectingSplash();
		if (items != null)
		{
			// Each drawn item becomes one line of its name and amount, such as a name followed by
			// x3.
			List<string> got = items.ConvertAll(x => dbManager.getItemName(x.type) + " x" + x.amount);
			yield return StartCoroutine(SystemDialog.confirmDialog(string.Join("\n", got.ToArray()), string.Empty));
		}
		totemEditDlg.show();
	}

	/// <summary>
	/// One action runs per frame; the villager chosen on the page is read anew each frame.
	/// </summary>
	IEnumerator towerFlow(Tower tower)
	{
		TowerEditPage page = towerEditDlg.towerEditPage;
		page.setTower(tower);
		towerEditDlg.show();
		page.show();
		while (!leaving)
		{
			People people = page.activatedPeople;
			if (refillStamina.isOn())
			{
				refillStamina.reset();
				if (people != null)
					yield return StartCoroutine(dbManager.refillStamina(people));
				page.peopleInTowerScrollAdder.updateInfo();
			}
			else if (banish.isOn())
			{
				banish.reset();
				if (people != null)
					yield return StartCoroutine(banishPeople(people));
				page.peopleInTowerScrollAdder.updateInfo();
			}
			else if (showDetail.isOn())
			{
				showDetail.reset();
				if (people != null)
					yield return StartCoroutine(showPeopleDetail(people));
			}
			else if (unlockPeopleSlot.isOn())
			{
				unlockPeopleSlot.reset();
				yield return StartCoroutine(unlockLivingArea(tower));
				page.peopleInTowerScrollAdder.updateInfo();
			}
			else if (upgrade.isOn())
			{
				upgrade.reset();
				// The defence order is saved before upgrading, and again after the loop, so it is
				// saved on every way out of the flow.
				yield return StartCoroutine(page.saveDefenseSequence());
				yield return StartCoroutine(upgradeTower(tower));
				// exit is on, so after this flow endControlFlow clears the window stack.
				exit.turnOn();
				break;
			}
			else if (gotoShop.isOn())
			{
				// openShop turns next on, so the store opens once this flow has ended.
				openShop();
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(page.saveDefenseSequence());
		page.hide();
		towerEditDlg.hide();
	}

	/// <summary>
	/// Raises the tower one level when the tribe's level and resources allow it. The server may
	/// answer that the tower is damaged (a raid hit it); the village then shows the sync notice.
	/// </summary>
	IEnumerator upgradeTower(Tower tower)
	{
		SLGHouseManager slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();
		// When the tower cannot be upgraded, the player sees the cannotUpgrade notice and nothing
		// is sent.
		if (!slgHouseManager.isUpgradable(tower))
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "tower", "cannotUpgrade")));
			yield break;
		}
		// This local next is the next level's settings, not the trigger; a level 3 tower reads the
		// level 4 entry's wood and stone.
		HouseStaticInfoObject next = dbManager.houseSettings[tower.type][tower.level + 1];
		if (dbManager.tribeInfo.wood < next.requiredWood || dbManager.tribeInfo.stone < next.requiredStone)
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughResource")));
			yield break;
		}
		// The result callback is empty; the flow only waits for the upgrade to finish.
		yield return StartCoroutine(slgHouseManager.upgradeHouse(slgHouseManager.getSLGTower(tower), x => { }));
	}

	IEnumerator produceFlow(House house)
	{
		produceEditPage.setHouse(house);
		produceDlg.show();
		produceEditPage.show();
		while (!leaving)
		{
			if (gotoShop.isOn())
			{
				openShop();
				break;
			}
			if (unlockPeopleSlot.isOn())
			{
				unlockPeopleSlot.reset();
				yield return StartCoroutine(unlockLivingArea(house));
				// The page is set up again so it shows the new living place.
				produceEditPage.setHouse(house);
			}
			yield return null;
		}
		produceEditPage.hide();
		produceDlg.hide();
	}

	/// <summary>Buys the house's next living place with wood and stone, when the tribe's level allows it.</summary>
	IEnumerator unlockLivingArea(House house)
	{
		Dictionary<int, LivingAreaRequirement> needs;
		LivingAreaRequirement need;
		// The place to buy is one past the current size: a house with 2 places reads requirement 3
		// of its type; this next also hides the trigger.
		int next = house.dynamicData.livingAreaSize + 1;
		// No requirement for the type or that size ends silently, with nothing spent.
		if (!dbManager.livingAreaRequirements.TryGetValue((HouseType)house.type, out needs) || !needs.TryGetValue(next, out need))
			yield break;
		if (dbManager.tribeInfo.tribalLevel < need.requiredTribalLv || dbManager.tribeInfo.wood < need.requiredWood || dbManager.tribeInfo.stone < need.requiredStone)
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughResource")));
			yield break;
		}
		// Wood, stone and the size change locally before the server call, then mission progress is
		// recounted.
		dbManager.tribeInfo.wood -= need.requiredWood;
		dbManager.tribeInfo.stone -= need.requiredStone;
		house.dynamicData.livingAreaSize = next;
		yield return StartCoroutine(dbManager.upLivingArea(house.id, next));
		dbManager.missionCenter.updateMissionProgress();
	}

	// ---- post office -----------------------------------------------------------------
	/// <summary>Opens the mails one after another until none is left or the player closes one.</summary>
	IEnumerator mailFlow()
	{
		Mailbox mailbox = dbManager.mailbox;
		// Opening the post office clears the new-mail mark.
		mailbox.newMailArrives = false;
		while (!leaving && mailbox.mails.Count > 0)
		{
			// Each round reads the first key of the mailbox.
			int mailID = new List<int>(mailbox.mails.Keys)[0];
			int result = 0;
			yield return StartCoroutine(readMailDlg.open(mailID, x => result = x));
			// A result of 0 ends the loop, leaving that mail unreceived.
			if (result == 0)
				break;
			Mail mail = mailbox.mails[mailID];
			// A result of 1 adds the mail's gift items to the tribe and, for a help event mail,
			// the friend points.
			if (result == 1)
			{
				Gift gift = mailbox.gifts.Find(x => x.messageID == mailID);
				if (gift != null)
				{
					foreach (ItemInfoObject item in gift.item)
						item.addToTribe(dbManager.tribeInfo);
				}
				if (mail.type == (int)Mailbox.MailType.helpEvent)
					dbManager.tribeInfo.addFriendlyPoint(dbManager.friendFinishYourEventFriendPoint);
			}
			// The server is told whether the mail was accepted; deleting it afterwards lets the
			// next round pick another key.
			yield return StartCoroutine(dbManager.receiveMail(mailID, result == 1));
			mailbox.deleteMail(mailID);
			dbManager.updateMemberData();
		}
		// Turned on for every way out, so the stack is cleared afterwards.
		exit.turnOn();
	}

	// ---- choose building ------------------------------------------------------
	IEnumerator chooseBuildingFlow(bool animated)
	{
		chooseBuildingDlg.open(animated);
		while (!leaving)
		{
			if (buy.isOn())
			{
				buy.reset();
				chooseBuildingDlg.close();
				// An expand sign skips this check because buySpace checks its own wood and stone.
				if (!(target is ExpandSign) && chooseBuildingDlg.availableType == ChooseBuildingDisplay.notEnoughResources)
				{
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughResource")));
				}
				else if (target is BuildZooSign)
				{
					yield return StartCoroutine(tribalManager.zooManager.startBuilding());
				}
				else if (target is Tower)
				{
					SLGHouseManager slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();
					slgHouseManager.startBuilding(slgHouseManager.getSLGTower((Tower)target), chooseBuildingDlg.result);
				}
				else
				{
					// Only an expand sign reaches this branch, given what flowControl sends here.
					yield return StartCoroutine(buySpace());
				}
				// After any buy the flow ends through exit, clearing the stack.
				exit.turnOn();
				break;
			}
			yield return null;
		}
		chooseBuildingDlg.close();
	}

	/// <summary>Pays for the next house slot and reports it; the village gets its new space.</summary>
	IEnumerator buySpace()
	{
		HouseManager houseManager = tribalManager.houseManager;
		LivingAreaRequirement need;
		// The requirement is keyed by the slot count after the purchase: with 5 towers, entry 6 is
		// read.
		if (!dbManager.spaceRequirement.TryGetValue(houseManager.towers.Count + 1, out need))
			yield break;
		if (dbManager.tribeInfo.wood < need.requiredWood || dbManager.tribeInfo.stone < need.requiredStone)
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughResource")));
			yield break;
		}
		// Resources are taken and the space house added to the tribe before the tower is built in
		// the scene.
		dbManager.tribeInfo.wood -= need.requiredWood;
		dbManager.tribeInfo.stone -= need.requiredStone;
		HouseDynamicInfoObject space = new HouseDynamicInfoObject(0, (int)HouseType.space, 1, houseManager.getLastHousePositionID() + 1, (int)HouseProfitType.Space, 1, DatabaseManager.now, 0, 0,
		                                                          new int[0], new int[0], new int[0], false, -1);
		dbManager.tribeInfo.houses.Add(space);
		Tower tower = houseManager.instantiateTower(space);
		// Only a tower that was instantiated is added to the SLG managers and reported to the
		// server.
		if (tower != null)
		{
			tribalManager.GetComponent<SLGHouseManager>().appendSLGTower(tower);
			tribalManager.GetComponent<SLGpeopleManager>().expandSpace();
			// Started without waiting, so the flow goes on before the server answers.
			StartCoroutine(dbManager.startCreateHosue(tower));
		}
		dbManager.missionCenter.updateMissionProgress();
	}

	// ---- healing shrine --------------------------------------------------------
	IEnumerator healingShrineFlow(bool animated)
	{
		healingShrineDlg.open(animated);
		while (!leaving)
		{
			if (banish.isOn())
			{
				banish.reset();
				// The villager is found by the id the shrine dialog marked; an unknown id does
				// nothing but refresh the dialog.
				People people = dbManager.tribeInfo.people.Find(x => x.id == healingShrineDlg.activatedPeopleID);
				if (people != null)
					yield return StartCoroutine(banishPeople(people));
				healingShrineDlg.updateInfo();
			}
			else if (changePeopleDisplayType.isOn())
			{
				changePeopleDisplayType.reset();
				yield return StartCoroutine(healingShrineDlg.togglePatientListAnim());
			}
			else if (speedupHealing.isOn())
			{
				speedupHealing.reset();
				yield return StartCoroutine(speedUpHealing(healingShrineDlg.activatedSlotDisplay));
				healingShrineDlg.updateInfo();
			}
			else if (unlockPeopleSlot.isOn())
			{
				unlockPeopleSlot.reset();
				// This trigger only shows the unlock hint.
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "healingShrine", "unlockHint")));
			}
			else if (showDetail.isOn())
			{
				showDetail.reset();
				People people = dbManager.tribeInfo.people.Find(x => x.id == healingShrineDlg.activatedPeopleID);
				if (people != null)
					yield return StartCoroutine(showPeopleDetail(people));
			}
			else if (gotoShop.isOn())
			{
				openShop();
				break;
			}
			yield return null;
		}
		healingShrineDlg.close();
	}

	IEnumerator speedUpHealing(HealingShrineSlotDisplay slot)
	{
		if (slot == null)
			yield break;
		ProduceData data;
		if (!dbManager.tribeInfo.produceDataList.TryGetValue(slot.produceId, out data))
			yield break;
		// The healing ends at its start time plus the production time of its setting.
		int cost = speedUpCost(data.startProduceTime + dbManager.produceSetting[slot.produceId].produceTime);
		// A cost of 0 or less asks nothing and spends nothing.
		if (cost <= 0)
			yield break;
		int ok = -1;
		yield return StartCoroutine(confirmSpeedUp(cost, "healingShrine", x => ok = x));
		if (ok != 1)
			yield break;
		// Soul gems are taken locally before the server call.
		spendSoulGems(cost);
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.speedUpProduceResource(slot.produceId, cost));
		SystemDialog.hideConnectingSplash();
		// The start is moved back by the whole production time, so start plus time equals now and
		// the healing reads as done.
		data.startProduceTime = DatabaseManager.now - dbManager.produceSetting[slot.produceId].produceTime;
		slot.switchToCollect();
	}

	/// <summary>Soul gems that finish at once what ends at endTime: one per started ten minutes left.</summary>
	static int speedUpCost(long endTime)
	{
		// Times are in milliseconds; 90000 ms left becomes a span of 90 seconds.
		return DatabaseManager.speedUpSoulGemRate(new TimeSpan((endTime - DatabaseManager.now) * TimeSpan.TicksPerMillisecond));
	}

	/// <summary>
	/// The dialog that asks to spend the cost in soul gems, with the "confirmSpeedUpWithSoulgem" text
	/// of the building's dialog; answer gets 1 for yes. Short of soul gems, gotoShop turns on and
	/// nothing is asked.
	/// </summary>
	IEnumerator confirmSpeedUp(int cost, string building, Action<int> answer)
	{
		// Not an iterator: it runs when called, so the shop trigger is on at once, and the empty
		// enumerator makes the caller's wait end without calling answer, leaving its value at -1.
		if (dbManager.tribeInfo.soulGem >= cost)
			return SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", building, "confirmSpeedUpWithSoulgem"), cost, answer);
		gotoShop.turnOn();
		return new object[0].GetEnumerator();
	}

	void spendSoulGems(int cost)
	{
		// Also counts the cost toward the limited soul gem spending missions.
		dbManager.tribeInfo.soulGem -= cost;
		dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);
	}

	// ---- villager comparison (a newcomer) ----------------------------------------
	IEnumerator villagerComparisonFlow(bool animated, Villager newComer)
	{
		villagerComparisonDlg.open(animated, newComer);
		while (!leaving)
		{
			People people = villagerComparisonDlg.activatedPeople;
			if (refillStamina.isOn())
			{
				refillStamina.reset();
				if (people != null)
					yield return StartCoroutine(dbManager.refillStamina(people));
				villagerComparisonDlg.updateInfo();
			}
			else if (banish.isOn())
			{
				banish.reset();
				if (people != null)
					yield return StartCoroutine(banishPeople(people));
				villagerComparisonDlg.updateInfo();
			}
			else if (recall.isOn())
			{
				recall.reset();
				// A villager with no house of its kind with room stays where it is.
				if (people != null)
					recallToHouse(people);
				villagerComparisonDlg.updateInfo();
			}
			else if (gotoShop.isOn())
			{
				openShop();
				break;
			}
			yield return null;
		}
		villagerComparisonDlg.close();
	}

	// ---- dino lab, watchtower ---------------------------------------------------
	IEnumerator dinoLabFlow(bool animated)
	{
		// The skins the member owns are read anew each time the lab opens.
		yield return StartCoroutine(dbManager.readDinoSkin());
		dinoLabDlg.open(animated);
		while (!leaving)
		{
			if (info.isOn())
			{
				// The tapped skin opens in the skin browser, among the skins of its series.
				info.reset();
				// The store-like entry carries the chosen skin and series; next makes
				// endControlFlow open it.
				windowManager.Add("dinoDialogs", DinoDialogs.DinoDialogEntry.skinBrowser, dinoLabDlg.selectedSkinID, dinoLabDlg.selectedSeries);
				next.turnOn();
				break;
			}
			yield return null;
		}
		dinoLabDlg.close();
	}

	/// <summary>
	/// An empty zoo asks for a dino first: the dino list picks one that is free (not in a zoo, the
	/// house of chiefs or the arena, not exploring, not worn as a soul), it is placed on the plot and
	/// the zoo's dialog shows. Cancelling the list leaves the zoo empty.
	/// </summary>
	IEnumerator placeDinoFlow(Zoo zoo)
	{
		DinoListDialog list = windowManager.dinoDialogs.dinoListDialog;
		DinoFilter filter = new DinoFilter(DinoFilterType.notInZoo, DinoFilterType.notInHOC, DinoFilterType.notArena, DinoFilterType.undiscoverying, DinoFilterType.unequipped, DinoFilterType.notExpAndSoulDino);
		// The list is opened to select one dino, limited by the filter.
		windowManager.open("dinoDialogs", DinoDialogs.DinoDialogEntry.dinoList, DinoListDialog.DinoListDialogAction.select1, filter, dbManager.localeString("dialogs", "dinoList", "selectDino"), null);
		// The list runs in its own flow and leaves the zoo's entry on the stack.
		windowManager.popLastDialog();
		// Waits while the list's result is still -1.
		while (list.result == -1)
			yield return null;
		// Any result but 1, or an empty selection, leaves the zoo empty.
		if (list.result != 1 || list.selectedDino.Count == 0)
			yield break;
		// The chosen dino is marked as this zoo's locally before the zoo creates it.
		DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.id == list.selectedDino[0]);
		dino.dinoZooID = zoo.id;
		yield return StartCoroutine(zoo.createDino(dino.id));
		zooEditDlg.zoo = zoo;
		yield return StartCoroutine(showUntilLeave(zooEditDlg));
	}

	IEnumerator watchtowerFlow(bool animated)
	{
		watchtowerDlg.open(animated);
		// The dinos already out exploring stand in their zones.
		yield return StartCoroutine(watchtowerDlg.instantiateExploreDino());
		while (!leaving)
		{
			if (startExplore.isOn())
			{
				startExplore.reset();
				ExploreDisplay display = watchtowerDlg.curExploreDisplay;
				if (display != null && display.discovery != null)
				{
					Discovery discovery = display.discovery;
					// The first dino at or above the dialog's level that is not exploring
					// (discoverId below 0) is sent; with none, nothing is sent.
					DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.level >= watchtowerDlg.dinoLevel && x.discoverId < 0);
					if (dino != null)
					{
						SystemDialog.showConnectingSplash(0.1f);
						yield return StartCoroutine(dbManager.startExplore(discovery.id, dino.id, 1));
						SystemDialog.hideConnectingSplash();
						// The local records change only after the server call returns.
						discovery.dinoID = dino.id;
						dino.discoverId = discovery.id;
						discovery.startTime = DatabaseManager.now;
						yield return StartCoroutine(watchtowerDlg.instantiateExploreDino());
					}
					watchtowerDlg.updateInfo();
				}
			}
			else if (endExplore.isOn())
			{
				yield return StartCoroutine(collectExplore(watchtowerDlg.curExploreDisplay, false));
			}
			else if (speedUpExplore.isOn())
			{
				yield return StartCoroutine(collectExplore(watchtowerDlg.curExploreDisplay, true));
				// Short of soul gems, confirmSpeedUp turned gotoShop on, so the store opens.
				if (gotoShop.isOn())
				{
					openShop();
					break;
				}
			}
			else if (upDiscoveryLv.isOn())
			{
				Discovery discovery = watchtowerDlg.curExploreDisplay.discovery;
				SystemDialog.showConnectingSplash(0.1f);
				yield return StartCoroutine(dbManager.upDiscoveryLv(discovery.id));
				SystemDialog.hideConnectingSplash();
				// The zone's level rises by one and its exp restarts at 0 locally.
				discovery.level++;
				discovery.exp = 0;
				watchtowerDlg.updateInfo();
			}
			yield return null;
		}
		watchtowerDlg.close();
	}

	IEnumerator evoWorkshopFlow(EvoWorkshop workshop, bool animated)
	{
		evoWorkshopDlg.open(animated);
		while (!leaving)
		{
			// The selected production slot is read anew each frame.
			TribalInfoObject.EvoItemProductionInfo info = evoWorkshopDlg.selected;
			if (produceEvoItem.isOn())
			{
				SystemDialog.showConnectingSplash(0.1f);
				yield return StartCoroutine(dbManager.produceEvoItem(info.id, (int)ResourceType.Coin));
				SystemDialog.hideConnectingSplash();
				info.resourceType = (int)ResourceType.Coin;
				info.startTime = DatabaseManager.now;
			}
			else if (collectEvoItem.isOn())
			{
				yield return StartCoroutine(workshop.harvest());
			}
			else if (speedUpEvoItem.isOn())
			{
				// The cost runs from now to the slot's done time.
				int cost = speedUpCost(EvoWorkshop.doneTime(info));
				int ok = -1;
				yield return StartCoroutine(confirmSpeedUp(cost, "evoWorkshop", x => ok = x));
				// confirmSpeedUp turns gotoShop on when soul gems are short; the store then opens
				// in place of spending.
				if (gotoShop.isOn())
				{
					openShop();
					break;
				}
				if (ok == 1)
				{
					spendSoulGems(cost);
					SystemDialog.showConnectingSplash(0.1f);
					yield return StartCoroutine(dbManager.speedUpHarvestEvoItem(info.id, cost));
					SystemDialog.hideConnectingSplash();
					workshop.collect(info);
				}
			}
			yield return null;
		}
		evoWorkshopDlg.hide();
	}

	/// <summary>
	/// Ends a zone's exploration, once its time is up or at once for soul gems: the dino comes back,
	/// and the rewards dialog shows the gifts and the exp the zone gains, and adds the gifts.
	/// </summary>
	IEnumerator collectExplore(ExploreDisplay display, bool speedUp)
	{
		Discovery discovery = display.discovery;
		ItemInfoObject[] gifts = null;
		if (speedUp)
		{
			int cost = speedUpCost(display.exploreEndTime);
			int ok = -1;
			yield return StartCoroutine(confirmSpeedUp(cost, "watchTower", x => ok = x));
			if (ok != 1)
				yield break;
			SystemDialog.showConnectingSplash(0.1f);
			// Soul gems are taken only when the server returned gifts.
			yield return StartCoroutine(dbManager.speedupExplore(discovery.id, discovery.dinoID, cost, x => gifts = x));
			if (gifts != null)
				spendSoulGems(cost);
		}
		else
		{
			SystemDialog.showConnectingSplash(0.1f);
			yield return StartCoroutine(dbManager.endExplore(discovery.id, discovery.dinoID, x => gifts = x));
		}
		// Reached by both paths, so the splash hides either way.
		SystemDialog.hideConnectingSplash();
		// Without gifts the dino and zone stay as they were.
		if (gifts == null)
			yield break;
		// discoverId -1 marks the dino free again, as watchtowerFlow tests.
		DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.id == discovery.dinoID);
		if (dino != null)
			dino.discoverId = -1;
		discovery.dinoID = -1;
		discovery.startTime = 0;
		yield return StartCoroutine(watchtowerDlg.instantiateExploreDino());
		watchtowerDlg.updateInfo();
		// The rewards dialog gets the zone setting's exploration exp along with the gifts.
		yield return StartCoroutine(exploreRewardsDlg.open(gifts, display.getSetting().exploreExp, discovery));
		watchtowerDlg.updateInfo();
	}

	// ---- shared actions --------------------------------------------------------------
	/// <summary>Asks, then sends the villager away: it leaves its house and the tribe.</summary>
	IEnumerator banishPeople(People people)
	{
		int ok = -1;
		yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "barrack", "kickOutConfirm"), people.nickname), x => ok = x));
		if (ok != YesNoDialog.yes)
			yield break;
		SLGHouseManager slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();
		// A null house moves the villager out of its house and the tribe.
		slgHouseManager.movePeople(people, null);
	}

	/// <summary>Moves the villager into the first house of its kind with room.</summary>
	void recallToHouse(People people)
	{
		// The first living place whose type equals the villager's kind, not upgrading and below
		// capacity, takes it.
		foreach (House house in tribalManager.houseManager.livingPlaces)
		{
			if (house.type == (int)people.livesIn && !house.isInConstruction && house.peopleInHouse.Count < house.maxCapacity)
			{
				tribalManager.GetComponent<SLGHouseManager>().movePeople(people, house);
				return;
			}
		}
	}

	IEnumerator showPeopleDetail(People people)
	{
		string text = people.nickname + "<p>" + dbManager.localeString("profession", people.profession.ToString(), "name")
			+ "<p>HP " + people.hp + "  DPS " + people.dps + "<p>" + people.productivity + " / " + people.luck;
		yield return StartCoroutine(SystemDialog.textInfoDialog(text));
	}

	void openShop()
	{
		// gotoShop is reset so it does not fire again; the shop entry is pushed and next makes
		// endControlFlow open it.
		gotoShop.reset();
		windowManager.Add("storeDialogs", new object[] { StoreDialogs.StoreDialogEntry.shop });
		next.turnOn();
	}
}
