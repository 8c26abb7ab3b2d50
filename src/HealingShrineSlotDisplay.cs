/*
 * One healing-shrine slot, driven by a four-state machine: idle, processing, complete and locked.
 * setData chooses the state from the unlock requirement and the produce record. While the slot is
 * shown, Update ticks the machine each frame: the processing state refreshes the countdown and
 * speed-up cost, and its transition moves to complete once the end time passes. Each state's enter
 * and exit callbacks show or hide its panel, the drop area and the patient, and the buttons either
 * hand the slot to a dialog or harvest the result. initialize must run before setData or hide,
 * since both use the machine and dbManager.
 */
using System;
using UnityEngine;

public class HealingShrineSlotDisplay : UIIcon
{
	// Reference
	DatabaseManager dbManager;
    HouseDialogs houseDialogs;
	HealingShrineDialog healingShriceDialog;
	
	public int produceId { get; private set; }
	
	// The area this slot displayer can be dropped in
	public BoxCollider2D dropArea;
	public Villager patient;
	
	[Header ("Idle Panel")] 
	public UIIcon idlePanel;
	public UIIcon dragGlow;
	public TextMeshEx idleHint;
	
	[Header ("Processing Panel")] 
	public UIIcon processingPanel;
	public UILabel healingCountdownLbl;
	public TextMeshEx processingHint;
	public UILabeledButton speedUpBtn;
	public UIIcon soulgemIcn;
	public UILabel soulgemCostLbl;
    public int produceCost { get; private set; }

    [Header ("Collecting Panel")] 
	public UIIcon collectingPanel;
	public TextMeshEx collectingHint;
	public TextMeshEx tapHint;
	public UIEventListener collectCollider;
	
	[Header ("Locked Panel")] 
	public UIIcon lockedPanel;
	public UIIcon unLockedSoulgemIcn;
	public UILabel unLockedCostLabel;
    public UIButton unLockedBtn;
    public TextMeshEx lockedHint;

    // State
    private LivingAreaRequirement requirement;
    private FSMSystem produceFSM;
	private ProduceSetting setting;
	private ProduceData data;
	private People people;
	/// <summary>
	/// Absolute end time in the same units as DatabaseManager.now; set to 0 for an idle slot and
	/// left unchanged for a locked one.
	/// </summary>
	private long produceEndTime;

    public void initialize(HouseDialogs houseDialogs, HealingShrineDialog healingShrineDialog)
	{
		dbManager = DatabaseManager.getRuntime ();
		this.houseDialogs = houseDialogs;
		this.healingShriceDialog = healingShrineDialog;
		
		// (1) Create produce fsm system
		produceFSM = new FSMSystem ();
		produceFSM.addState (new UIDisplayState ((int)ProduceState.IDLE, onIdle, onIdleExit));

		// Processing is the only state with a per-frame execute callback and a transition check;
		// the other three states only react on enter and exit.
		UIDisplayState stepState = new UIDisplayState ((int)ProduceState.PROCESSING, onProcessing, onProcessingExit, onExcuteProcessing);
		stepState.setTransition (checkIfProduceEnding);
		produceFSM.addState (stepState);

		produceFSM.addState (new UIDisplayState ((int)ProduceState.COMPLETE, onCollecting, onCollectingExit));
		produceFSM.addState (new UIDisplayState ((int)ProduceState.LOCKED, onLocked, onLockedExit));

		// (2) texts
		processingHint.setText (dbManager.localeString ("dialogs", "healingShrine", "healing"));
        collectingHint.setText (dbManager.localeString ("dialogs", "healingShrine", "complete"));
        tapHint.setText (dbManager.localeString ("dialogs", "confirm"));

        idleHint.setText (dbManager.localeString ("dialogs", "healingShrine", "dragHint"));

        soulgemCostLbl.color = dbManager.getCurrencyColor(DatabaseManager.ItemType.soulGem);

        // (3) Event
        UIEventListener li;

        li = (UIEventListener)speedUpBtn.GetComponent("UIEventListener");
		li.OnTapDelegateList += speedUpBtnPressed;
		li.OnPressEndDelegateList += speedUpBtnPressed;

		li = collectCollider;
		li.OnTapDelegateList += collectBtnPressed;
		li.OnPressEndDelegateList += collectBtnPressed;

		li = unLockedBtn.GetComponent<UIEventListener>();
		li.OnTapDelegateList += unLockBtnPressed;
		li.OnPressEndDelegateList += unLockBtnPressed;

        // The slot starts hidden; hide calls produceFSM.leave, so the machine has to be built
        // first, as it is above.
        hide();
    }
	
	void Update ()
	{
		// Skips frames while hidden and also before initialize has created the machine.
		if (isHiding () || produceFSM == null) 
			return;
		produceFSM.update ();

		// People animation
		if (people != null) {
			patient.sAnim.Update (Time.deltaTime);
		}
    }
    
    public void setData (int produceId, ProduceData data, People people, LivingAreaRequirement requirement = null) {
        // An unknown produceId returns early, so the slot keeps its previous data and state.
        if (!dbManager.produceSetting.ContainsKey(produceId)) {
            return;
        }

        setting = dbManager.produceSetting[produceId];

        this.produceId = produceId;
        this.data = data;
        this.people = people;
        this.requirement = requirement;

        // The stored cost comes from the setting's coinCost.
        produceCost = setting.coinCost;

        // Get start and end time
        if (requirement != null) {
            // A requirement wins over any produce data, so a slot with a requirement is always
            // shown as locked.
            produceFSM.switchState((int)ProduceState.LOCKED);
        } else
        if (data == null) {
            produceFSM.switchState((int)ProduceState.IDLE);
            produceEndTime = 0;
        } else {
            // Example: start 1000 and produceTime 600 give an end of 1600. At now 1700 the slot
            // opens as complete; at now 1600 it opens as processing, because the test is strictly
            // less than, and checkIfProduceEnding switches it on a later frame.
            produceEndTime = data.startProduceTime + setting.produceTime;

            if (data.startProduceTime + setting.produceTime < DatabaseManager.now) {
                produceFSM.switchState((int)ProduceState.COMPLETE);
            } else {
                produceFSM.switchState((int)ProduceState.PROCESSING);
			}
		}
    }

	// States
	public void onIdle ()
	{
		// Villagers can only be dropped onto a slot while it is idle.
		dropArea.enabled = true;
		idlePanel.show ();
	}
	
	public void onIdleExit ()
	{
		dropArea.enabled = false;
		idlePanel.hide ();
	}

	public void onProcessing ()
	{
		processingPanel.show ();
		
		// Patient
		initializePatient ();
		patient.sAnim.state.SetAnimation (0, "action_hurt", true);
		showPatient ();
	}

	public void onProcessingExit ()
	{
		processingPanel.hide ();
	}

	public void onCollecting ()
	{
		collectingPanel.show ();

		// Patient
		initializePatient ();
		patient.sAnim.state.SetAnimation (0, "action_happy_05", true);
		showPatient ();
	}
	
	public void onCollectingExit ()
	{
		collectingPanel.hide ();
		
		// Only leaving the complete state hides the patient. Going from processing to complete
		// keeps the patient shown; onCollecting re-initializes it and changes its animation.
		hidePatient ();
	}

	public void onLocked ()
	{
		lockedPanel.show ();
		unLockedCostLabel.text = requirement.requiredSoulgem.ToString ();
        this.lockedHint.setText(dbManager.localeString("dialogs", "healingShrine", "unLockHint"));
		UILabel.centerWithIcon (unLockedSoulgemIcn, unLockedCostLabel, unLockedBtn.transform.position + Vector3.back * 0.1f, 0.08f);
	}
	
	public void onLockedExit ()
	{
		lockedPanel.hide ();
	}

	public void checkIfProduceEnding ()
	{
		if (produceEndTime < DatabaseManager.now) 
			produceFSM.switchState ((int)ProduceState.COMPLETE);
	}

	public void onExcuteProcessing ()
	{
		// TimeSpan counts 100 ns ticks, so multiplying by 10000 treats the difference as
		// milliseconds. For example, 5000 ms left becomes 5 seconds. The countdown below uses
		// produceTime minus elapsed time, which equals produceEndTime minus now.
		TimeSpan timeSpan = new TimeSpan ((produceEndTime - DatabaseManager.now) * 10000L);
		healingCountdownLbl.textEx = UILabel.getTimeLeftString (setting.produceTime - (DatabaseManager.now - data.startProduceTime));
		soulgemCostLbl.text = string.Format ("{0}", DatabaseManager.speedUpSoulGemRate (timeSpan));
		UILabel.centerWithIcon (soulgemIcn, soulgemCostLbl, speedUpBtn.transform.position + Vector3.back * 0.1f, 0.08f);
	}
	
	// Misc
	void initializePatient ()
	{
        patient.initialize (people, dbManager.tribeInfo.country, true);
	}
	
	// Button call backs
	void speedUpBtnPressed (GameObject go)
	{
        // The dialog records this slot first so the speed-up dialog knows which slot it acts on.
        healingShriceDialog.activatedSlotDisplay = this;
        houseDialogs.speedupHealing.turnOn ();
	}
	
	void collectBtnPressed (GameObject go)
	{
		// do nothing
		StartCoroutine (dbManager.harvestProduceResource (produceId, (int x) => {}, (ItemInfoObject y) => {}, (ItemInfoObject z) => {}));

		people.refillStamina ();
		SFXspeaker.play (gameObject, "villager_stamina_refill", 0.5f);
		
		// The local record is removed and the slot goes idle before the dialog refreshes, so the
		// refresh sees the slot as free.
		dbManager.tribeInfo.produceDataList.Remove (produceId);
		produceFSM.switchState ((int)ProduceState.IDLE);
        healingShriceDialog.updateInfo();
		
		// Update Mission
		dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.healingVillager, 1);
		dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.newbieHealingVillager, 1);
		dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.limitedHealingVillager, 1);
	}
	
	void unLockBtnPressed (GameObject go)
    {
        healingShriceDialog.activatedSlotDisplay = this;
        houseDialogs.unlockPeopleSlot.turnOn ();
	}

	// check states
	public bool isIdling ()
	{
		return produceFSM.currentState.ID == (int)ProduceState.IDLE;
	}
	
	public bool isProcessing ()
	{
		return produceFSM.currentState.ID == (int)ProduceState.PROCESSING;
	}
	
	public bool isCollecting ()
	{
		return produceFSM.currentState.ID == (int)ProduceState.COMPLETE;
	}
	
	public bool isJustUnlocking ()
	{
        // True only right after a switch from locked to idle.
        return produceFSM.preStateID == (int)ProduceState.LOCKED && isIdling ();
	}

	public void switchToCollect () {
        produceFSM.switchState ((int)ProduceState.COMPLETE);
	}
	
	public void switchToIdle () {
        produceFSM.switchState ((int)ProduceState.IDLE);
    }

    public int getUnlockRequireSoulgem ()
	{
		return requirement.requiredSoulgem;
	}

	void showPatient ()
	{
		patient.gameObject.SetActive (true);
		patient.sAnim.Update (Time.deltaTime);
	}
	
	void hidePatient ()
	{
		patient.gameObject.SetActive (false);
    }

	public override void hide ()
	{
		dragGlow.hide ();
		idlePanel.hide ();
		processingPanel.hide ();
		collectingPanel.hide ();
		lockedPanel.hide ();
		
		hidePatient ();
		// hide shuts every panel whatever the current state is, and also leaves the machine.
		produceFSM.leave ();

		dropArea.enabled = false;
		
		base.hide ();
    }
}
