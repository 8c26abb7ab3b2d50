/*
 * Routes requests to open dino-related dialogs and runs each dialog session as a coroutine. The
 * dialogs are created on first use. open reads a DinoDialogEntry from the first parameter and
 * starts the matching flow. Each flow resets the triggers it polls, calls startControlFlow, opens
 * its dialog, and polls triggers once per frame until one branch breaks out; it then closes or
 * hides the dialog and calls endControlFlow. endControlFlow reads the shared next, back and exit
 * triggers to decide how the WindowManager stack moves on. initialize must run before any flow,
 * because the flows depend on the manager references, the full-screen collider and the blocker it
 * sets up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Several flows move on by adding an entry keyed "dinoDialogs" to the window manager, so one flow
/// can lead into another of this class's flows.
/// </summary>
public class DinoDialogs : DialogEntries
{
	// basic dialogs
	private DinoInfoDialog _dinoInfoDialog;
	/// <summary>
	/// Each backing field stays null until its property first builds the dialog; after that the
	/// same instance is reused for every later session.
	/// </summary>
	private DinoListDialog _dinoListDialog;
	private DinoLevelingDialog _dinoLevelingDialog;
	private RuneEditDialog _runeEditDialog;
	private DinoEvoluteDialog _dinoEvoluteDialog;
	private DinoGrowingDialog _dinoGrowingDialog;
	private BattleItemSelectDialog _itemEditDialog;
	private SkinBrowseDialog _skinBrowserDialog;
	private SkinEquipDialog _skinEquipDialog;
	private SoulEquipDialog _soulEquipDialog;
	private DinoPromoteDialog _dinoPromoteDialog;
	private WarriorSelectionDialog _warriorSelectionDialog;
	private ArenaDinoInfoDialog _arenaDinoInfoDialog;
	private SelectSoulBoneSetDialog _selectSoulBoneSetDialog;
	private SoulBoneEditDialog _soulBoneEditDialog;
	private SellSoulBoneDialog _sellSoulBoneDialog;

    /// <summary>
    /// Uses z -2.5 instead of the -0.1 used by most dialogs here. It is opened on top of the dino
    /// list while the list stays open.
    /// </summary>
    public DinoInfoDialog dinoInfoDialog {
		get {
			if (_dinoInfoDialog == null) {
				// The as cast gives null if the created dialog is not a DinoInfoDialog. The field
				// then stays null, and the next access calls create again.
				_dinoInfoDialog = UIDialog.create("UI/DinoDialog/DinoInfoDialog", this, new Vector3(0f, -0.2f, -2.5f)) as DinoInfoDialog;
			}
			return _dinoInfoDialog;
		}
	}
	
	/// <summary>
	/// The list dialog also hosts tribute selection. selectTributeDialogFlowControl reads its
	/// result and selectedDino after the list flow ends.
	/// </summary>
	public DinoListDialog dinoListDialog {
		get {
			if (_dinoListDialog == null) {
				_dinoListDialog = UIDialog.create("UI/DinoDialog/DinoListDialog", this, new Vector3(0f, -0.2f, -0.1f)) as DinoListDialog;
			}
			return _dinoListDialog;
		}
	}
	
	public DinoLevelingDialog dinoLevelingDialog {
		get {
			if (_dinoLevelingDialog == null) {
				_dinoLevelingDialog = UIDialog.create("UI/DinoDialog/DinoLevelingDialog", this, new Vector3(0f, -0.2f, -0.1f)) as DinoLevelingDialog;
			}
			return _dinoLevelingDialog;
		}
	}
	
	public RuneEditDialog runeEditDialog {
		get {
			if (_runeEditDialog == null) {
				_runeEditDialog = UIDialog.create("UI/DinoDialog/RuneEditDialog", this, new Vector3(0f, -0.2f, -0.1f)) as RuneEditDialog;
			}
			return _runeEditDialog;
		}
	}
	
	public DinoEvoluteDialog dinoEvoluteDialog {
		get {
			if (_dinoEvoluteDialog == null) {
				_dinoEvoluteDialog = UIDialog.create("UI/DinoDialog/DinoEvoluteDialog", this, new Vector3(0f, -0.2f, -0.1f)) as DinoEvoluteDialog;
			}
			return _dinoEvoluteDialog;
		}
	}
	
	public DinoGrowingDialog dinoGrowingDialog {
		get {
			if (_dinoGrowingDialog == null) {
				_dinoGrowingDialog = UIDialog.create("UI/DinoDialog/DinoGrowingDialog", this, new Vector3(0f, -0.2f, -0.1f)) as DinoGrowingDialog;
			}
			return _dinoGrowingDialog;
		}
	}
	
	public BattleItemSelectDialog itemEditDialog {
		get {
			if (_itemEditDialog == null) {
				_itemEditDialog = UIDialog.create("UI/DinoDialog/BattleItemSelection", this, new Vector3(0f, -0.2f, -0.1f)) as BattleItemSelectDialog;
			}
			return _itemEditDialog;
		}
	}
	
	public SkinBrowseDialog skinBrowserDialog {
		get {
			if (_skinBrowserDialog == null) {
				_skinBrowserDialog = UIDialog.create("UI/DinoDialog/SkinBrowseDialog", this, new Vector3(0f, -0.2f, -0.1f)) as SkinBrowseDialog;
			}
			return _skinBrowserDialog;
		}
	}
	
	public SkinEquipDialog skinEquipDialog {
		get {
			if (_skinEquipDialog == null) {
				_skinEquipDialog = UIDialog.create("UI/DinoDialog/SkinEquipDialog", this, new Vector3(0f, -0.2f, -0.1f)) as SkinEquipDialog;
			}
			return _skinEquipDialog;
		}
	}
	
	public SoulEquipDialog soulEquipDialog {
		get {
			if (_soulEquipDialog == null) {
				_soulEquipDialog = UIDialog.create("UI/DinoDialog/SoulEquipDialog", this, new Vector3(0f, -0.2f, -0.1f)) as SoulEquipDialog;
			}
			return _soulEquipDialog;
		}
	}
	
	public DinoPromoteDialog dinoPromoteDialog {
		get {
			if (_dinoPromoteDialog == null) {
				_dinoPromoteDialog = UIDialog.create("UI/DinoDialog/DinoPromoteDialog", this, new Vector3(0f, -0.2f, -0.1f)) as DinoPromoteDialog;
			}
			return _dinoPromoteDialog;
		}
	}
	
	public WarriorSelectionDialog warriorSelectionDialog {
		get {
			if (_warriorSelectionDialog == null) {
				_warriorSelectionDialog = UIDialog.create("UI/DinoDialog/WarriorSelection", this, new Vector3(0f, -0.2f, -0.1f)) as WarriorSelectionDialog;
			}
			return _warriorSelectionDialog;
		}
	}
	
	/// <summary>
	/// Shares the -2.5 depth of dinoInfoDialog because it is opened from the same place in the list
	/// flow, for dinos whose staticDataID is from 501 to 900.
	/// </summary>
	public ArenaDinoInfoDialog arenaDinoInfoDialog {
		get {
			if (_arenaDinoInfoDialog == null) {
				_arenaDinoInfoDialog = UIDialog.create("UI/DinoDialog/ArenaDinoInfoDialog", this, new Vector3(0f, -0.2f, -2.5f)) as ArenaDinoInfoDialog;
			}
			return _arenaDinoInfoDialog;
		}
	}

	/// <summary>
	/// The three soul bone dialogs use y 0 and z -2.5, unlike the y -0.2 used by the others.
	/// </summary>
	public SelectSoulBoneSetDialog selectSoulBoneSetDialog {
		get {
			if (_selectSoulBoneSetDialog == null) {
				_selectSoulBoneSetDialog = UIDialog.create("UI/DinoDialog/SelectSoulBoneSetDialog", this, new Vector3(0f, 0f, -2.5f)) as SelectSoulBoneSetDialog;
			}
			return _selectSoulBoneSetDialog;
		}
	}

	public SoulBoneEditDialog soulBoneEditDialog {
		get {
			if (_soulBoneEditDialog == null) {
				_soulBoneEditDialog = UIDialog.create("UI/DinoDialog/SoulBoneEditDialog", this, new Vector3(0f, 0f, -2.5f)) as SoulBoneEditDialog;
			}
			return _soulBoneEditDialog;
		}
	}

	public SellSoulBoneDialog sellSoulBoneDialog {
		get {
			if (_sellSoulBoneDialog == null) {
				_sellSoulBoneDialog = UIDialog.create("UI/DinoDialog/SellSoulBoneDialog", this, new Vector3(0f, 0f, -2.5f)) as SellSoulBoneDialog;
			}
			return _sellSoulBoneDialog;
		}
	}

    /// <summary>
    /// Supplied as the first element of open's param array. It selects the flow coroutine and fixes
    /// how the remaining elements are cast. Entries with no case in open's switch start nothing.
    /// </summary>
    public enum DinoDialogEntry {
		dinoList,
		evolute,
		leveling,
		selectTribute,
		runeEdit,
		detail,
		growing,
		itemEdit,
		skinBrowser,
		skinEquip,
		soulEquip,
		promote,
		warriorEdit,
		selectSoulBoneSet,
		soulBone,
		sellSoulBoneDialog
	}
	
	/// <summary>
	/// next, back and exit are the shared outcome flags. startControlFlow resets all three, and
	/// whichever is on when a flow ends tells endControlFlow how to move the window stack.
	/// </summary>
	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	/// <summary>
	/// The remaining triggers are action signals, each polled by one or more flows. They are
	/// public, so the dialogs can be wired to turn them on.
	/// </summary>
	public CoroutineUtility.Trigger dinoInfo = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger dinoListConfirm = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger sellDino = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger locateDino = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger buyDinoPackage = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger selectTributeDino = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger confirmLeveling = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger gotoShop = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger confirmEvolute = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger confirmGrowing = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger purchaseSlot = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger purchaseSkin = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger equipSkin = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger setRecommend = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger buySoulSlot = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger speedUpEquipCD = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger refillStamina = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger recallVillager = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger showDetail = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger changePeopleDisplayType = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger editSoulBoneSet = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger equipSoulBoneSet = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger buySoulBoneSet = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger shop = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger sellSoulBone = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger goBackToArenaZoo = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger enhance = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger equipSoulBone = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger disequipSoulBone = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger sell = new CoroutineUtility.Trigger();

	/// <summary>
	/// These manager references are null until initialize fills them, so no flow can run before
	/// that call.
	/// </summary>
	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	private HouseManager houseManager;
	private ZooManager zooManager;
	private WindowManager windowManager;
	private CameraControl cameraCtrl;
	private AnimationManager animManager;
	/// <summary>
	/// The blocker is moved in front of the camera by enableBlocker and parked by disableBlocker.
	/// initialize wires its listener to swallow every touch kind.
	/// </summary>
	public Transform blocker;

	/// <summary>
	/// Set by startControlFlow and cleared by endControlFlow. While it is true, open ignores every
	/// request, so only one flow runs at a time.
	/// </summary>
	private bool flowControlInAction = false;

	/// <summary>
	/// A full-screen collider that is enabled only while a flow runs. initialize turns it into the
	/// source of the exit trigger.
	/// </summary>
	public Collider2D collider2D { get; private set; }
	/// <summary>
	/// Looks up the managers, sizes the box collider to the full screen, and wires its tap and
	/// press-end events to exit. It then hooks all six event kinds of the blocker to the
	/// UIEventListener block handlers and parks the blocker.
	/// </summary>
	public void initialize ()
	{
		dbManager = DatabaseManager.getRuntime ();
		tribalManager = GameObject.Find ("Managers").GetComponent<TribalManager> ();
		houseManager = GameObject.Find ("Managers").GetComponent<HouseManager> ();
		zooManager = GameObject.Find ("Managers").GetComponent<ZooManager> ();
		windowManager = WindowManager.getRuntime ();
		cameraCtrl = CameraControl.getRuntime ();
		animManager = GameObject.Find ("AnimationLayer").GetComponent<AnimationManager> ();
		
		// The collider is disabled right after setup, so touches only reach it between
		// startControlFlow and endControlFlow.
		UIEventListener.setToFullScreen (GetComponent<BoxCollider2D> ());
		collider2D = GetComponent<Collider2D> ();
		collider2D.enabled = false;
		
		UIEventListener coll = GetComponent<UIEventListener> ();
		// A tap or press end on the full-screen collider turns exit on. The running flow sees this
		// on its next poll and leaves through the exit path.
		coll.OnTapDelegateList += exit.turnOn;
		coll.OnPressEndDelegateList += exit.turnOn;
		
		// The same variable is reused for the blocker's listener. Each blocking handler is
		// attached to the matching event so that nothing behind the blocker receives input.
		coll = blocker.GetComponent<UIEventListener> ();
		coll.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		coll.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		coll.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		coll.OnTapDelegateList += UIEventListener.blockTapEvent;
		coll.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		coll.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
		disableBlocker ();
	}

	/// <summary>
	/// Entry point used by the window system. param[0] picks the flow, and each case fixes the
	/// types of the following elements, e.g. dinoList needs an action, a DinoFilter, a description
	/// string and an int[] of preselected ids. Direct casts throw if an element has another type;
	/// as casts yield null instead.
	/// </summary>
	public override void open (params object[] param)
	{
		// A request that arrives while another flow is active is dropped silently rather than
		// queued.
		if (flowControlInAction) {
			return;
		}

		// A null or empty param array starts nothing.
		if (param != null && param.Length > 0) {
			switch ((DinoDialogEntry)param [0]) {
			case DinoDialogEntry.dinoList:
				StartCoroutine (dinoListDialogFlowControl ((DinoListDialog.DinoListDialogAction)param [1], (DinoFilter)param [2], (string)param [3], (int[])param [4]));
				break;
			case DinoDialogEntry.leveling:
				StartCoroutine (dinoLevelingDialogFlowControl (param [1] as DinoDynamicInfoObject, (int[])param [2]));
				break;
			case DinoDialogEntry.selectTribute:
				StartCoroutine (selectTributeDialogFlowControl (param [1] as DinoDynamicInfoObject, (int[])param [2]));
				break;
			case DinoDialogEntry.runeEdit:
				StartCoroutine (runeEditDialogFlowControl (param [1] as DinoDynamicInfoObject, param [2] as RuneFilter));
				break;
			case DinoDialogEntry.evolute:
				StartCoroutine (dinoEvoluteDialogFlowControl (param [1] as Zoo));
				break;
			case DinoDialogEntry.growing:
				StartCoroutine (dinoGrowingDialogFlowControl (param [1] as Zoo));
				break;
			case DinoDialogEntry.itemEdit:
				StartCoroutine (itemEditDialogFlowControl (param [1] as DinoDynamicInfoObject));
				break;
			case DinoDialogEntry.skinBrowser:
				StartCoroutine (skinBrowserFlowControl ((int)param [1], (int[])param [2]));
				break;
			case DinoDialogEntry.skinEquip:
				StartCoroutine (skinEquipDialogFlowControl (param [1] as Zoo));
				break;
			case DinoDialogEntry.soulEquip:
				// The soul equip target is passed through as a plain object, and
				// SoulEquipDialog.open receives it unchanged.
				StartCoroutine (soulEquipDialogFlowControl (param [1]));
				break;
			case DinoDialogEntry.promote:
				StartCoroutine (dinoPromoteDialogFlowControl ((int)param [1], (bool)param [2]));
				break;
			case DinoDialogEntry.warriorEdit:
				StartCoroutine (warriorSelectionDialogFlowControl (param [1] as DinoDynamicInfoObject));
				break;
			case DinoDialogEntry.selectSoulBoneSet:
				StartCoroutine (selectSoulBoneSetDialogFlowControl ((bool)param [1]));
				break;
			case DinoDialogEntry.soulBone:
				StartCoroutine (soulBoneEditDialogFlowControl (param [1] as SoulBoneSet, (bool)param [2]));
				break;
			case DinoDialogEntry.sellSoulBoneDialog:
				StartCoroutine (sellSoulBoneDialogFlowControl ((bool)param [1]));
				break;
            }	
		}
	}

	/// <summary>
	/// Must be paired with endControlFlow in every flow that calls it. It clears the shared outcome
	/// flags, marks a flow as active, enables the full-screen collider, hides the navigation bars
	/// and shows the camera filter at -5.
	/// </summary>
	private void startControlFlow ()
	{
		next.reset ();
		back.reset ();
		exit.reset ();
		flowControlInAction = true;
		collider2D.enabled = true;

		windowManager.hideNaviBars ();
		cameraCtrl.showFilter (-5);
	}

	/// <summary>
	/// Undoes startControlFlow, then moves the window stack by priority: next beats back, and back
	/// beats exit. If none is on, as after a list confirmation, the stack is left untouched.
	/// </summary>
	private void endControlFlow ()
	{
		flowControlInAction = false;
		collider2D.enabled = false;

		cameraCtrl.hideFilter ();
		
		// Flows that turn next on first add a new entry, so opening the last dialog shows that new
		// entry.
		if (next.isOn ()) {
			windowManager.openLastDialog ();	
		} else if (back.isOn ()) {
			// back drops the current entry and reopens the one below it.
			windowManager.popLastDialog ();
			windowManager.openLastDialog ();
		} else if (exit.isOn ()) {
			// exit empties the stack. The last dialog is reopened only if the window manager still
			// reports something showing.
			windowManager.clearStack ();
			if (windowManager.isShowing ()) {
				windowManager.openLastDialog ();
			}
		}

		// The navigation bars return only once no window is left showing.
		if (!windowManager.isShowing ()) {
			windowManager.showNaviBars ();
		}
	}

	/// <summary>
	/// Runs the dino list. It handles info, release, locate and storage-purchase requests inside
	/// the loop. Confirm, back and exit end the loop, and so do locate or purchase paths that hand
	/// over to another dialog.
	/// </summary>
	IEnumerator dinoListDialogFlowControl (DinoListDialog.DinoListDialogAction action, DinoFilter dinoFilter, string desc, int[] selectedDinoIDs)
	{
		dinoInfo.reset ();
		dinoListConfirm.reset ();
		sellDino.reset ();
		buyDinoPackage.reset ();

		startControlFlow ();
		// The window manager's animationTrigger state is passed as the dialog's first argument.
		dinoListDialog.open (windowManager.animationTrigger.isOn (), action, dinoFilter, desc, selectedDinoIDs);
		while (true) {
			if (dinoInfo.isOn ()) {
				// The info dialog runs inside this loop by yielding to its coroutine, so the list
				// stays open underneath. The filter is raised to -6 for it and restored to -5
				// afterwards.
				DinoDynamicInfoObject dio = dinoListDialog.dinoInfo;
				
				cameraCtrl.showFilter (-6);
				// Static ids 501 to 900 use the arena info dialog. For example, 650 and 900 go to
				// the arena view and 901 goes to the normal one.
				if (dio.staticDataID > 500 && dio.staticDataID <= 900) {
					yield return StartCoroutine (arenaDinoInfoDialog.open (dio));
				} else {
					yield return StartCoroutine (dinoInfoDialog.open (dio));
				}
				cameraCtrl.showFilter (-5);
			} else if (sellDino.isOn ()) {
				// Release acts on the first id in the list's selection.
				DinoDynamicInfoObject dio = dbManager.tribeInfo.dinos.Find (x => x.id == dinoListDialog.selectedDino [0]);
				string dinoName = dbManager.localeString ("dinos", dio.staticDataID, "name");
				int ok = -1;

				// The dino counts as equipping when any equipDinoIds entry is above zero.
				bool isEquipping = false;
				foreach (int i in dio.equipDinoIds) {
					if (i > 0) {
						isEquipping = true;
						break;
					}
				}

				// The confirmation text is chosen from two facts. Equipping and in a zoo gives
				// confirm4, equipping only gives confirm3, in a zoo only gives confirm1, and
				// neither gives confirm2.
				if (isEquipping && dio.dinoZooID > 0) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "dinoInfo", "release", "confirm4"), dinoName), x => ok = x));
				} else if(isEquipping){
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "dinoInfo", "release", "confirm3"), dinoName), x => ok = x));
				} else if (dio.dinoZooID > 0) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "dinoInfo", "release", "confirm1"), dinoName), x => ok = x));
				} else {
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "dinoInfo", "release", "confirm2"), dinoName), x => ok = x));
				}

				// On yes, the local state is updated first, in this order: the dino is removed
				// from its zoo, then its souls and villager are released, then it is dropped from
				// the tribe list. The server release is started without waiting, and the selection
				// is cleared before the list refreshes.
				if (ok == YesNoDialog.yes) {
					if (dio.dinoZooID > 0) {
						tribalManager.zooManager.zoos.Find (x => x.id == dio.dinoZooID).removeDino ();
					}
					if (isEquipping) {
						dio.releaseSoul ();
					}
					dio.releaseVillager ();
					dbManager.tribeInfo.dinos.Remove (dio);
					StartCoroutine (DBCreleaseDinoExt.releaseDino (dbManager, dio.id));
					dinoListDialog.selectedDino.Clear ();
					dinoListDialog.updateInfo ();
				}
			} else if (locateDino.isOn ()) {
				// Locating searches in order: the arena zoo for the attacker or defender, the
				// dino's own zoo, the house of chiefs, a tower holding it as a soul, and finally a
				// host dino that equips it. The first hit adds the matching window entry and ends
				// the flow with next.
				DinoDynamicInfoObject dio = dbManager.tribeInfo.dinos.Find (x => x.id == dinoListDialog.selectedDino [0]);
				Zoo targetZoo = null;
				if (dio.id == dbManager.tribeInfo.arenaAttackerDinoId || dio.id == dbManager.tribeInfo.arenaDefenderDinoId) {
					targetZoo = zooManager.ArenaZoo;
				} else {
					targetZoo = zooManager.zoos.Find (x => x.id == dio.dinoZooID);
				}
				if (targetZoo != null) {
					windowManager.Add ("houseDialogs", targetZoo);
					next.turnOn ();
					// This break leaves the polling loop, not just the if, so the list closes and
					// endControlFlow opens the added entry.
					break;
				} else if (houseManager.houseOfChiefs != null && dio.isInHOC) {
					windowManager.Add (WindowManager.Portal.houseOfChiefs);
					next.turnOn ();
					break;
				} else {
					Tower towerContainsDino = houseManager.getHouseBySoul(dio.id);
					if(towerContainsDino != null)
					{
						windowManager.Add ("houseDialogs", towerContainsDino);
						next.turnOn ();
						break;
					}
					else 
					{
						DinoDynamicInfoObject hostDino = null;
						// The inner break at the match only leaves the inner loop. The outer scan
						// goes on, so the last host found is the one kept.
						foreach (DinoDynamicInfoObject x in tribalManager.tribe.dinos) {
							foreach (int id in x.equipDinoIds) {
								if (id == dio.id) {
									hostDino = x;
									break;
								}
							}
						}
						if (hostDino != null) {

							string dinoName = dbManager.localeString ("dinos", dio.staticDataID, "name");
							string targetName = dbManager.localeString ("dinos", hostDino.staticDataID, "name");
							// A host in a zoo that has a discoverId above zero only gets a notice.
							// A host in a zoo that is not exploring sends the user to that zoo,
							// and a host outside any zoo gets the backpack notice.
							if (hostDino.dinoZooID > 0) {
								if(hostDino.discoverId > 0)
								{
									yield return StartCoroutine (SystemDialog.confirmDialog (string.Format (dbManager.localeString ("dialogs", "dinoInfo", "onExploreDino"), dinoName, targetName)));
								}
								else
								{
									targetZoo = zooManager.zoos.Find (x => x.id == hostDino.dinoZooID);
									windowManager.Add ("houseDialogs", targetZoo);
									next.turnOn ();
									break;
								}
							} else {
								yield return StartCoroutine (SystemDialog.confirmDialog (string.Format (dbManager.localeString ("dialogs", "dinoInfo", "onBackpackDino"), dinoName, targetName)));
							}
						}
					}
				}			
			} else if (buyDinoPackage.isOn ()) {
				// Buying storage has three outcomes. At the space upper limit only a notice is
				// shown. Without enough soul gems the user may jump to the cash store. Otherwise a
				// spend confirmation follows.
				if (dbManager.tribeInfo.dinoLimit >= dbManager.dinoSpaceUpperLimit) {
					yield return StartCoroutine (SystemDialog.confirmDialog (dbManager.localeString ("dialogs", "shop", "gotDinoPackageLimit")));
				} else if (dbManager.tribeInfo.soulGem < dbManager.dinoSpaceCost) {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughSoulGem"), dbManager.dinoSpaceCost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
						next.turnOn ();
						break;
					}
				} else {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (dbManager.localeString ("dialogs", "shop", "confirmBuyDinoPackage"), dbManager.dinoSpaceCost, x => ok = x));
					// confirmSpendSoulgemDialog reports acceptance as 1 rather than through
					// YesNoDialog.yes.
					if (ok == 1) {
						// Soul gems drop by dinoSpaceCost and the limit rises by
						// dinoSpaceGrowthAmount; with a cost of 50 and a growth amount of 5, 200
						// gems and a limit of 40 become 150 and 45. The server call is started
						// without waiting.
						dbManager.tribeInfo.soulGem -= dbManager.dinoSpaceCost;
						dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, dbManager.dinoSpaceCost);
						dbManager.tribeInfo.dinoLimit += dbManager.dinoSpaceGrowthAmount;
						StartCoroutine (DBCaddDinoLimitExt.addDinoLimit (dbManager));
						dinoListDialog.updateInfo ();
					}
				} 
			} else if (dinoListConfirm.isOn ()) {
				// Confirm ends the loop with no outcome flag set, so endControlFlow leaves the
				// stack alone. The selection remains readable on the list dialog.
				break;
			} else if (back.isOn ()) {
				// back is turned on again before leaving, so that endControlFlow's back.isOn test
				// sees it on.
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			// Yielding null here makes the loop poll once per frame. The continue statements in
			// other flows skip this yield and poll again at once.
			yield return null;
		}
		dinoListDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs the levelling dialog for one target dino and its tribute ids. A confirmed levelling is
	/// awaited on the server, animated, applied locally, and then the dialog is reopened with no
	/// tributes.
	/// </summary>
	IEnumerator dinoLevelingDialogFlowControl (DinoDynamicInfoObject targetDinoInfo, int[] tributeDinoIDs)
	{
		startControlFlow ();
		
		dinoLevelingDialog.open (windowManager.animationTrigger.isOn (), targetDinoInfo, tributeDinoIDs);
		while (true) {
			// Tribute selection is a separate window entry carrying the current target and ids.
			// Turning next on makes endControlFlow open it.
			if (selectTributeDino.isOn ()) {
				windowManager.Add ("dinoDialogs", DinoDialogEntry.selectTribute, targetDinoInfo, tributeDinoIDs);
				next.turnOn ();
				break;
			} else if (confirmLeveling.isOn ()) {
				// This block collects the tribute dino objects and any zoos holding them. It also
				// notes whether any tribute equips a soul or a rune or battle item, because those
				// facts select the warnings below.
				DinoDynamicInfoObject[] tributeDinos = new DinoDynamicInfoObject[tributeDinoIDs.Length];
				List<Zoo> tributeZoos = new List<Zoo> ();
				int ok = -1;

				bool isEquippingSoul = false;
				bool isEquippingRuneBattleItem = false;
				for (int i=0; i<tributeDinoIDs.Length; i++) {
					// Find runs immediately, so the captured loop variable i still has the current
					// index.
					tributeDinos [i] = dbManager.tribeInfo.dinos.Find (x => x.id == tributeDinoIDs [i]);
					if (tributeDinos [i].dinoZooID > 0) {
						tributeZoos.Add (tribalManager.zooManager.zoos.Find (x => x.id == tributeDinos [i].dinoZooID));
					}
					foreach (int id in tributeDinos [i].equipDinoIds) {
						if (id > 0) {
							isEquippingSoul = true;
							break;
						}
					}
					if (tributeDinos [i].isEquippingRuneBattleItem ()) {
						isEquippingRuneBattleItem = true;
					}
				}

				// Any no answer here or below continues the polling loop, so this levelling
				// attempt is dropped without spending anything.
				if (isEquippingRuneBattleItem) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "hint6"), x => ok = x));
					if (ok == YesNoDialog.no) {
						continue;
					}
				}

				// These warnings appear only after the tutorial is finished, and at most one of
				// them is shown. The checks run in order: no normal exp gained, soul exp gained
				// while the target's soulLevel equals its starLevel setting, normal exp wasted,
				// and soul exp wasted.
				if (dbManager.missionCenter.isTutorialFinished ()) {
					if (dinoLevelingDialog.expGain <= 0) {
						yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "noLevelingWarning"), x => ok = x));
						if (ok == YesNoDialog.no) {
							continue;
						}
					} else if (dinoLevelingDialog.expGain > 0 && dinoLevelingDialog.soulExpGain > 0 && dbManager.dinoSettings [dinoLevelingDialog.targetDino.staticDataID].starLevel == dinoLevelingDialog.targetDino.soulLevel) {
						yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "noSoulLevelingWarning"), x => ok = x));
						if (ok == YesNoDialog.no) {
							continue;
						}
					} else if (dinoLevelingDialog.expGain > 0 && dinoLevelingDialog.alteredDino.wasteExp > 0) {
						yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "wasteLevelingWarning"), x => ok = x));
						if (ok == YesNoDialog.no) {
							continue;
						}
					} else if (dinoLevelingDialog.soulExpGain > 0 && dinoLevelingDialog.alteredDino.wasteSoulExp > 0) {
						yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "wasteSoulLevelingWarning"), x => ok = x));
						if (ok == YesNoDialog.no) {
							continue;
						}
					}
				}

				// A second prompt is chosen from the same two facts. A tribute in a zoo that also
				// equips a soul gives hint5, equipping only gives hint4, and in a zoo only gives
				// hint3.
				int result = -1;
				if (tributeZoos.Count > 0 && isEquippingSoul) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "hint5"), r => result = r));
					if (result == YesNoDialog.no) {
						continue;
					}
				} else if (isEquippingSoul) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "hint4"), r => result = r));
					if (result == YesNoDialog.no) {
						continue;
					}
				} else if (tributeZoos.Count > 0) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "leveling", "hint3"), r => result = r));
					if (result == YesNoDialog.no) {
						continue;
					}
				}

				// Coins are used when there are enough. Otherwise the cost is converted with
				// getSoulgemCost and paid in soul gems after a confirmation. If neither currency
				// covers it, the user may go to the cash store or stay.
				int cost = dinoLevelingDialog.cost;
				int soulgemCost = dbManager.getSoulgemCost (cost);
				int resourcesType = 1; // 1: coin , 2: soulgem
				if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
						next.turnOn ();
						break;
					} else {
						continue;
					}
				} else if (dbManager.tribeInfo.coin < cost) {
					yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (dbManager.localeString ("dialogs", "confirmDinoLevelingWithSoulgem"), soulgemCost, x => ok = x));
					if (ok == 1) {
						resourcesType = 2;
					} else {
						continue;
					}
				}

				// Unlike most purchases in this class, the levelling request is awaited before
				// anything local changes.
				SystemDialog.showConnectingSplash ();
				yield return StartCoroutine (DBClevelingDinoExt.levelingDino (dbManager, targetDinoInfo.id, tributeDinoIDs, resourcesType));
				dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.dailyOrderCraftDino, 1);
				// Soul exp progress counts only the useful part; a gain of 300 with 50 wasted adds
				// 250.
				dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.newbieDinoSoulExp, dinoLevelingDialog.soulExpGain - dinoLevelingDialog.alteredDino.wasteSoulExp);
				dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedDinoSoulExp, dinoLevelingDialog.soulExpGain - dinoLevelingDialog.alteredDino.wasteSoulExp);

				// The dialog and filter are removed for the animation, and the blocker is moved in
				// front of the camera so no touch gets through while it plays.
				cameraCtrl.hideFilter ();
				dinoLevelingDialog.close ();
				enableBlocker (-7.9f);

				// This filter test decides whether the target is treated as an arena dino. That
				// choice changes the animation and where the live Dino is found below.
				DinoFilter dinoFilter = new DinoFilter (DinoFilterType.inZoo, DinoFilterType.notExpAndSoulDino, DinoFilterType.notNomal);
				bool isArenaDino = dinoFilter.test (targetDinoInfo);
				yield return StartCoroutine (animManager.dinoLevelingAnim.play (targetDinoInfo.id, tributeDinos, dinoLevelingDialog.expGain, dinoLevelingDialog.soulExpGain, isArenaDino));
				// The growth point is read before gainExp replaces the data, so the bar can move
				// from the old value to the new one.
				int gpBefore = targetDinoInfo.getGrowthPoint (dbManager.tribeInfo);
				// Currency is deducted only after the server call and the animation, using the
				// payment type chosen above.
				if (resourcesType == 1) {
					dbManager.tribeInfo.coin -= cost;
				} else {
					dbManager.tribeInfo.soulGem -= soulgemCost;
					dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedConsumeSoulgem, soulgemCost);
				}
				// Tribal exp grows by eventExp[6] for each tribute; for example, 3 tributes with
				// eventExp[6] of 10 add 30.
				dbManager.tribeInfo.tribalExp += dbManager.eventExp [6] * tributeDinoIDs.Length;
				int dinoIndex = dbManager.tribeInfo.dinos.FindIndex (x => x == targetDinoInfo);
				// The entry is found by reference and replaced in place at the same index with the
				// object returned by Dino.gainExp.
				dbManager.tribeInfo.dinos [dinoIndex] = Dino.gainExp (targetDinoInfo, dbManager.dinoSettings [targetDinoInfo.staticDataID], dbManager, dinoLevelingDialog.expGain, dinoLevelingDialog.soulExpGain);
				Dino targetDino;
				if (isArenaDino) {
					// For an arena dino, the attacker is updated when its id matches and the
					// defender otherwise. When the same dino fills both roles, the defender is
					// refreshed as well.
					targetDino = (zooManager.ArenaZoo.dino.id == targetDinoInfo.id) ? zooManager.ArenaZoo.dino : zooManager.ArenaZoo.defendDino;
					targetDino.updateDynamicData (dbManager.tribeInfo.dinos [dinoIndex]);
					if (zooManager.ArenaZoo.dino.id == zooManager.ArenaZoo.defendDino.id) {
						zooManager.ArenaZoo.defendDino.updateDynamicData (dbManager.tribeInfo.dinos [dinoIndex]);
					}
				} else {
					targetDino = tribalManager.zooManager.zoos.Find (x => x.dino != null && x.dino.id == targetDinoInfo.id).dino;
					targetDino.updateDynamicData (dbManager.tribeInfo.dinos [dinoIndex]);
				}
					
				// The consumed tributes release their souls and villagers and leave the tribe
				// list. Any zoo that held one is then emptied.
				for (int i=0; i<tributeDinos.Length; i++) {
					tributeDinos [i].releaseSoul ();
					tributeDinos [i].releaseVillager ();
					dbManager.tribeInfo.dinos.Remove (tributeDinos [i]);
				}
				for (int i=0; i<tributeZoos.Count; i++) {
					tributeZoos [i].removeDino ();
				}
				// The tributes are used up, so the ids reset to empty and the target switches to
				// the refreshed dynamic data of its live Dino.
				tributeDinoIDs = new int[0];
				targetDinoInfo = targetDino.dynamicData;
				
				dbManager.missionCenter.updateMissionProgress ();
				windowManager.growthPointBar.updateDinoGrowthPoint (gpBefore, targetDinoInfo.getGrowthPoint (dbManager.tribeInfo), targetDinoInfo.id);
				cameraCtrl.showFilter (-5);
				yield return new WaitForSeconds (0.1f);
				
				// The stale levelling entry is replaced by one with the new state and no tributes,
				// so a later back returns to the current view. The dialog reopens with animation
				// and the blocker is parked again.
				windowManager.popLastDialog ();
				windowManager.Add ("dinoDialogs", DinoDialogEntry.leveling, targetDinoInfo, tributeDinoIDs);
				dinoLevelingDialog.open (true, targetDinoInfo, tributeDinoIDs);
				disableBlocker ();
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		dinoLevelingDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Unlike the other flows, this one never calls startControlFlow or endControlFlow. It requests
	/// the dino list in five-selection mode, waits for its result, and on confirmation reopens
	/// levelling with the chosen ids.
	/// </summary>
	IEnumerator selectTributeDialogFlowControl (DinoDynamicInfoObject targetDino, int[] selectedDinoIDs)
	{
		DinoFilter dinoFilter = null;
		// An arena-range target (static id 501 to 900) draws tributes from a filter set that
		// differs from the one used for other dinos.
		if (targetDino.staticDataID > 500 && targetDino.staticDataID < 901) {
			dinoFilter = new DinoFilter (DinoFilterType.notInZoo, DinoFilterType.notLocked, DinoFilterType.notInHOC, DinoFilterType.notNomal);
		} else {
			dinoFilter = new DinoFilter (DinoFilterType.notLocked, DinoFilterType.undiscoverying, DinoFilterType.unequipped,DinoFilterType.notInHOC, DinoFilterType.notArena);
		}
		// The target's own id is put in tabuIDs so the target cannot be offered as its own
		// tribute.
		dinoFilter.tabuIDs.Add (targetDino.id);
		windowManager.open ("dinoDialogs", DinoDialogEntry.dinoList, DinoListDialog.DinoListDialogAction.select5, dinoFilter, dbManager.localeString ("dialogs", "dinoList", "selectDino"), selectedDinoIDs);
		windowManager.popLastDialog ();
		// The list's result stays -1 until the list settles, and this wait polls it once per
		// frame.
		while (dinoListDialog.result == -1) {
			yield return null;
		}
		// A result of 1 means the selection was confirmed. Two entries are popped before levelling
		// opens again with the selected ids copied to an array; any other result ends this flow
		// with nothing more done.
		if (dinoListDialog.result == 1) {
			windowManager.popLastDialog ();
			windowManager.popLastDialog ();
			int[] ids = dinoListDialog.selectedDino.ToArray ();
			windowManager.open ("dinoDialogs", DinoDialogEntry.leveling, targetDino, ids);
		}
	}

	/// <summary>
	/// Runs the rune editor. Only the shop request, back and exit end it, and the shop request adds
	/// a cash store entry and leaves with next.
	/// </summary>
	IEnumerator runeEditDialogFlowControl (DinoDynamicInfoObject targetDino, RuneFilter runeFilter)
	{
		gotoShop.reset ();
		startControlFlow ();

		runeEditDialog.open (windowManager.animationTrigger.isOn (), targetDino, runeFilter);
		while (true) {
			if (gotoShop.isOn ()) {
				windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
				next.turnOn ();
				break;
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		runeEditDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs evolution for the dino of a zoo. For an arena zoo, the choice between attacker and
	/// defender follows the live ArenaEditDialog, found by its clone name.
	/// </summary>
	IEnumerator dinoEvoluteDialogFlowControl (Zoo target)
	{
		confirmEvolute.reset ();
		startControlFlow ();

		Dino targetDino = null;
		if (target.type == Zoo.Type.arena) {
			ArenaEditDialog ar = GameObject.Find ("ArenaEditDialog(Clone)").GetComponent<ArenaEditDialog> ();
			if (ar != null) {
				targetDino = (ar.selectedDinoType == ArenaEditDialog.DinoType.attack) ? target.dino : target.defendDino;
			}
		} else {
			targetDino = target.dino;
		}
		
		dinoEvoluteDialog.open (windowManager.animationTrigger.isOn (), targetDino);
		
		while (true) {
			if (confirmEvolute.isOn ()) {
				// The growth point is captured before the awaited server evolution so the bar can
				// show the change.
				int gpBefore = targetDino.dynamicData.getGrowthPoint (dbManager.tribeInfo);
				SystemDialog.showConnectingSplash ();
				yield return StartCoroutine (DBCevolutionDinoExt.evolutionDino (dbManager, targetDino.id));

				bool newCollected = false;
				// dinoBookList is indexed by the evolved form's evoID. The first time that form
				// appears, it is marked collected, mission progress is refreshed, and the
				// animation is told it is new.
				if (!dbManager.dinoBookList [targetDino.evoID]) {
					dbManager.dinoBookList [targetDino.evoID] = true;
					newCollected = true;
					dbManager.missionCenter.updateMissionProgress ();
				}

				cameraCtrl.hideFilter ();
				dinoEvoluteDialog.close ();
				yield return StartCoroutine (animManager.dinoEvolutingAnim.play (targetDino.id, newCollected, (target.type == Zoo.Type.arena) ? true : false));
				
				// Relic costs come from the requirements for the Dino's current starLevel.
				DinoEvoluteRequirement requirements = dbManager.dinoEvoluteRequirements [targetDino.starLevel];
				// Relic slot i uses backpack item type i + 11; for example, relics[2] of 3 takes 3
				// from type 13, and the entry is removed once its amount reaches zero or less.
				for (int i=0; i<5; i++) {
					if (requirements.relics [i] > 0) {
						ItemInfoObject item = dbManager.tribeInfo.backpack.Find (x => x.type == (i + 11));
						item.amount -= requirements.relics [i];
						if (item.amount <= 0) {
							dbManager.tribeInfo.backpack.Remove (item);
						}
					}
				}

				tribalManager.gainExp (DatabaseManager.EventType.evoluteDino);
				DinoDynamicInfoObject dio = dbManager.tribeInfo.dinos.Find (x => x.id == targetDino.id);
				// After evolving, stamina is reset to the maximum and the healing clock restarts
				// from now.
				dio.staminaBase = dbManager.dinoMaxStamina;
				dio.startHealingTime = DatabaseManager.now;
				windowManager.growthPointBar.updateDinoGrowthPoint (gpBefore, dio.getGrowthPoint (dbManager.tribeInfo), dio.id);
				// A finished evolution always turns back on, so endControlFlow returns to the
				// dialog below.
				back.turnOn ();
				break;
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		dinoEvoluteDialog.close ();
		endControlFlow ();
	}
	
	/// <summary>
	/// Runs the level-cap raise for a zoo's dino, choosing between the arena attacker and defender
	/// the same way evolution does.
	/// </summary>
	IEnumerator dinoGrowingDialogFlowControl (Zoo target)
	{
		startControlFlow ();
		Dino targetDino = null;
		if (target.type == Zoo.Type.arena) {
			ArenaEditDialog ar = GameObject.Find ("ArenaEditDialog(Clone)").GetComponent<ArenaEditDialog> ();
			if (ar != null) {
				targetDino = (ar.selectedDinoType == ArenaEditDialog.DinoType.attack) ? target.dino : target.defendDino;
			}
		} else {
			targetDino = target.dino;
		}
		
		dinoGrowingDialog.open (windowManager.animationTrigger.isOn (), targetDino);
		
		while (true) {
			if (confirmGrowing.isOn ()) {
				// The required item id is 500 + (dinoZooType - 1) * 10 + ceil(curLevelCap / 10).
				// With a cap of 30 and zoo type 2 this is 500 + 10 + 3 = 513, and a cap of 25 also
				// rounds up to 3.
				int levelThres = Mathf.CeilToInt (targetDino.curLevelCap / 10f);
				int requiredItemID = 500 + (targetDino.dinoZooType - 1) * 10 + levelThres;
				ItemInfoObject item = dbManager.tribeInfo.backpack.Find (x => x.type == requiredItemID);
				
				SystemDialog.showConnectingSplash ();
				// The server request is started without waiting, so it runs while the animation
				// plays.
				StartCoroutine (DBCoverfulfillDinoExt.growingDino (dbManager, targetDino.id));
				
				cameraCtrl.hideFilter ();
				dinoGrowingDialog.close ();
				yield return StartCoroutine (animManager.dinoGrowingAnim.play (targetDino.id, item.type, (target.type == Zoo.Type.arena) ? true : false));
				// One item is consumed, and the cap rises by 10 only after the animation ends.
				item.amount--;
				if (item.amount <= 0) {
					dbManager.tribeInfo.backpack.Remove (item);
				}
				targetDino.curLevelCap += 10;
				back.turnOn ();
				break;
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		dinoGrowingDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs the battle item editor. The purchase branch unlocks one of the three battle item slots
	/// for soul gems.
	/// </summary>
	IEnumerator itemEditDialogFlowControl (DinoDynamicInfoObject targetDino)
	{
		purchaseSlot.reset ();
		startControlFlow ();
		itemEditDialog.open (windowManager.animationTrigger.isOn (), targetDino);
		while (true) {
			if (purchaseSlot.isOn ()) {
				int lockedCount = 0;
				for (int i = 0; i < 3; i++) {
					// A slot value of -2 marks a locked slot, and unlocking turns it into -1.
					if (targetDino.battleItems [i] == -2) {
						lockedCount++;
					}
				}
				// With no locked slot left, nothing is bought and polling resumes.
				if (lockedCount == 0) {
					continue;
				}
				int ok = -1;
				// The price index is the number of slots already open; for example, two locked
				// slots read dinoBackpackSlotCost[1].
				int cost = dbManager.dinoBackpackSlotCost [3 - lockedCount];
				if (dbManager.tribeInfo.soulGem < cost) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
						next.turnOn ();
						break;
					}
				} else {
					yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (dbManager.localeString ("dialogs", "battleItem", "comfirmUnlock"), cost, x => ok = x));
					if (ok == 1) {
						// Only the first locked slot in order is opened. The gems are deducted and
						// the server call starts without waiting.
						for (int i = 0; i < 3; i++) {
							if (targetDino.battleItems [i] == -2) {
								targetDino.battleItems [i] = -1;
								break;
							}
						}
						dbManager.tribeInfo.soulGem -= cost;
						dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);
						StartCoroutine (DBCbuyDinoBackpackExt.buyDinoBackpack (dbManager, targetDino.id));
						itemEditDialog.newSlot ();
					}
				}

			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		itemEditDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs the skin browser starting at the given skin within a series. A purchase is priced from
	/// the centred skin's static data.
	/// </summary>
	IEnumerator skinBrowserFlowControl (int skinID, int[] series)
	{
		purchaseSkin.reset ();
		startControlFlow ();
		skinBrowserDialog.open (windowManager.animationTrigger.isOn (), skinID, series);
		while (true) {
			if (purchaseSkin.isOn ()) {
				DinoSkinStaticInfoObject data = dbManager.dinoSkinsStatic [skinBrowserDialog.centeredSkinID];
				int cost = data.cost;
				// A saling state of 2 applies the discount, rounded down; for example, cost 99
				// with discount 0.25 becomes floor(74.25) = 74.
				if (skinBrowserDialog.currentSalingState == 2) {
					cost = Mathf.FloorToInt (cost * (1 - data.discount));
				}
				if (dbManager.tribeInfo.soulGem < cost) {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
						next.turnOn ();
						break;
					} else {
						continue;
					}
				} else {
					int ok = -1;
					// The skin name key is the id padded to five digits; for example, 42 becomes
					// "00042".
					string skinName = dbManager.localeString ("dinoSkins", data.id.ToString ("00000"), "name");
					// Passing "{0}" as the first format argument leaves a literal {0} in the
					// message, and the skin name fills {1}.
					yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (string.Format (dbManager.localeString ("dialogs", "skinBrowser", "purchaseConfirm"), "{0}", skinName), cost, x => ok = x, dbManager.localeString ("dialogs", "skinBrowser", "purchaseHint")));
					if (ok == 1) {
						// Ownership and gems change locally before the unawaited server call. The
						// browser is then refreshed and recentred on the bought skin.
						dbManager.possessDinoSkinsList.Add (data.id);
						dbManager.tribeInfo.soulGem -= cost;
						StartCoroutine (DBCbuyDinoSkinExt.buyDinoSkin (dbManager, data.id));
						skinBrowserDialog.updateInfo ();
						skinBrowserDialog.setCenteredSkin (data.id, skinBrowserDialog.centeredStaticID);
						dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);
					} else {
						continue;
					}
				}
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		skinBrowserDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs the skin picker for a zoo's dino. Equipping saves the choice and rebuilds the dino in
	/// its zoo so the new skin shows.
	/// </summary>
	IEnumerator skinEquipDialogFlowControl (Zoo zoo)
	{
		equipSkin.reset ();
		startControlFlow ();
		skinEquipDialog.open (windowManager.animationTrigger.isOn (), zoo.dino);
		while (true) {
			if (equipSkin.isOn ()) {
				zoo.dino.dynamicData.curSkin = skinEquipDialog.centeredSkin;
				skinEquipDialog.setCenteredSkin(skinEquipDialog.centeredSkin);
				StartCoroutine(DBCchangeDinoSkinExt.changeDinoSkin(dbManager, zoo.dino.id, skinEquipDialog.centeredSkin));
				// The id is read before removeDino and then used to recreate the dino, which the
				// flow awaits before polling again.
				int dinoID = zoo.dino.id;
				zoo.removeDino ();
				yield return StartCoroutine (zoo.createDino (dinoID));
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		skinEquipDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs soul slot purchase and equip cooldown speed-up. It also resets the equip dialog's own
	/// unlock and cancel triggers, because this flow sets them to report the purchase outcome.
	/// </summary>
	IEnumerator soulEquipDialogFlowControl (object target)
	{
		setRecommend.reset ();
		buySoulSlot.reset ();
		speedUpEquipCD.reset ();
		soulEquipDialog.cancelUnlockFroMission.reset();
		soulEquipDialog.unlockFroMission.reset ();

		startControlFlow ();
		soulEquipDialog.open (windowManager.animationTrigger.isOn (), target);
		while (true) {
			if (buySoulSlot.isOn ()) {
				// The slot price depends on the dialog's target type and on how many slots it
				// reports as already purchased.
				int cost = dbManager.equipDinoSlotCost [soulEquipDialog.targetType] [soulEquipDialog.purchasedSlot];
				if (dbManager.tribeInfo.soulGem < cost) {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
						next.turnOn ();
						break;
					} else {
						continue;
					}
				} else {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (dbManager.localeString ("dialogs", "soulEquip", "confirmUnlock"), cost, x => ok = x));
					if (ok == 1) {
						// On a confirmed purchase, the dialog's unlock trigger goes on and the new
						// slot's entry becomes -1. The server call starts without waiting before
						// the dialog is shown again.
						soulEquipDialog.unlockFroMission.turnOn();
						dbManager.tribeInfo.soulGem -= cost;
						dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);
						soulEquipDialog.targetSoulList [soulEquipDialog.purchasedSlot] = -1;
						StartCoroutine (DBCbuyEquipDinoSlotExt.buyEquipDinoSlot (dbManager, soulEquipDialog.targetType, soulEquipDialog.targetID));
						soulEquipDialog.show ();
					} else {
						// Declining the spend turns the cancel trigger on. The not-enough-gems
						// path sets neither trigger.
						soulEquipDialog.cancelUnlockFroMission.turnOn();
						continue;
					}
				}
			} else if (speedUpEquipCD.isOn ()) {
				DinoDynamicInfoObject dio = dbManager.tribeInfo.dinos.Find (x => x.id == soulEquipDialog.speedUpDinoID);

				// Time left in milliseconds is start + equipDinoCD - now, multiplied by
				// TicksPerMillisecond to build the TimeSpan. With start 1,000,000, cooldown
				// 600,000 and now 1,300,000, that is 300,000 ms, or 5 minutes.
				TimeSpan timeLeft = new TimeSpan ((dio.startEquipCDTime + dbManager.equipDinoCD - DatabaseManager.now) * TimeSpan.TicksPerMillisecond);
				int cost = DatabaseManager.speedUpSoulGemRate (timeLeft);
				
				if (dbManager.tribeInfo.soulGem < cost) {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
						next.turnOn ();
						break;
					} else {
						continue;
					}
				} else {
					int ok = -1;
					yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (dbManager.localeString ("dialogs", "soulEquip", "confirmSpeedUpCD"), cost, x => ok = x));
					if (ok == 1) {
						dbManager.tribeInfo.soulGem -= cost;
						dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);
						StartCoroutine (DBCspeedUpDinoEquipCDTimeExt.speedUpDinoEquipCDTime (dbManager, dio.id, cost));
						// A start time of -1 is written locally once the speed-up is paid.
						dio.startEquipCDTime = -1;
						soulEquipDialog.updateInfo ();
					} else {
						continue;
					}
				}
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		soulEquipDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Shows the promote dialog for a static dino id, optionally opening on its story. Only back
	/// and exit end it.
	/// </summary>
	IEnumerator dinoPromoteDialogFlowControl (int dinoStaticID, bool defaultShowingStory)
	{
		startControlFlow ();

		dinoPromoteDialog.open (windowManager.animationTrigger.isOn (), dinoStaticID, defaultShowingStory);
		while (true) {
			if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		dinoPromoteDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs villager management for a dino and shows the honey status bar while open. It handles
	/// stamina refill, recall, detail view and list-style toggling.
	/// </summary>
	IEnumerator warriorSelectionDialogFlowControl (DinoDynamicInfoObject targetDino)
	{
		refillStamina.reset ();
		recallVillager.reset ();
		showDetail.reset ();
		changePeopleDisplayType.reset ();

		startControlFlow ();
		warriorSelectionDialog.open (windowManager.animationTrigger.isOn (), targetDino);
		windowManager.statusBar.show ();
		windowManager.statusBar.setField (DatabaseManager.ItemType.honey);
		while (true) {
			if (refillStamina.isOn ()) {
				// A full refill costs peopleFullStaminaHoneyCost honey. Without enough honey only
				// a notice is shown; otherwise the activated villager is refilled and the server
				// call starts without waiting.
				if (dbManager.tribeInfo.honey < dbManager.peopleFullStaminaHoneyCost) {
					yield return StartCoroutine (SystemDialog.confirmDialog (dbManager.localeString ("dialogs", "honeyCan", "notEnoughDontAsk")));
				} else {
					People people = warriorSelectionDialog.activatedPeople;
					people.refillStamina ();
					dbManager.tribeInfo.honey -= dbManager.peopleFullStaminaHoneyCost;
					StartCoroutine (DBCpeopleFillStaminaExt.peopleFillStamina (dbManager, new List<int> { people.id }));
				}
			} else if (recallVillager.isOn ()) {
				DinoDynamicInfoObject dinoInfo = warriorSelectionDialog.activatedPeople.getDino ();
				string dinoName = dbManager.localeString ("dinos", dinoInfo.staticDataID, "name");
				string elementDes = dbManager.localeString ("dialogs", "element", dinoInfo.element.ToString ());
				int ok = -1;
				// The recall prompt uses the zoo text when the dino has a zoo id and the backpack
				// text otherwise. It is formatted with level, element text and name.
				yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "barrack", (dinoInfo.dinoZooID > 0) ? "recallFromZoo" : "recallFromBackpack"), dinoInfo.level, elementDes, dinoName), x => ok = x));
				if (ok == YesNoDialog.yes) {
					// The villager's slot in the dino's equipPeopleIds is cleared to -1. The
					// villager's dino link is dropped, and the whole id list is sent to the
					// server.
					int index = dinoInfo.equipPeopleIds.FindIndex (x => x == warriorSelectionDialog.activatedPeople.id);
					dinoInfo.equipPeopleIds [index] = -1;
					warriorSelectionDialog.activatedPeople.updateDino (null);
					StartCoroutine (DBCchangeEquipPeopleIdsExt.changeEquipPeopleIds (dbManager, dinoInfo.id, dinoInfo.equipPeopleIds));
					warriorSelectionDialog.scrollAdder.updateInfo ();
				} else {
					continue;
				}
			} else if (showDetail.isOn ()) {
				People people = warriorSelectionDialog.activatedPeople;
				// The villager status flow runs nested at filter depth -8, and the filter returns
				// to -5 afterwards before the dialog refreshes.
				cameraCtrl.showFilter (-8);
				yield return StartCoroutine (windowManager.menuDialogs.villagerStatusDialogFlowControl (people));
				cameraCtrl.showFilter (-5);
				warriorSelectionDialog.updateInfo ();
			} else if (changePeopleDisplayType.isOn ()) {
				yield return StartCoroutine (warriorSelectionDialog.togglePatientListAnim ());
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		// The status bar is hidden on leaving only when the dialog below belongs to PvPDialogs.
		if (windowManager.getPreviousDialog ().targetDialog is PvPDialogs) {
			windowManager.statusBar.hide ();
		}
		warriorSelectionDialog.close ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs soul bone set selection. isArenaZooDialog is carried into the edit and sell flows so
	/// they know where goBackToArenaZoo should return.
	/// </summary>
	IEnumerator selectSoulBoneSetDialogFlowControl (bool isArenaZooDialog = true)
	{
		editSoulBoneSet.reset ();
		equipSoulBoneSet.reset ();
		buySoulBoneSet.reset ();

		startControlFlow ();
		selectSoulBoneSetDialog.open (windowManager.animationTrigger.isOn ());
		while (true) {
			if (editSoulBoneSet.isOn ()) {
				windowManager.Add ("dinoDialogs", DinoDialogEntry.soulBone, selectSoulBoneSetDialog.selectedSet, isArenaZooDialog);
				next.turnOn ();
				break;
			} else if (equipSoulBoneSet.isOn ()) {
				// Equipping always targets the arena zoo's attacking dino.
				int targetDinoID = zooManager.ArenaZoo.dino.id;
				SystemDialog.showConnectingSplash (0.1f);
				yield return StartCoroutine (DBCequipSoulBoneSetExt.equipSoulBoneSet (dbManager, selectSoulBoneSetDialog.selectedSet.id, targetDinoID));
				SystemDialog.hideConnectingSplash ();

				// After the awaited server call, the set previously bound to that dino is unbound
				// before the selected set is bound. If the selected set was already the bound one,
				// it is unbound and then bound again.
				SoulBoneSet set = dbManager.tribeInfo.soulBoneSetList.Find (x => x.dinoID == targetDinoID);
				if (set != null) {
					set.dinoID = -1;
				}
				selectSoulBoneSetDialog.selectedSet.dinoID = targetDinoID;
				selectSoulBoneSetDialog.updateInfo ();
			} else if (buySoulBoneSet.isOn ()) {
				int ok = -1;
				int cost = selectSoulBoneSetDialog.cost;
				if (cost > dbManager.tribeInfo.soulGem) {
					yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem), x => ok = x));
					if (ok == YesNoDialog.yes) {
						// Choosing the store turns shop on, and the branch further down handles it
						// on the next poll. Either answer skips the purchase.
						shop.turnOn ();
					}
					continue;
				}
				
				ok = -1;
				yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "confirmPurchaseAddSoulBoneSet"), cost), x => ok = x));
				if (ok != YesNoDialog.yes) {
					continue;
				}
				
				SystemDialog.showConnectingSplash (0.1f);
				yield return StartCoroutine (DBCbuySoulBoneSetExt.buySoulBoneSet (dbManager));
				SystemDialog.hideConnectingSplash ();
				
				// Gems are deducted after the server call returns. The new set gets id count + 1
				// (so 3 existing sets give id 4), six empty slots of -1, the name "unnamed" and no
				// dino, and it becomes the selected set.
				dbManager.tribeInfo.soulGem -= cost;
				List<int> soulBoneIDs = new List<int> ();
				for (int i = 0; i < 6; i++) {
					soulBoneIDs.Add (-1);
				}
				SoulBoneSet s = new SoulBoneSet (dbManager.tribeInfo.soulBoneSetList.Count + 1, "unnamed", soulBoneIDs, -1);
				dbManager.tribeInfo.soulBoneSetList.Add (s);
				selectSoulBoneSetDialog.selectedSet = s;
				selectSoulBoneSetDialog.updateInfo ();
			} else if (shop.isOn ()) {
				// One entry is popped before the cash store entry is added, and next opens the
				// store.
				windowManager.popLastDialog ();
				windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
				next.turnOn ();
				break;
			} else if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (exit.isOn ()) {
				exit.turnOn ();
				break;
			}
			yield return null;
		}
		selectSoulBoneSetDialog.hide ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs the editor for one soul bone set. The loop ends only on back, sellSoulBone,
	/// goBackToArenaZoo or the store choice in enhance.
	/// </summary>
	IEnumerator soulBoneEditDialogFlowControl (SoulBoneSet soulBoneSet, bool isArenaZooDialog)
	{
		sellSoulBone.reset ();
		goBackToArenaZoo.reset ();
		enhance.reset ();
		equipSoulBone.reset ();
		disequipSoulBone.reset ();
		
		startControlFlow ();
		soulBoneEditDialog.open (windowManager.animationTrigger.isOn (), soulBoneSet);
		while (true) {
			if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (sellSoulBone.isOn ()) {
				windowManager.Add ("dinoDialogs", DinoDialogEntry.sellSoulBoneDialog, isArenaZooDialog);
				next.turnOn ();
				break;
			} else if (goBackToArenaZoo.isOn ()) {
				// Returning rebuilds the stack from empty. The arena zoo's house dialog is used
				// when isArenaZooDialog is true; otherwise the PvP mode selection is followed by
				// ranked arena dino selection. The animation trigger is also turned on.
				windowManager.clearStack ();
				if (isArenaZooDialog) {
					windowManager.Add ("houseDialogs", tribalManager.zooManager.ArenaZoo);
				} else {
					windowManager.Add ("pvpDialogs", PvPDialogs.PvPDialogEntry.selectMode, false);
					windowManager.Add ("pvpDialogs", PvPDialogs.PvPDialogEntry.selectArenaDino, ArenaModeSet.Rank);
				}
				windowManager.animationTrigger.turnOn ();
				next.turnOn ();
				break;
			} else if (enhance.isOn ()) {
				bool isSuccess = false;

				// Enhancing costs the price of the next level. Coins are used first; otherwise
				// gems are paid through getSoulgemCost after a confirmation, and if neither
				// currency covers it the user may leave for the store.
				int cost = SoulBoneInfoObject.getLevelUpCost (soulBoneEditDialog.targetSoulBone.level + 1);
				int soulgemCost = dbManager.getSoulgemCost (cost);
				int ok = -1;
				ResourceType resourceType = ResourceType.None;

				if (dbManager.tribeInfo.coin < cost) {
					if (dbManager.tribeInfo.soulGem < soulgemCost) {
						yield return StartCoroutine (SystemDialog.yesNoDialog (string.Format (dbManager.localeString ("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), x => ok = x));
						if (ok == YesNoDialog.yes) {
							windowManager.Add ("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
							next.turnOn ();
							break;
						}
					} else {
						yield return StartCoroutine (SystemDialog.confirmSpendSoulgemDialog (dbManager.localeString("dialogs", "soulBone", "enhance", "notEnoughCoin"), soulgemCost, x => ok = x));
						if (ok == 1) {
							isSuccess = true;
							resourceType = ResourceType.SoulGem;
							dbManager.tribeInfo.soulGem -= soulgemCost;
							dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, soulgemCost);
						}
					}
				} else {
					resourceType = ResourceType.Coin;
					dbManager.tribeInfo.coin -= cost;
					isSuccess = true;
				}

				// Currency has already been deducted when the awaited server call runs. Its
				// callback supplies the enhanced soul bone shown by the dialog.
				if (isSuccess) {
					SoulBoneInfoObject enhancedSoulBone = new SoulBoneInfoObject ();
					SystemDialog.showConnectingSplash (0.1f);
					yield return StartCoroutine (DBCenhanceSoulBoneExt.enhanceSoulBone (dbManager, soulBoneEditDialog.targetSoulBone.soulBoneID, (int)resourceType, x => enhancedSoulBone = x));
					SystemDialog.hideConnectingSplash ();
					soulBoneEditDialog.updateEnhanceResult (enhancedSoulBone);
				}
			} else if (equipSoulBone.isOn ()) {
				SoulBoneSet targetSoulBoneSet = soulBoneEditDialog.soulBoneSet;
				// The server receives the complete slot list, with the target's id at index slotID
				// - 1 and the other slots copied from the set. For example, slotID 3 replaces
				// index 2.
				int[] equippedSoulBoneList = new int[targetSoulBoneSet.soulBonesID.Count];
				SoulBoneInfoObject targetSoulBone = soulBoneEditDialog.targetSoulBone;
				for (int i = 0; i < equippedSoulBoneList.Length; i++) {
					if (i == (targetSoulBone.slotID - 1)) {
						equippedSoulBoneList [i] = targetSoulBone.soulBoneID;
					} else {
						equippedSoulBoneList [i] = targetSoulBoneSet.soulBones [i].soulBoneID;
					}
				}
				SystemDialog.showConnectingSplash ();
				yield return StartCoroutine (DBCupdateSoulBoneSetExt.updateSoulBoneSet (dbManager, targetSoulBoneSet.id, equippedSoulBoneList));
				SystemDialog.hideConnectingSplash ();

				// When the slot was empty (-1) the bone is simply placed. Otherwise the bone
				// already there is marked unequipped before being replaced.
				if (targetSoulBoneSet.soulBonesID [targetSoulBone.slotID - 1] == -1) {
					targetSoulBoneSet.soulBonesID [targetSoulBone.slotID - 1] = targetSoulBone.soulBoneID;
					targetSoulBoneSet.soulBones [targetSoulBone.slotID - 1] = targetSoulBone;
					targetSoulBone.isEquipped = true;
				} else {
					SoulBoneInfoObject prevEquippedSoulBone = targetSoulBoneSet.soulBones [targetSoulBone.slotID - 1];
					prevEquippedSoulBone.isEquipped = false;
					targetSoulBoneSet.soulBonesID [targetSoulBone.slotID - 1] = targetSoulBone.soulBoneID;
					targetSoulBoneSet.soulBones [targetSoulBone.slotID - 1] = targetSoulBone;
					targetSoulBone.isEquipped = true;
				}

				soulBoneEditDialog.updateEquipSoulBoneResult (true);
			} else if (disequipSoulBone.isOn ()) {
				SoulBoneSet targetSoulBoneSet = soulBoneEditDialog.soulBoneSet;
				// Removal also sends the complete slot list, with -1 at the target slot.
				// Afterwards the slot locally holds a placeholder bone with id -1 and no effects.
				int[] equippedSoulBoneList = new int[targetSoulBoneSet.soulBonesID.Count];
				SoulBoneInfoObject targetSoulBone = soulBoneEditDialog.targetSoulBone;
				for (int i = 0; i < equippedSoulBoneList.Length; i++) {
					if (i == (targetSoulBone.slotID - 1)) {
						equippedSoulBoneList [i] = -1;
					} else {
						equippedSoulBoneList [i] = targetSoulBoneSet.soulBones [i].soulBoneID;
					}
				}
				SystemDialog.showConnectingSplash ();
				yield return StartCoroutine (DBCupdateSoulBoneSetExt.updateSoulBoneSet (dbManager, targetSoulBoneSet.id, equippedSoulBoneList));
				SystemDialog.hideConnectingSplash ();

				targetSoulBoneSet.soulBonesID [targetSoulBone.slotID - 1] = -1;
				targetSoulBoneSet.soulBones [targetSoulBone.slotID - 1] = new SoulBoneInfoObject (-1, targetSoulBone.slotID, -1, -1, 0, new List<SoulBoneEffectInfoObject> (), false, false);
				targetSoulBone.isEquipped = false;

				soulBoneEditDialog.updateEquipSoulBoneResult (false);
			} 
			yield return null;
		}
		soulBoneEditDialog.hide ();
		endControlFlow ();
	}

	/// <summary>
	/// Runs soul bone selling. Confirmed sales are awaited on the server before the backpack and
	/// payout change locally.
	/// </summary>
	IEnumerator sellSoulBoneDialogFlowControl (bool isArenaZooDialog)
	{
		sell.reset ();
		goBackToArenaZoo.reset ();

		startControlFlow ();
		sellSoulBoneDialog.open (windowManager.animationTrigger.isOn ());
		while (true) {
			if (back.isOn ()) {
				back.turnOn ();
				break;
			} else if (sell.isOn ()) {
				int ok = -1;
				yield return StartCoroutine (SystemDialog.yesNoDialog (dbManager.localeString ("dialogs", "soulBone", "sellSoulBoneConfirm"), x => ok = x));
				if (ok == YesNoDialog.yes) {
					SystemDialog.showConnectingSplash (0.1f);
					yield return StartCoroutine (DBCsellSoulBoneExt.sellSoulBone (dbManager, sellSoulBoneDialog.selectedSoulBoneInList));
					SystemDialog.hideConnectingSplash ();
					foreach (SoulBoneInfoObject soulBone in sellSoulBoneDialog.selectedSoulBoneInList) {
						// The check matches by soulBoneID, while Remove is given the selected
						// object itself.
						if (dbManager.tribeInfo.soulBoneBackPack.Find (x => x.soulBoneID == soulBone.soulBoneID) != null) {
							dbManager.tribeInfo.soulBoneBackPack.Remove (soulBone);
						}
					}
					// The sale price is added to the tribe as an ItemInfoObject of type 1.
					ItemInfoObject item = new ItemInfoObject(1, sellSoulBoneDialog.salePrice, 1f);
					item.addToTribe (dbManager.tribeInfo);
					sellSoulBoneDialog.updateSaleResult ();
				} else {
					continue;
				}
			} else if (goBackToArenaZoo.isOn ()) {
				windowManager.clearStack ();
				if (isArenaZooDialog) {
					windowManager.Add ("houseDialogs", tribalManager.zooManager.ArenaZoo);
				} else {
					windowManager.Add ("pvpDialogs", PvPDialogs.PvPDialogEntry.selectMode, false);
					windowManager.Add ("pvpDialogs", PvPDialogs.PvPDialogEntry.selectArenaDino, ArenaModeSet.Rank);
				}
				windowManager.animationTrigger.turnOn ();
				next.turnOn ();
				break;
			}

			yield return null;
		}
		sellSoulBoneDialog.hide ();
		endControlFlow ();
	}

	/// <summary>
	/// Moves the blocker to the camera's position shifted along z by zOverride; the default -7.9
	/// places it 7.9 units toward negative z from the camera.
	/// </summary>
	public void enableBlocker (float zOverride = -7.9f)
	{
		blocker.transform.position = CameraControl.getRuntime ().transform.position + Vector3.forward * zOverride;
	}

	/// <summary>
	/// Parks the blocker at the fixed point (0, 0, 40), away from where enableBlocker places it.
	/// </summary>
	public void disableBlocker ()
	{
		blocker.transform.position = new Vector3 (0, 0, 40);
	}
}
