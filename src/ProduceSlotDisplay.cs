/*
 * Runs one production slot: a villager dragged onto it works for a set time, then the player
 * collects the harvest and confirms it. Two state machines run side by side. produceFSM moves
 * through idle, preview, processing, collecting and confirming, plus a locked state, and
 * bonusHourFSM switches the bonus-hour look between idle and processing. initialize builds both
 * machines and wires the touch listeners, setData supplies the setting, save record and villager,
 * and updateInfo picks the starting states from them. Harvesting stores the stamina cost, item and
 * optional equipment in fields; the confirming state animates from those fields, and leaving it
 * charges the stamina.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProduceSlotDisplay : UIIcon {

    /// <summary>
    /// Fetched in initialize; every setting, locale string, tribe counter and server request in
    /// this class goes through it.
    /// </summary>
    private DatabaseManager dbManager;
    /// <summary>
    /// Supplies the villager currently being dragged, the resource adders used for float text, and
    /// the equipment and element info popups.
    /// </summary>
    private ProduceEditPage editPage;

    public TextMeshEx nameLabel;
    public UIIcon dragGlow;
    public UIIcon element;
    public UIButton produceInfo;
    /// <summary>
    /// World positions of these two corners form the cutoff rectangle that updateClippingArea
    /// applies to the worker avatar and the fire wood.
    /// </summary>
    public Transform clippingPointA;
    public Transform clippingPointB;

    public GameObject bonusIcon;
    public UIEventListener bonusInfoBtn;
    public UIIcon bonusTimeInfo;
    public UILabel bonusTimeLabel;
    public TextMeshEx bonusTimeTitle;
    public MeshRenderer flashLight;

    public UIIcon elementBg;
    public UIIcon areaElement;
    public UIIcon costPanel;
    public TextMeshEx costTitle;
    public UIIcon harvestPanel;
    public UIIcon harvestIcon;
    public UILabel harvestResult;
    /// <summary>
    /// Each icon's SpriteRenderer gets grayMaterial in grayScale and defaultMaterial in
    /// unGrayScale.
    /// </summary>
    public UIIcon[] grayIcons;
    /// <summary>
    /// The slot's own renderer, fetched in initialize; only its material is swapped when the slot
    /// is grayed.
    /// </summary>
    private SpriteRenderer bg;

    [Header("Cost Panel")]
    public UIIcon idlePanel;    
    public UILabel stamina;
    public StaminaDisplay staminaDisplay;    
    public UILabel productionTime;
    public UILabel productionCost;
    public TextMeshEx dropHint;
    public TextMeshEx productionRate;

    [Header("Harvest Panel")]
    public UILabel harvestStamina;
    public UIIcon harvestCostPanel;
    public TextMeshEx harvestCostTitle;

    [Header("Preview Panel")]
    public TextMeshEx notEnoughStaminaHint;

    [Header("Processing Panel")]
    public UIIcon processingPanel;
    public GameObject particle;
    public TextMeshEx timeLabel;
    public HealthBar timeBar;
    public UIButton speedUpBtn;
    public UILabel speedUpCostLabel;

    [Header("Collecting Panel")]
    public UIIcon collectingPanel;
    /// <summary>
    /// Filled by the harvest request callback. harvestAnim animates subtracting it, and
    /// onConfirmingExit actually takes it from the villager.
    /// </summary>
    private int staminaCost;
    public UIEventListener collectCollider;
    public SpriteRenderer curHarvestBg;
    public GameObject bees;
    public GameObject firepit;
    public UIIcon fireWood;
    private Animator fireAnimator;
    /// <summary>
    /// The last world-scaled size and position seen by updateClippingArea, used to detect when the
    /// cutoff rectangle must be rebuilt.
    /// </summary>
    private float _scaledWidth = 0f;
    private float _scaledHeight = 0f;
    private float _x = 0f;
    private float _y = 0f;

    [Header("Confirm Panel")]
    public UIIcon confirmPanel;
    public UIIcon confirmCollider;
    public UIIcon exclamationIcon;
    public UIIcon skipCollider;
    public UIIcon chest;
    private Vector3 chestPos;
    private Vector3 chestSize;
    public SpriteRenderer chestIcon;
    public UIIcon equipment;
    private Vector3 equipmentPos;
    private Vector3 equipmentSize;
    public UIIcon equipmentIcon;
    public UIIcon equipmentFrame;
    public UIIcon glow;
    public Transform landingPoint;
    public TextMeshEx tapHint;
    /// <summary>
    /// isSFXPlaying records that the harvest sound already played, so a skip does not play it
    /// twice. skipHarvestAction makes harvestAnim stop waiting. Both are reset in onConfirming.
    /// </summary>
    private CoroutineUtility.Trigger isSFXPlaying = new CoroutineUtility.Trigger();
    private CoroutineUtility.Trigger skipHarvestAction = new CoroutineUtility.Trigger();
    /// <summary>
    /// Turned on when the speed-up confirm dialog returns anything but 1.
    /// </summary>
    public CoroutineUtility.Trigger cancelSpendSoulgem = new CoroutineUtility.Trigger();

    [Header("Locked Panel")]
    public UIIcon lockedPanel;
    public UILabel lockHint;

    [Header("Avatar")]
    private UIWorker workingLabor;
    public Transform villagerAnchor;
    /// <summary>
    /// A random clip plays for its base time plus a random extra between 0 and randomSeed: walking
    /// lasts 2 to 5 seconds, working 10 to 13.
    /// </summary>
    private float workTime = 10f;
    private float walkTime = 2f;
    private float randomSeed = 3f;
    private Color coinColor = new Color(252 / 255f, 245 / 255f, 0 / 255f, 1);
    /// <summary>
    /// duration is how long the current working clip should play, and Update advances timer toward
    /// it. moveArea is set to width / 6 in initialize and bounds randomMove.
    /// </summary>
    private float duration = 0f;
    private float timer = 0f;
    private float moveArea = 0f;

    [Header("Resources")]
    public Material grayMaterial;
    public Material defaultMaterial;
    public Sprite elementNone;
    public Sprite elementFire;
    public Sprite elementWood;
    public Sprite elementWater;
    public Sprite elementFireOfArea;
    public Sprite elementWoodOfArea;
    public Sprite elementWaterOfArea;
    public Sprite chestClose;
    public Sprite chestOpen;
    public Sprite normalBg;
    public Sprite bonusBg;
    /// <summary>
    /// Sprite sheet indexed by the profession's name, giving the collecting background for each
    /// profession.
    /// </summary>
    private SpriteSheet harvestBgs;

    /// <summary>
    /// Changes only when updateClippingArea rebuilds the cutoff.
    /// </summary>
    public float scaledWidth {
        get {
            return _scaledWidth;
        }
    }

    public float scaledHeight {
        get {
            return _scaledHeight;
        }
    }

    private FSMSystem produceFSM;
    private FSMSystem bonusHourFSM;
    private ProduceSetting setting;
    private ProduceData data;


    public People people {
        get; private set;
    }

    /// <summary>
    /// Copied from the setting's coin cost in setData.
    /// </summary>
    public int produceCost {
        get; private set;
    }

    /// <summary>
    /// The stamina cost of the first production rate entry. It is written only by
    /// updateCostPanelInfo (idle and locked entry), and preview and isWorkable compare the dragged
    /// villager against it.
    /// </summary>
    public int minStaminaCost {
        get; private set;
    }

    /// <summary>
    /// Result of the last harvest. updateStatusResources sets its amount to 0 after crediting it,
    /// so later calls from skip or hide add nothing twice.
    /// </summary>
    private ItemInfoObject harvestItem = new ItemInfoObject();
    /// <summary>
    /// The villager stamina to display. setData seeds it from the villager, and harvestAnim
    /// replaces it with the remaining stamina before the animation runs.
    /// </summary>
    private int latestStamina = 0;
    /// <summary>
    /// Copy of the harvested amount taken right after the request. It is kept because crediting
    /// sets harvestItem.amount to 0, and skipHarvestAnim still needs the number for its label.
    /// </summary>
    private int harvestAmount = 0;

    /// <summary>
    /// Null means the last harvest gave no equipment. harvestProduce clears it before each request,
    /// and the request callback fills it.
    /// </summary>
    private ItemInfoObject produceEquipment = new ItemInfoObject();

    private Color bonusHourColor;

    public void initialize(ProduceEditPage editPage, SpriteSheet harvestBgs) {
        // initialize builds everything the other methods touch. Update and hide both use
        // produceFSM, so this must run before the slot is shown.
        dbManager = DatabaseManager.getRuntime();
        bg = GetComponent<SpriteRenderer>();
        this.editPage = editPage;
        this.harvestBgs = harvestBgs;

        // Sets the firepit animator's "up" flag once; the firepit is only made visible later, for
        // hunters while collecting.
        fireAnimator = firepit.GetComponent<Animator>();
        fireAnimator.SetBool("up", true);

        speedUpCostLabel.color = dbManager.getCurrencyColor(DatabaseManager.ItemType.soulGem);

        // Chest turning into equipment
        chestPos = chest.transform.localPosition;
        // These transforms are saved so onConfirmingExit can put the chest and equipment back
        // after the harvest tweens have moved and scaled them.
        chestSize = chest.transform.localScale;
        equipmentPos = equipment.transform.localPosition;
        equipmentSize = equipment.transform.localScale;
        chestIcon.sprite = chestClose;

        // Loaded at runtime, replacing whatever sprites were assigned to these public fields.
        normalBg = Resources.Load<Sprite>("UI/HouseDialog/Textures/Production/work_area_BG");
        bonusBg = Resources.Load<Sprite>("UI/HouseDialog/Textures/Production/work_area_BG_double");
        
        timeBar.initialize();
        staminaDisplay.initialize();

        // Half-width of the worker's walking range. For example, a slot 3 units wide lets
        // randomMove use moveArea 0.5.
        moveArea = width / 6;

        stamina.color = dbManager.getStaminaColor();
        productionCost.color = coinColor;

        dropHint.setText(dbManager.localeString("dialogs", "produceResource", "dropHint"));
        tapHint.setText(dbManager.localeString("dialogs", "confirm"));
        costTitle.setText(dbManager.localeString("dialogs", "produceResource", "costTitle"));
        harvestCostTitle.setText(dbManager.localeString("dialogs", "produceResource", "costTitle"));
        notEnoughStaminaHint.setText(dbManager.localeString("dialogs", "stamina", "notEnough"));
        bonusTimeTitle.setText(dbManager.localeString("dialogs", "productionBonusHour", "title"));

        // produceFSM is built in createFSM. The bonus machine has no named transitions: updateInfo
        // switches it directly, and its processing state checks checkIfBonusHourEnding.
        createFSM();
        bonusHourFSM = new FSMSystem();

        UIDisplayState idle = new UIDisplayState(DisplayState.idle, onBonusIdleEnter);
        UIDisplayState processing = new UIDisplayState(DisplayState.processing, onBonusProcessingEnter, onBonusProcessingExit,
            onBonusProcessing);
        processing.setTransition(checkIfBonusHourEnding);

        bonusHourFSM.addState(idle);
        bonusHourFSM.addState(processing);

        // Speed up button
        UIEventListener speedUpBtnListener = speedUpBtn.GetComponent<UIEventListener>();
        // Each button subscribes the same handler to both tap and press-end.
        speedUpBtnListener.OnTapDelegateList += onSpeedUpBtnPressed;
        speedUpBtnListener.OnPressEndDelegateList += onSpeedUpBtnPressed;

        // Collect button
        UIEventListener collectButton = collectCollider;
        collectButton.OnTapDelegateList += onCollectBtnPressed;
        collectButton.OnPressEndDelegateList += onCollectBtnPressed;

        // Confirm button
        UIEventListener confirmButton = confirmCollider.GetComponent<UIEventListener>();
        confirmButton.OnTapDelegateList += onConfirmBtnPressed;
        confirmButton.OnPressEndDelegateList += onConfirmBtnPressed;

        // Skip confirm animation
        UIEventListener skipAnim = skipCollider.GetComponent<UIEventListener>();
        skipAnim.OnTapDelegateList += skipHarvestAnim;
        skipAnim.OnPressEndDelegateList += skipHarvestAnim;

        // Show equipment info
        UIEventListener showEquipment = equipment.GetComponent<UIEventListener>();
        // Info popups open on touch start. Tap and press-end go to UIEventListener's block
        // handlers instead of a handler of their own.
        showEquipment.OnTouchStartDelegateList += onShowEquipmentInfo;
        showEquipment.OnTapDelegateList += (VoidDelegate)UIEventListener.blockTapEvent;
        showEquipment.OnPressEndDelegateList += (VoidDelegate)UIEventListener.blockPressEndEvent;

        UIEventListener showElement = produceInfo.GetComponent<UIEventListener>();
        showElement.OnTouchStartDelegateList += onShowElementInfo;
        showElement.OnTapDelegateList += (VoidDelegate)UIEventListener.blockTapEvent;
        showElement.OnPressEndDelegateList += (VoidDelegate)UIEventListener.blockPressEndEvent;

        bonusInfoBtn.OnTouchStartDelegateList += onShowBonusInfo;
        bonusInfoBtn.OnTapDelegateList += (VoidDelegate)UIEventListener.blockTapEvent;
        bonusInfoBtn.OnPressEndDelegateList += (VoidDelegate)UIEventListener.blockPressEndEvent;

        // Runs last because hide calls leave on both machines, which must already exist. It also
        // puts every panel into its hidden state.
        hide();
    }


    /// <summary>
    /// Named transitions: idle to preview on drag; preview to processing on a successful drop or
    /// back to idle on a failed one; processing to collecting; collecting to confirming; confirming
    /// to idle; locked to idle. updateInfo, harvestProduce, speedUpProduce and the confirm button
    /// bypass these and call switchState directly.
    /// </summary>
    private void createFSM() {

        // Idle
        produceFSM = new FSMSystem();
        UIDisplayState idle = new UIDisplayState(DisplayState.idle, onIdle, onIdleExit);
        // Something was dragged over it
        idle.addTransition(UITransition.DragVillager, DisplayState.preview);
        produceFSM.addState(idle);

        // Any villager/object dragging over 
        UIDisplayState preview = new UIDisplayState(DisplayState.preview, onPreview, onPreviewExit);
        preview.addTransition(UITransition.DropVillagerDone, DisplayState.processing); // Villager dropped
        preview.addTransition(UITransition.DropVillagerFail, DisplayState.idle); // Mouse hover or something

        produceFSM.addState(preview);

        // Started producing.
        UIDisplayState processing = new UIDisplayState(DisplayState.processing, onProcessing, onProcessingExit, onExcuteProcessing);
        // Registers checkIfProduceEnding as the processing state's transition check, so processing
        // moves to collecting once produceEndTime has passed.
        processing.setTransition(checkIfProduceEnding);
        processing.addTransition(UITransition.WorkDone, DisplayState.collecting);
        produceFSM.addState(processing);

        // Harvest
        UIDisplayState collecting = new UIDisplayState(DisplayState.collecting, onCollecting, onCollectingExit);
        collecting.addTransition(UITransition.CollectingDone, DisplayState.confirming);
        produceFSM.addState(collecting);

        // Confirm
        UIDisplayState confirm = new UIDisplayState(DisplayState.confirming, onConfirming, onConfirmingExit);
        confirm.addTransition(UITransition.ClearWorkArea, DisplayState.idle);
        // switchToIdle sends DropVillagerDone while confirming, and that takes this state straight
        // to idle.
        confirm.addTransition(UITransition.DropVillagerDone, DisplayState.idle);
        produceFSM.addState(confirm);

        // Entered from updateInfo when the tribe level is below the setting's tribalLv.
        UIDisplayState locked = new UIDisplayState(DisplayState.locked, onLocked, onLockedExit);
        locked.addTransition(UITransition.Unlock, DisplayState.idle);
        produceFSM.addState(locked);
    }

    private void Update() {
        // Covers a hidden slot and the frames before initialize has built produceFSM.
        if (isHiding() || produceFSM == null)
            return;

        produceFSM.update();
        bonusHourFSM.update();

        // A release anywhere closes the bonus popup. Since the popup opens on touch start, it
        // stays up only while the press is held.
        if (Input.GetMouseButtonUp(0) && !bonusTimeInfo.isHiding()) {
            bonusTimeInfo.hide();
        }

        // Set animation
        if (workingLabor != null) {
            // Only during processing does the avatar cycle through random walk and work clips.
            // While collecting, randomMove's action loop drives it instead.
            if (produceFSM.currentState.ID == (int)DisplayState.processing) {
                timer += Time.deltaTime;
                if (timer > duration) {
                    randomWorkingAnimation();
                }
            }
            // Called every frame with an avatar present, but it only rebuilds the cutoff when the
            // slot's scaled size or position changed.
            updateClippingArea();
        }
    }

    /// <summary>
    /// Picks 0 or 1 with equal chance, since the int overload excludes its upper bound. The clip is
    /// only set when different, so a clip that is already looping does not restart. For example,
    /// index 1 with seed 1.2 plays work_ui for 11.2 seconds before the next pick.
    /// </summary>
    private void randomWorkingAnimation() {
        int index = UnityEngine.Random.Range(0, 2);
        float seed = UnityEngine.Random.Range(0f, randomSeed);
        switch (index) {
            case 0:
                if (workingLabor.villager.sAnim.AnimationName != "walk") {
                    workingLabor.villager.sAnim.state.SetAnimation(0, "walk", true);
                }
                duration = walkTime + seed;
                break;
            case 1:
                if (workingLabor.villager.sAnim.AnimationName != "work_ui") {
                    workingLabor.villager.sAnim.state.SetAnimation(0, "work_ui", true);
                }
                duration = workTime + seed;
                break;
        }
        timer = 0f;
    }

    /// <summary>
    /// Drives the collecting state. The avatar walks to a random point on the opposite side of
    /// centre with the exclamation icon following, plays "back" three times, then idles. It then
    /// calls itself again through the action sequence, so the loop runs until the avatar's actions
    /// are stopped in onCollectingExit or hide.
    /// </summary>
    private void randomMove() {
        workingLabor.villager.sAnim.state.SetAnimation(0, "back_walk", true);
        Vector3 scale = workingLabor.transform.localScale;
        float oldPos = workingLabor.transform.localPosition.x;
        
        float newPos = 0f;
        // At centre, a random point in [-moveArea, moveArea] is pushed outward by half a range.
        // With moveArea 0.5, a pick of -0.2 becomes -0.45, so the target lands in [-0.75, -0.25]
        // or [0, 0.75]. An exact 0 goes right.
        if (Mathf.Abs(oldPos) < 0.000001f) { // oldPos == 0
            newPos = UnityEngine.Random.Range(-moveArea, moveArea);
            if (newPos < 0) {
                newPos += -moveArea / 2;
            } 
            else {
                newPos += moveArea / 2;
            }
        } 
        else if (oldPos > 0) {
            newPos = UnityEngine.Random.Range(0, -moveArea);
            newPos += -moveArea / 2;
        } 
        else {
            newPos = UnityEngine.Random.Range(0, moveArea);
            newPos += moveArea / 2;
        }

        // Only the sign of scale.x changes, so the avatar faces its walking direction while its
        // size is kept. Zero movement keeps the current facing.
        float movement = newPos - oldPos;
        if (movement < 0) {
            scale.x = -1 * Mathf.Abs(scale.x);
        } else if (movement > 0) {
            scale.x = Mathf.Abs(scale.x);
        }
        workingLabor.transform.localScale = scale;
        
        // Stay at back for a while
        float stayTime = workingLabor.villager.sAnim.skeleton.data.FindAnimation("back").duration;
        // One "back" play plus two queued ones give three clip lengths, and a random 0.5 to 1.5
        // seconds is added as idle time before the next walk.
        stayTime = stayTime * 3 + UnityEngine.Random.Range(0.5f, 1.5f);

        // move to new position
        float moveToTime = 1f * Mathf.Abs(newPos - oldPos);
        CocosAction.RunAction(workingLabor.gameObject,
            CCSequence.Create(
                CCActionTween.Create(moveToTime, delegate(double value) {
                    float x = (float)value;
                    Vector3 workPos = workingLabor.transform.localPosition;
                    workPos.x = x;
                    workingLabor.transform.localPosition = workPos;

                    workPos = exclamationIcon.transform.localPosition;
                    workPos.x = x;
                    exclamationIcon.transform.localPosition = workPos;
                }, oldPos, newPos),
                CCCallFunc.Create(() => {
                    workingLabor.villager.sAnim.state.SetAnimation(0, "back", false);
                    workingLabor.villager.sAnim.state.AddAnimation(0, "back", false, -0.2f);
                    workingLabor.villager.sAnim.state.AddAnimation(0, "back", false, -0.2f);
                    workingLabor.villager.sAnim.state.AddAnimation(0, "idle", true, 0f);
                }),
                CCDelayTime.Create(stayTime),
                CCCallFunc.Create(randomMove)
                )
            );
    }

    /// <summary>
    /// Builds, but does not run, a walk to local x = xPos: the avatar turns toward the target,
    /// plays back_walk, moves at one unit per second, then idles. Distance and facing are measured
    /// from the avatar's position when this is called, so a zero move faces right. The victory
    /// mixes are set here for the equipment reveal in harvestAnim. Unlike randomMove, scale.x is
    /// forced to exactly ±1.
    /// </summary>
    private CCActionInterval createMoveToAction(float xPos = 0f, bool faceRight = false) {
        float movement = xPos - workingLabor.transform.localPosition.x;
        Vector3 newPos = workingLabor.transform.localPosition;
        newPos.x = xPos;
        float moveToTime = 1f * Mathf.Abs(movement);
        Vector3 newScale = workingLabor.transform.localScale;
        if (movement < 0f) {
            newScale.x = -1f;
        }
        else {
            newScale.x = 1f;
        }



        return CCSequence.Create(
               CCCallFunc.Create(() => {
                   workingLabor.transform.localScale = newScale;
                   workingLabor.villager.sAnim.state.SetAnimation(0, "back_walk", true);
                   workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("victory", "back_walk", 0.2f);
                   workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("idle", "victory", 0.2f);

               }),
               CCMoveTo.Create(
                        workingLabor.gameObject, moveToTime, newPos, CCCoordinate.Local),
               CCCallFunc.Create(() => {
                   // Used when the chest is shown, so the avatar ends facing right toward it
                   // whichever way it walked.
                   if (faceRight) {
                       newScale.x = 1f;
                       workingLabor.transform.localScale = newScale;
                   }
                   workingLabor.villager.sAnim.state.SetAnimation(0, "idle", true);
               })
               );
    }

    public void setData(int produceId, ProduceData data, People people) {
        // An unknown id returns without changing anything, so the slot keeps its previous setting,
        // data and villager.
        if (dbManager.produceSetting.ContainsKey(produceId) == false)
            return;

        this.setting = dbManager.produceSetting[produceId];
        this.produceId = produceId;
        this.data = data;
        this.people = people;

        // A null villager leaves latestStamina at its previous value.
        if (people != null)
            latestStamina = people.stamina;

        produceCost = setting.coinCost;
        
        updateInfo();
    }

    public void updateInfo() {
        // Refreshes the labels and both state machines from setting, data and the clock. Both
        // machines are switched even when nothing changed, so entry callbacks run again on each
        // call.
        nameLabel.setText(dbManager.localeString("dialogs", "produceArea", produceId.ToString()));

        updateElement(areaElement, (Element)setting.element, true);

        // The bonus look applies only when a running multiple setting exists and the area is
        // unlocked for the tribe level.
        multipleSetting = dbManager.getRunningProductionMultipleSetting(produceId);

        if (multipleSetting != null && setting.tribalLv <= dbManager.tribeInfo.tribalLevel) {
            bonusHourFSM.switchState(DisplayState.processing);
        }
        else {
            bonusHourFSM.switchState(DisplayState.idle);
        }

        // Check if we need to create
        if (data == null) {
            if (setting.tribalLv > dbManager.tribeInfo.tribalLevel) {
                produceFSM.switchState(DisplayState.locked);
            }
            else {
                produceFSM.switchState(DisplayState.idle);
            }

            produceEndTime = 0L;

        }
        else {
            // produceEndTime is in the same milliseconds as DatabaseManager.now. For example,
            // start 1000 and produceTime 600000 end at 601000.
            produceEndTime = data.startProduceTime + setting.produceTime;

            // Already started so change to showing produce display
            if (data.startProduceTime + setting.produceTime < DatabaseManager.now) {
                produceFSM.switchState(DisplayState.collecting);
            }
            else {
                produceFSM.switchState(DisplayState.processing);
            }
        }

    }

    /// <summary>
    /// 0 when there is no save record. speedUpProduce does not update it because it switches to
    /// collecting itself.
    /// </summary>
    private long produceEndTime = 0L;
    private int produceId = 0;
    /// <summary>
    /// Strictly less than now, matching the comparison in updateInfo.
    /// </summary>
    public void checkIfProduceEnding() {
        if (produceEndTime < DatabaseManager.now) {
            produceFSM.switchState(DisplayState.collecting);
        }
    }


    #region FSM

    /*
     * There's no one in the area
     */
    public void onIdle() {
        // Besides filling the labels, updateCostPanelInfo sets minStaminaCost, which the following
        // preview state relies on.
        idlePanel.show();
        costPanel.show();
        areaElement.spriteRenderer.sharedMaterial = defaultMaterial;
        updateCostPanelInfo();
    }

    public void onIdleExit() {
        idlePanel.hide();
    }

    private void updateCostPanelInfo () {
        // productRates needs at least one entry; its first entry is treated as the low end and its
        // last as the high end.
        var minStamina = setting.productRates[0];
        var maxStamina = setting.productRates[setting.productRates.Count - 1];

        minStaminaCost = minStamina.staminaCost;
        stamina.text = minStamina.staminaCost + "~" + maxStamina.staminaCost;
        productionCost.text = setting.coinCost.ToString();
        productionTime.text = UILabel.getTimeCostString(setting.produceTime, "HM");

        // The "0%" format multiplies by 100 and rounds. For example, rates 0.5 and 1.2 during a 2x
        // bonus give "100%~240%".
        float multipleRate = getCurrentMultipleRate();
        productionRate.setText(
            dbManager.localeString("dialogs", "productivity", "des") + "<p>" +
            string.Format("{0:0%}", minStamina.rate * multipleRate) + "~" +
            string.Format("{0:0%}", maxStamina.rate * multipleRate));
    }

    /*
     * When villager is holding and pointing at the production area
     */
    public void onPreview() {
        // The dragged villager decides the branch. Too little stamina grays the slot and shows the
        // hint; otherwise the expected harvest range replaces the rate line.
        idlePanel.show();

        People villager = editPage.draggingVillager.data;
        if (villager.stamina < minStaminaCost) {
            notEnoughStaminaHint.GetComponent<UILabel>().show();
            dropHint.GetComponent<UILabel>().hide();
            grayScale();
        }
        else {
            harvestPanel.show();
            harvestIcon.spriteRenderer.sprite = dbManager.getProduceIcon(villager.profession);
            harvestResult.text = getProductionRange(villager);
            productionRate.GetComponent<UILabel>().hide();
        }
    }

    public void onPreviewExit() {
        harvestPanel.hide();
        idlePanel.hide();
        costPanel.hide();

        // Repeats the same stamina test, so only the graying branch is undone; this assumes the
        // same villager is still being dragged.
        People villager = editPage.draggingVillager.data;
        if (villager.stamina < minStaminaCost) {
            notEnoughStaminaHint.GetComponent<UILabel>().hide();
            dropHint.GetComponent<UILabel>().show();
            unGrayScale();
        }
    }

    public void switchToPreview() {
        produceFSM.performTransition(UITransition.DragVillager);
    }

    /// <summary>
    /// From confirming, a successful drop sends DropVillagerDone (to idle). From preview both cases
    /// send DropVillagerFail, so preview returns to idle here either way.
    /// </summary>
    public void switchToIdle(bool isDropSuccess = false) {
        if (isConfirming() && isDropSuccess) {
            produceFSM.performTransition(UITransition.DropVillagerDone);
        }
        else {
            produceFSM.performTransition(UITransition.DropVillagerFail);
        }
    }

    /// <summary>
    /// onExcuteProcessing runs first so the timer label and bar are correct before the first
    /// per-frame update. The avatar must exist before its mixes are set.
    /// </summary>
    public void onProcessing() {
        onExcuteProcessing();
        processingPanel.show();
        harvestPanel.show();
        timeBar.show();
        element.show();
        elementBg.show();
        showWorkingLabor();
        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("walk", "work_ui", 0.2f);
        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("work_ui", "walk", 0.2f);
        
        updateElement(element, people.element);
        areaElement.spriteRenderer.sharedMaterial = defaultMaterial;
        // Matching villager and area element show the element icon in full color; a mismatch grays
        // it.
        if ((int)people.element == setting.element) {
            element.spriteRenderer.sharedMaterial = defaultMaterial;
            showParticle();
        }
        else {
            element.spriteRenderer.sharedMaterial = grayMaterial;
            hideParticle();
        }
        randomWorkingAnimation();

        // Update profession
        harvestIcon.spriteRenderer.sprite = dbManager.getProduceIcon(people.profession);
        harvestResult.text = getProductionRange(people);
    }

    /// <summary>
    /// Converts the remaining milliseconds to a TimeSpan. For example, 90061000 ms shows
    /// "25:01:01", because days are folded into hours. The bar fills as 1 - remaining / total:
    /// 150000 of 600000 left gives 0.75. speedUpProduce parses this cost label back into an int.
    /// </summary>
    public void onExcuteProcessing() {
        TimeSpan ts = new TimeSpan((produceEndTime - DatabaseManager.now) * TimeSpan.TicksPerMillisecond);
        timeLabel.setText((ts.Hours + (ts.Days * 24)).ToString("0") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00"));
        timeBar.setHPimmed(1f - (float)(ts.TotalMilliseconds / setting.produceTime));
        speedUpCostLabel.text = string.Format("{0}", DatabaseManager.speedUpSoulGemRate(ts));
    }

    public void onProcessingExit() {
        element.hide();
        elementBg.hide();
        processingPanel.hide();
        harvestPanel.hide();
        timeBar.hide();
        hideParticle();
    }

    /// <summary>
    /// The avatar is created only once per job. It is placed at the anchor's world position and
    /// then parented, and the cutoff is forced because the cached size and position may already
    /// match.
    /// </summary>
    private void showWorkingLabor() {
        if (workingLabor == null) {
            workingLabor = UIWorker.create(people, dbManager.tribeInfo.country);
            workingLabor.transform.position = villagerAnchor.transform.position;
            workingLabor.transform.parent = villagerAnchor.transform;
            updateClippingArea(true);
        }
        workingLabor.show();
    }

    public void onCollecting() {
        collectingPanel.show();
        showWorkingLabor();

        // Zero mixes let walk and work_ui cut instantly. Crossfades are set for the back, idle and
        // back_walk clips that randomMove chains.
        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("work_ui", "walk", 0.0f);
        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("walk", "work_ui", 0.0f);

        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("back", "idle", 0.2f);
        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("idle", "back", 0.2f);

        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("back_walk", "idle", 0.2f);
        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("idle", "back_walk", 0.2f);

        workingLabor.villager.sAnim.skeletonDataAsset.GetAnimationStateData().SetMix("back", "back", 0.1f);

        randomMove();
        areaElement.spriteRenderer.sharedMaterial = defaultMaterial;

        harvestIcon.spriteRenderer.sprite = dbManager.getProduceIcon(people.profession);
        harvestResult.text = getProductionRange(people);

        // Background 
        curHarvestBg.enabled = true;
        // The background sprite is chosen by the profession's name. Bees and firepit are extras
        // only for beekeepers and hunters, and onCollectingExit undoes them with the same
        // profession test.
        curHarvestBg.sprite = harvestBgs.get(people.profession.ToString());
        if (people.profession == People.Profession.beekeeper) {
            bees.SetActive(true);
        } else if (people.profession == People.Profession.hunter) {
            firepit.SetActive(true);
        }

        harvestPanel.show();
        harvestCostPanel.show();
        ProductionRateSetting minStamina = setting.productRates[0];
        ProductionRateSetting maxStamina = setting.productRates[setting.productRates.Count - 1];
        harvestStamina.text = minStamina.staminaCost + "~" + maxStamina.staminaCost;
    }

    public void onCollectingExit() {
        collectingPanel.hide();
        harvestPanel.hide();
        harvestCostPanel.hide();
        costPanel.hide();

        curHarvestBg.enabled = false;
        if (people.profession == People.Profession.beekeeper) {
            bees.SetActive(false);
        } else if (people.profession == People.Profession.hunter) {
            firepit.SetActive(false);
        }

        // Stops the randomMove loop but keeps the avatar, which the confirming state reuses.
        if (workingLabor != null) {
            CocosAction.StopAllActions(workingLabor.gameObject);
        }
    }

    public void onConfirming() {
        // Resets both triggers so a skip or sound from an earlier harvest does not carry into this
        // one.
        isSFXPlaying.reset();
        skipHarvestAction.reset();

        // The walk back to centre is registered on the slot's own GameObject, the same object
        // skipHarvestAnim and hide pass to StopAllActions.
        CocosAction.RunAction(gameObject, createMoveToAction());

        confirmPanel.show();
        harvestPanel.show();
        harvestIcon.spriteRenderer.sprite = dbManager.getProduceIcon(people.profession);

        // Shift the stamina bar if there's a bonus multiple display
        Vector3 pos = staminaDisplay.transform.localPosition;
        // With a bonus running, the stamina bar shifts left and the tap hint uses a darker color.
        if (multipleSetting == null) {
            pos.x = 0f;
            tapHint.color = new Color(202 / 255f, 181 / 255f, 135 / 255f, 1f);
        }
        else {
            pos.x = -0.08f;
            tapHint.color = new Color(52 / 255f, 40 / 255f, 24 / 255f, 1f);
        }
        staminaDisplay.transform.localPosition = pos;

        StartCoroutine(harvestAnim(latestStamina));
    }

    /// <summary>
    /// Puts the chest and equipment back to the transforms saved in initialize and closes the
    /// chest.
    /// </summary>
    public void onConfirmingExit() {
        chest.hide();
        chest.transform.localPosition = chestPos;
        chest.transform.localScale = chestSize;
        chestIcon.sprite = chestClose;
        
        equipment.hide();
        equipment.transform.localPosition = equipmentPos;
        equipment.transform.localScale = equipmentSize;
        

        confirmPanel.hide();
        harvestPanel.hide();
        staminaDisplay.hide();
        element.hide();
        elementBg.hide();
        skipCollider.hide();
        confirmCollider.hide();

        // The stamina is actually deducted here; harvestAnim only animates the drop.
        people.consumeStamina(staminaCost);
        editPage.scrollAdder.switchDisplayToIdle(people.id);

        if (workingLabor != null) {
            CocosAction.StopAllActions(workingLabor.gameObject);
            UnityEngine.Object.Destroy(workingLabor.gameObject);
            workingLabor = null;
        }
    }

    /// <summary>
    /// Stage one waits 0.5 s, counts the harvest label up from 0 over 0.3 s, plays the sound,
    /// credits the resources, then drains the stamina bar at 0.1 s per point. For example, a cost
    /// of 12 drains over 1.2 s and sets the counter target at 0.6 s. If equipment was won, stage
    /// two walks the avatar left, jumps the chest to the landing point, opens it and pops the
    /// equipment out. Finally the confirm collider appears.
    /// </summary>
    private IEnumerator harvestAnim(int curStamina) {
        // Result animation
        CoroutineUtility.Trigger actionCompleted = new CoroutineUtility.Trigger();

        int restStamina = curStamina - staminaCost;
        // Stored before any animation runs so skipHarvestAnim can jump straight to the final
        // stamina.
        latestStamina = restStamina;
        // Mathf.Abs keeps the duration positive.
        float time = 0.1f * Mathf.Abs(staminaCost);
        staminaDisplay.stamina.init(curStamina);
        harvestResult.text = "+0";
        CCActionInterval harvestAction = CCSequence.Create(
            CCDelayTime.Create(0.5f),
            CCActionTween.Create(0.3f, delegate(double value) {
                setHarvestResult((int)value);
            }, 0,
            harvestItem.amount),
            CCCallFunc.Create(() => { isSFXPlaying.turnOn(); SFXspeaker.play(gameObject, "harvest_resource", 0.5f); }),
            CCDelayTime.Create(0.2f),
            CCCallFunc.Create(updateStatusResources, harvestItem),
            CCDelayTime.Create(0.5f),
            // Stamina
            CCCallFunc.Create(() => {
                staminaDisplay.setStamina(curStamina, people.maxStamina);
            }),
            CCDelayTime.Create(0.3f),
            CCSpawn.Create(
                CCActionTween.Create(time, delegate(double value) {
                    staminaDisplay.setStamina((int)value, people.maxStamina);
                }, curStamina, restStamina),
                CCCallFunc.Create(() => { SFXspeaker.play(gameObject, "villager_stamina_consume", 0.5f); }),
                CCSequence.Create(
                    CCDelayTime.Create(time / 2),
                    CCCallFunc.Create(setStaminaCostResult, restStamina)
                    )
                ),
            CCCallFunc.Create(() => {
                actionCompleted.turnOn();
            })
            );

        // The action runs as a separate coroutine, and this loop checks the triggers once per
        // frame. A skip ends this coroutine at once, leaving skipHarvestAnim to show the final
        // state and the confirm collider.
        IEnumerator actionStage = CocosAction.RunCoroutineAction(gameObject, harvestAction);
        StartCoroutine(actionStage);

        while (true) {
            if (actionCompleted.isOn()) {
                break;
            }
            else if (skipHarvestAction.isOn()) {
                yield break;
            }
            yield return null;
        }
        // The glow keeps rotating forever until actions on the slot are stopped, and the chest's
        // scale and jump to the landing point run in parallel.
        if (produceEquipment != null) {
            harvestAction = CCSequence.Create(
                CCDelayTime.Create(0.2f),
                createMoveToAction(-0.5f, true),
                CCCallFunc.Create(() => { chest.show(); }),
                CCSpawn.Create(
                    CCCallFunc.Create(() => {
                        CocosAction.RunAction(gameObject,
                            CCRepeatForever.Create(
                                CCRotateBy.Create(glow.gameObject, 0.2f, new Vector3(0, 0, 10f))
                                )
                            );
                    }
                    ),
                    CCScaleTo.Create(chest.gameObject, 0.8f, 1f),
                    CCJumpTo.Create(chest.gameObject, 0.8f, landingPoint.position, 1f, 1, CCCoordinate.World)
                    ),
                CCJumpTo.Create(chest.gameObject, 0.2f, landingPoint.position + Vector3.right * 0.1f, 0.1f, 1, CCCoordinate.World),
                CCSequence.Create(
                    CCDelayTime.Create(0.3f),
                    CCCallFunc.Create(() => {
                        workingLabor.villager.sAnim.state.SetAnimation(0, "victory", true);
                        equipment.show();
                        chestIcon.sprite = chestOpen;
                        SFXspeaker.play(chest.gameObject, "templeChest_open", 0.2f);
                    }),
                    CCDelayTime.Create(0.2f),
                    CCEaseBackOut.Create(CCScaleTo.Create(equipment.gameObject, 0.3f, 1.5f))
                ),
                CCCallFunc.Create(() => {
                    actionCompleted.turnOn();
                })
                );

            actionStage = CocosAction.RunCoroutineAction(gameObject, harvestAction);
            StartCoroutine(actionStage);

            while (true) {
                if (actionCompleted.isOn()) {
                    break;
                }
                else if (skipHarvestAction.isOn()) {
                    yield break;
                }
                yield return null;
            }
        }

        skipCollider.hide();
        confirmCollider.show();
    }

    /// <summary>
    /// Cuts the harvest animation short. It stops every action on the slot, sets the labels,
    /// stamina and avatar to their end state, then credits the resources. harvestAmount is used for
    /// the label because harvestItem.amount may already be 0. If the animation already credited
    /// them, the amount is 0 and updateStatusResources adds nothing.
    /// </summary>
    private void skipHarvestAnim(GameObject go) {
        skipHarvestAction.turnOn();

        skipCollider.hide();

        CocosAction.StopAllActions(gameObject);
        // Plays the harvest sound only if the animation had not yet reached it.
        if (!isSFXPlaying.isOn()) {
            SFXspeaker.play(gameObject, "harvest_resource", 0.5f);
        }

        harvestResult.text = "+" + harvestAmount;
        staminaDisplay.setStamina(latestStamina, people.maxStamina);
        // With equipment, the avatar is placed in its final pose and the equipment at full scale.
        // The glow rotation is restarted because StopAllActions just ended it.
        if (produceEquipment != null) {
            workingLabor.transform.localPosition = new Vector3(-0.5f, 0f, 0f);
            workingLabor.villager.sAnim.state.SetAnimation(0, "victory", true);

            workingLabor.transform.localScale = Vector3.one;
            
            equipment.show();
            equipment.transform.localScale = Vector3.one * 1.5f;

            chest.hide();

            CocosAction.RunAction(gameObject,
                CCRepeatForever.Create(
                    CCRotateBy.Create(glow.gameObject, 0.2f, new Vector3(0, 0, 10f))
                    )
                );
        }
        else {
            // Without equipment, the avatar faces the way it would walk to centre, then snaps
            // there and idles.
            float movement = 0f - workingLabor.transform.localPosition.x;
            if (movement < 0) {
                workingLabor.transform.localScale = new Vector3(-1, 1f, 1f);
            }
            else if (movement > 0) {
                workingLabor.transform.localScale = Vector3.one;
            }

            workingLabor.transform.localPosition = new Vector3(0f, 0f, 0f);
            workingLabor.villager.sAnim.state.SetAnimation(0, "idle", true);
        }

        updateStatusResources(harvestItem);
        confirmCollider.show();
    }

    private void setHarvestResult(int value) {
        harvestResult.text = "+" + value;
    }

    /// <summary>
    /// Takes object because CCCallFunc passes its argument that way; the value must be a boxed int.
    /// </summary>
    private void setStaminaCostResult(object value) {
        staminaDisplay.stamina.changeTargetNumber((int)value, 0f);
    }

    public void onLocked() {
        lockedPanel.show();
        costPanel.show();
        grayScale();
        updateCostPanelInfo();
        // The localized format receives the required tribe level as its only argument.
        lockHint.GetComponent<TextMeshEx>().setText(string.Format(dbManager.localeString("dialogs", "produce", "unlockTribeLV"), setting.tribalLv));
    }

    public void onLockedExit() {
        lockedPanel.hide();
        costPanel.hide();
        unGrayScale();
    }

    #endregion
    #region Tools

    /// <summary>
    /// Swaps the slot, the listed icons and the area element to grayMaterial and dims the labels.
    /// unGrayScale restores the same colors that initialize set.
    /// </summary>
    private void grayScale() {
        bg.sharedMaterial = grayMaterial;
        foreach (UIIcon icon in grayIcons) {
            icon.GetComponent<SpriteRenderer>().sharedMaterial = grayMaterial;
        }
        areaElement.GetComponent<SpriteRenderer>().sharedMaterial = grayMaterial;

        Color grey = new Color(72 / 255f, 72 / 255f, 72 / 255f, 1);
        Color bgGrey = new Color(128 / 255f, 128 / 255f, 128 / 255f, 1);

        nameLabel.color = bgGrey;
        stamina.color = grey;
        productionTime.color = bgGrey;
        productionCost.color = grey;
        productionRate.color = bgGrey;
        costTitle.color = bgGrey;
    }

    private void unGrayScale() {
        bg.sharedMaterial = defaultMaterial;
        foreach (UIIcon icon in grayIcons) {
            icon.GetComponent<SpriteRenderer>().sharedMaterial = defaultMaterial;
        }
        areaElement.GetComponent<SpriteRenderer>().sharedMaterial = defaultMaterial;

        nameLabel.color = Color.white;
        stamina.color = dbManager.getStaminaColor();
        productionTime.color = Color.white;
        productionCost.color = coinColor;
        productionRate.color = Color.white;
        costTitle.color = Color.white;
    }

    /// <summary>
    /// Hides the icon whenever the area itself has no element (element 0), even for a villager's
    /// element icon. Otherwise circular picks the area-style sprite, and any element other than
    /// fire, wood or water hides the icon.
    /// </summary>
    private void updateElement(UIIcon component, Element element, bool circular = false) {
        if (setting.element == 0) {
            component.hide();
            return;
        }
        component.show();
        switch (element) {
            case Element.fire:
                if (circular)
                    component.GetComponent<SpriteRenderer>().sprite = elementFireOfArea;
                else
                    component.GetComponent<SpriteRenderer>().sprite = elementFire;
                break;
            case Element.wood:
                if (circular)
                    component.GetComponent<SpriteRenderer>().sprite = elementWoodOfArea;
                else
                    component.GetComponent<SpriteRenderer>().sprite = elementWood;
                break;
            case Element.water:
                if (circular)
                    component.GetComponent<SpriteRenderer>().sprite = elementWaterOfArea;
                else
                    component.GetComponent<SpriteRenderer>().sprite = elementWater;
                break;
            default:
                component.hide();
                break;
        }
    }

    #endregion
    #region Bonus Time

    void onBonusIdleEnter() {
        spriteRenderer.sprite = normalBg;

        if (bonusIcon.gameObject.activeSelf) {
            bonusIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The flash light's texture offset sweeps from 0.7 to -0.9 over 0.8 s after each 3 s pause,
    /// repeating until onBonusProcessingExit stops it.
    /// </summary>
    void onBonusProcessingEnter() {
        spriteRenderer.sprite = bonusBg;
        bonusIcon.gameObject.SetActive(true);
        flashLight.material.SetTextureOffset("_MainTex", new Vector2(0f, 0.7f));
        CocosAction.RunAction(flashLight.gameObject,
            CCRepeatForever.Create(
                CCSequence.Create(
            CCDelayTime.Create(3f),
                    CCActionTween.Create(0.8f, delegate(double value) {
                        flashLight.material.SetTextureOffset("_MainTex", new Vector2(0f, (float)value));
                    }, 0.7f, -0.9f)))
            );
        flashLight.enabled = true;
    }

    /// <summary>
    /// Shows the bonus countdown in the same hours:minutes:seconds form as production, with days
    /// folded into hours.
    /// </summary>
    void onBonusProcessing() {
        if (null == multipleSetting && bonusTimeInfo.isHiding())
            return;

        TimeSpan ts = new TimeSpan((multipleSetting.endTime - DatabaseManager.now) * TimeSpan.TicksPerMillisecond);
        bonusTimeLabel.textEx = (ts.Hours + (ts.Days * 24)).ToString("0") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
    }

    void onBonusProcessingExit() {
        bonusIcon.gameObject.SetActive(false);
        flashLight.enabled = false;
        CocosAction.StopAllActions(flashLight.gameObject);
    }

    /// <summary>
    /// Ignores a missing multiple setting. Once the end time has passed the slot returns to the
    /// normal look, and getCurrentMultipleRate drops back to 1.
    /// </summary>
    void checkIfBonusHourEnding() {
        if (multipleSetting == null)
            return;

        if (multipleSetting.endTime < DatabaseManager.now) {
            bonusHourFSM.switchState(DisplayState.idle);
        }
    }
    #endregion
    #region Actions

    /// <summary>
    /// Refreshed only in updateInfo, so it reflects the running bonus at the last show or setData.
    /// </summary>
    private ProductionMultiplesSetting multipleSetting;

    private void onShowBonusInfo(GameObject go) {
        bonusTimeInfo.show();
    }

    /// <summary>
    /// Switches directly rather than by transition, which runs onConfirmingExit and so charges the
    /// stamina and destroys the avatar.
    /// </summary>
    private void onConfirmBtnPressed(GameObject go) {
        produceFSM.switchState(DisplayState.idle);
    }

    void onCollectBtnPressed(GameObject go) {
        // The collider is disabled so repeated taps start only one harvest; in this method it is
        // re-enabled only when the capacity dialog is declined.
        collectCollider.GetComponent<BoxCollider2D>().enabled = false;
        StartCoroutine(harvestProduce());
    }

    private void onShowEquipmentInfo(GameObject go) {
        editPage.showEquipmentInfo((DatabaseManager.ItemType)produceEquipment.type, go.transform.position);
    }

    void onShowElementInfo(GameObject go) {
        editPage.showElementInfo(produceId, (Element)setting.element, go.transform.position);
    }

    private IEnumerator harvestProduce() {
        // Estimates the largest possible yield: productivity times the last rate, rounded up. For
        // example, productivity 10 and rate 1.5 give 15. If the tribe reports less room than that,
        // the player is asked before going on.
        int possibleProduction = Mathf.CeilToInt(people.productivity * setting.productRates[setting.productRates.Count - 1].rate);
        if (dbManager.getAvailableResourceByProfession(people.profession, possibleProduction) < possibleProduction) {
            int ok = -1;
            yield return
                StartCoroutine(SystemDialog.yesNoDialog(
                string.Format(dbManager.localeString("dialogs", "produceResource", "reachMaximun"), 0),
                (int y) => {
                    ok = y;
                }, string.Empty, string.Empty));
            if (ok == YesNoDialog.no) {
                collectCollider.GetComponent<BoxCollider2D>().enabled = true;
                yield break;
            }
        }

        // Cleared first so equipment from an earlier harvest is not shown if the callback never
        // sets it.
        produceEquipment = null;

        SystemDialog.showConnectingSplash();
        yield return
            StartCoroutine(dbManager.harvestProduceResource(data.produceID, delegate(int x) {
                staminaCost = x;
            }, delegate(ItemInfoObject y) {
                harvestItem = y;
            }, delegate(ItemInfoObject z) {
                produceEquipment = z;
            }));
        SystemDialog.hideConnectingSplash();
        // Copied before crediting sets harvestItem.amount to 0.
        harvestAmount = harvestItem.amount;
        if (produceEquipment != null) {
            produceEquipment.addToTribe(dbManager.tribeInfo);
            equipmentIcon.spriteRenderer.sprite = dbManager.getItemIcon(produceEquipment.type);
            int equLevel = dbManager.peopleEquipmentSettings[(DatabaseManager.ItemType)produceEquipment.type].level;
            equipmentFrame.spriteRenderer.sprite = dbManager.getEquipmentFrame(equLevel);
        }
        // The finished job's record is removed locally, and confirming then runs harvestAnim with
        // the fields filled above.
        dbManager.tribeInfo.produceDataList.Remove(data.produceID);

        produceFSM.switchState(DisplayState.confirming);

    }

    void onSpeedUpBtnPressed(GameObject go) {
        StartCoroutine(speedUpProduce());
    }

    private IEnumerator speedUpProduce() {
        // The cost comes from the label onExcuteProcessing last wrote, so it matches what the
        // player saw.
        int cost = int.Parse(speedUpCostLabel.text);
        int result = -1;
        if (dbManager.tribeInfo.soulGem >= cost) {
            yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmSpeedupProduction"), cost,
                (int r) => {
                    result = r;
                }));

            if (result == 1) {
                SystemDialog.showConnectingSplash();
                yield return
                    StartCoroutine(dbManager.speedUpProduceResource(data.produceID, cost));
                // Sets the local record's start time to 0 and deducts the gems, then switches to
                // collecting directly instead of waiting for produceEndTime.
                dbManager.tribeInfo.produceDataList[data.produceID].startProduceTime = 0;

                dbManager.tribeInfo.soulGem -= cost;

                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, cost);

                produceFSM.switchState(DisplayState.collecting);
                SystemDialog.hideConnectingSplash();
            }
            else {
                cancelSpendSoulgem.turnOn();
            }
        }
        else {
            // With too few gems, a yes answer turns on the shop trigger for the house dialogs.
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), cost, dbManager.tribeInfo.soulGem),
                delegate(int x) {
                    result = x;
                }, string.Empty, string.Empty));

            if (result == YesNoDialog.yes) {
                editPage.houseDialogs.gotoShop.turnOn();
            }
        }
    }

    /// <summary>
    /// Takes object so CCCallFunc can call it. Nothing happens without a villager or with a
    /// non-positive amount. Otherwise the amount is replaced by what
    /// getAvailableResourceByProfession returns for it, that result is added to the matching tribe
    /// counter, and the mission counters advance by one. If the result is 0, the adder still shows
    /// a "0" float text. The amount ends at 0, so later calls credit nothing more.
    /// </summary>
    private void updateStatusResources(object obj) {
        if (people == null) {
            return;
        }
        ItemInfoObject item = (ItemInfoObject)obj;
        if (item.amount <= 0)
            return;
        item.amount = dbManager.getAvailableResourceByProfession(people.profession, item.amount);
        switch ((DatabaseManager.ItemType)item.type) {
            case DatabaseManager.ItemType.meat:
                dbManager.tribeInfo.meat += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestFood, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestMeat, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.meatNumberAdder.showFloatTextAnimation(0);
                }
                break;
            case DatabaseManager.ItemType.grass:
                dbManager.tribeInfo.grass += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestFood, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestGrass, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.grassNumberAdder.showFloatTextAnimation(0);
                }
                break;
            case DatabaseManager.ItemType.fish:
                dbManager.tribeInfo.fish += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestFood, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestFish, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.fishNumberAdder.showFloatTextAnimation(0);
                }
                break;
            case DatabaseManager.ItemType.shell:
                dbManager.tribeInfo.shell += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestFood, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestShell, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.shellNumberAdder.showFloatTextAnimation(0);
                }
                break;
            case DatabaseManager.ItemType.wood:
                dbManager.tribeInfo.wood += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestGathering, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestWood, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.woodNumberAdder.showFloatTextAnimation(0);
                }
                break;
            case DatabaseManager.ItemType.stone:
                dbManager.tribeInfo.stone += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestGathering, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestStone, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.stoneNumberAdder.showFloatTextAnimation(0);
                }
                break;
            case DatabaseManager.ItemType.honey:
                dbManager.tribeInfo.honey += item.amount;
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderHarvestHoney, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestHoney, 1);
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedHarvestAny, 1);
                if (item.amount == 0) {
                    editPage.honeyNumberAdder.showFloatTextAnimation(0);
                }
                break;
        }
        item.amount = 0;
    }
    /// <summary>
    /// Uses the lowest and highest rates, each rounded up. For example, productivity 10, rates 0.5
    /// and 1.5 and a 2x bonus give "10~30".
    /// </summary>
    private string getProductionRange(People people) {
        float multipleRate = getCurrentMultipleRate();
        return Mathf.CeilToInt(people.productivity * setting.productRates[0].rate * multipleRate) + "~" +
            Mathf.CeilToInt(people.productivity * setting.productRates[setting.productRates.Count - 1].rate * multipleRate);
    }

    /// <summary>
    /// The bonus rate applies only while the bonus machine is in processing; otherwise the factor
    /// is 1.
    /// </summary>
    private float getCurrentMultipleRate() {
        if (isBonusHour()) {
            return multipleSetting.rate;
        }
        return 1;
    }

    #endregion
    #region State Tools
    /// <summary>
    /// Requires both that a villager is hovering (preview) and that it can pay the lowest stamina
    /// cost.
    /// </summary>
    public bool isWorkable() {
        return editPage.draggingVillager.data.stamina >= minStaminaCost && isPreviewing();
    }

    public bool isPreviewing() {
        return produceFSM.currentState.ID == (int)DisplayState.preview;
    }

    public bool isIdling() {
        return produceFSM.currentState.ID == (int)DisplayState.idle;
    }

    public bool isProcessing() {
        return produceFSM.currentState.ID == (int)DisplayState.processing;
    }

    public bool isCollecting() {
        return produceFSM.currentState.ID == (int)DisplayState.collecting;
    }

    public bool isConfirming() {
        return produceFSM.currentState.ID == (int)DisplayState.confirming;
    }

    public bool isBonusHour() {
        return bonusHourFSM.currentState.ID == (int)DisplayState.processing;
    }
    #endregion
    #region Particle

    /// <summary>
    /// The cutoff is rebuilt when the world-scaled size or the position changes, or when force is
    /// set, and the cache fields are updated to match.
    /// </summary>
    private void updateClippingArea(bool force = false) {
        Vector3 scale = getWorldScale();
        float newWidth = this.width * scale.x;
        float newHeight = this.height * scale.y;

        if (newWidth != _scaledWidth || newHeight != _scaledHeight
            || transform.position.x != _x || transform.position.y != _y || force) {
            
            cutoffArea = new Vector4(clippingPointA.position.x, clippingPointA.position.y,
                                     clippingPointB.position.x, clippingPointB.position.y);
            workingLabor.setCutoff(true, cutoffArea);
            fireWood.setCutoff(true, cutoffArea);
            _scaledWidth = newWidth;
            _scaledHeight = newHeight;
            _x = transform.position.x;
            _y = transform.position.y;
        }
    }

    /// <summary>
    /// Multiplies local scales up the parent chain, ignoring rotation. For example, a local scale
    /// of 2 under a parent of 0.5 gives 1.
    /// </summary>
    private Vector3 getWorldScale() { // world scale
        Vector3 scale = transform.localScale;
        Transform parent = transform.parent;
        while (parent != null) {
            scale = Vector3.Scale(scale, parent.localScale);
            parent = parent.parent;            
        }
        return scale;
    }

    private void showParticle() {
    }

    private void hideParticle() {
        particle.SetActive(false);
    }

    #endregion
    #region UIDisplay
    /// <summary>
    /// updateInfo runs after base.show so the state entry callbacks see the slot as shown.
    /// </summary>
    public override void show() {
        base.show();
        updateInfo();
    }

    public override void hide() {
        // Clears the save record and leaves both machines before the panels are hidden.
        data = null;
        produceFSM.leave();
        bonusHourFSM.leave();
        base.hide();

        // Credits a harvest whose animation was cut off before reaching updateStatusResources.
        if (harvestItem.amount > 0) {
            updateStatusResources(harvestItem);
        }

        bonusIcon.gameObject.SetActive(false);
        bonusTimeInfo.hide();

        idlePanel.hide();
        notEnoughStaminaHint.GetComponent<UILabel>().hide();
        processingPanel.hide();
        timeBar.hide();
        hideParticle();
        collectingPanel.hide();
        curHarvestBg.enabled = false;
        confirmPanel.hide();
        confirmCollider.hide();
        skipCollider.hide();
        equipment.hide();
        chest.hide();
        lockedPanel.hide();
        costPanel.hide();
        harvestPanel.hide();
        harvestCostPanel.hide();
        areaElement.hide();
        element.hide();
        elementBg.hide();
        staminaDisplay.hide();
        dragGlow.hide();
        bees.SetActive(false);
        firepit.SetActive(false);
        // The avatar is destroyed so the next show creates a fresh one for whatever villager
        // setData supplies.
        if (workingLabor != null) {
            CocosAction.StopAllActions(workingLabor.gameObject);
            UnityEngine.Object.Destroy(workingLabor.gameObject);
            workingLabor = null;
        }
        flashLight.enabled = false;
        CocosAction.StopAllActions(gameObject);
    }
    #endregion
}
