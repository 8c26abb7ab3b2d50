/*
 * Shows a row of notification icons that point the player at pending game events, and moves the
 * camera to the matching object when one is pressed. initialize must run first: it caches the
 * camera, database, mailbox and managers from the given TribalManager, binds each button to a
 * handler method by name, and measures how many icons fit. Each frame Update walks a fixed
 * priority list of conditions, puts each active icon in the next free slot going left, and hides
 * everything once the slot budget is used. Update also stores the objects it found in fields that
 * the handlers later read to aim the camera.
 */
using UnityEngine;

public class EventNaviBar : MonoBehaviour
{
    //database
    private CameraControl cameraCtrl;
    private DatabaseManager dbManager;
    private Mailbox mailbox;
    /// <summary>
    /// Its size decides how many slots are reserved for the position bar; when it is not assigned,
    /// Update reserves 3 slots instead.
    /// </summary>
    public PositionNaviBar positionNaviBar;

    public UIScreenButton newCommerBtn;
    public UIScreenButton tribalEventBtn;
    public UIScreenButton hocEventBtn;
    public UIScreenButton upgradeHouseBtn;
    public UIScreenButton newConstructedHouseBtn;
    public UIScreenButton newConstructedZooBtn;
    public UIScreenButton isAnyExploreDoneBtn;
    public UIScreenButton isAnyEvoItemDoneBtn;
    public UIScreenButton getFriendPointBtn;
    public UIScreenButton getNewMailBtn;
    public UIScreenButton getDailySoulgemBtn;
    public UIScreenButton nationWarStartBtn;
    public UIScreenButton foodAvailableBtn;
    public UIScreenButton materialAvailableBtn;
    public UIScreenButton honeyAvailableBtn;
    public UIScreenButton needHealingBtn;
    public UIScreenButton healingDoneBtn;
    public UIScreenButton newSpaceHintBtn;
    public UIScreenButton productionBonusHour;
    public Sprite maleIcon;
    public Sprite femaleIcon;
    public Sprite friendEventIcon;
    public Sprite salesEventIcon;
    /// <summary>
    /// Set by hide() and cleared by show() and initialize; while true, Update hides every icon each
    /// frame and skips the condition checks.
    /// </summary>
    private bool isHiding;
    /// <summary>
    /// Slot count for the full visible width, computed once in initialize from the camera's left
    /// and right markers.
    /// </summary>
    private int maxIconOnScreen;
    /// <summary>
    /// Public but overwritten every frame in Update, so a value set from outside does not last.
    /// </summary>
    public int maxIconCnt;

    HouseManager houseManager;
    ZooManager zooManager;
    SLGpeopleManager slgPeopleManager;
    SLGtribalManager slgTribalManager;
    SLGHouseManager slgHouseManager;

    /// <summary>
    /// Until this sets cameraCtrl, Update's null check on the camera hides all icons and returns,
    /// so none of the managers below are touched before they are cached.
    /// </summary>
    public void initialize(TribalManager tribalManager)
    {
        cameraCtrl = CameraControl.getRuntime();
        dbManager = DatabaseManager.getRuntime();
        mailbox = dbManager.mailbox;
        houseManager = tribalManager.houseManager;
        zooManager = tribalManager.zooManager;
        slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
        slgTribalManager = tribalManager.GetComponent<SLGtribalManager>();
        slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();

        // Each button is given this transform and the name of a public handler below;
        // needHealingBtn and healingDoneBtn both use goHealingShrine.
        newCommerBtn.target = transform;
        newCommerBtn.methodName = "goNewCommer";
        tribalEventBtn.target = transform;
        tribalEventBtn.methodName = "goTribalEvent";
        hocEventBtn.target = transform;
        hocEventBtn.methodName = "startHOCconstruction";
        upgradeHouseBtn.target = transform;
        upgradeHouseBtn.methodName = "goUpgradeTower";
        newConstructedHouseBtn.target = transform;
        newConstructedHouseBtn.methodName = "goNewConstructedTower";
        newConstructedZooBtn.target = transform;
        newConstructedZooBtn.methodName = "goNewConstructedZoo";
        isAnyExploreDoneBtn.target = transform;
        isAnyExploreDoneBtn.methodName = "goIsAnyExploreDone";
        isAnyEvoItemDoneBtn.target = transform;
        isAnyEvoItemDoneBtn.methodName = "goIsAnyEvoItemDone";
        getFriendPointBtn.target = transform;
        getFriendPointBtn.methodName = "goBackpacker";
        getNewMailBtn.target = transform;
        getNewMailBtn.methodName = "goMailbox";
        getDailySoulgemBtn.target = transform;
        getDailySoulgemBtn.methodName = "goHOC";
        nationWarStartBtn.target = transform;
        nationWarStartBtn.methodName = "goNationWar";
        foodAvailableBtn.target = transform;
        foodAvailableBtn.methodName = "goFarmhouse";
        materialAvailableBtn.target = transform;
        materialAvailableBtn.methodName = "goGatheringCamp";
        honeyAvailableBtn.target = transform;
        honeyAvailableBtn.methodName = "goApiary";
        needHealingBtn.target = transform;
        needHealingBtn.methodName = "goHealingShrine";
        healingDoneBtn.target = transform;
        healingDoneBtn.methodName = "goHealingShrine";
        newSpaceHintBtn.target = transform;
        newSpaceHintBtn.methodName = "goHouseNewSpace";
        productionBonusHour.target = transform;
        productionBonusHour.methodName = "goBonusHourHouse";
        // Writes GlobalSettings.version into the TextMesh of a child named "Version"; this needs
        // that child to exist.
        transform.Find("Version").GetComponent<TextMesh>().text = GlobalSettings.version;

        isHiding = false;
        // Measured once here, so later moves of the camera's left or right markers do not change
        // the slot count.
        maxIconOnScreen = getMaximumIconCountOnScreen();
    }

    void Update()
    {
        // Also covers a destroyed or never-assigned camera, since UnityEngine.Object converts to
        // false in those cases.
        if (!cameraCtrl || isHiding)
        {
            newCommerBtn.hide();
            tribalEventBtn.hide();
            hocEventBtn.hide();
            upgradeHouseBtn.hide();
            newConstructedHouseBtn.hide();
            newConstructedZooBtn.hide();
            isAnyExploreDoneBtn.hide();
            isAnyEvoItemDoneBtn.hide();
            getFriendPointBtn.hide();
            getNewMailBtn.hide();
            getDailySoulgemBtn.hide();
            nationWarStartBtn.hide();
            foodAvailableBtn.hide();
            materialAvailableBtn.hide();
            honeyAvailableBtn.hide();
            needHealingBtn.hide();
            healingDoneBtn.hide();
            newSpaceHintBtn.hide();
            productionBonusHour.hide();
            return;
        }

        //dynamically arrange events icons

        int showOrder = 0;
        // Slot budget for this frame. Example: maxIconOnScreen 10 and positionNaviBar.size 2.7
        // give 10 - 2 = 8 slots; with no positionNaviBar, 10 - 3 = 7. A zero or negative budget
        // hides every icon.
        maxIconCnt = maxIconOnScreen - (positionNaviBar ? Mathf.FloorToInt(positionNaviBar.size) : 3);

        //nationWarStart
        if (showOrder < maxIconCnt && DatabaseManager.now > dbManager.nationWarSettings.startTime && DatabaseManager.now < dbManager.nationWarSettings.endTime)
        {
            // Slot x is -0.45 - 0.9 * showOrder, giving -0.45, -1.35, -2.25 and so on. The 0.9
            // step matches the divisor in getMaximumIconCountOnScreen.
            nationWarStartBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            nationWarStartBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            nationWarStartBtn.hide();
        }

        //getFriendPoint
        backpacker = slgPeopleManager.getBackpacker();
        if (showOrder < maxIconCnt && backpacker != null)
        {
            getFriendPointBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            getFriendPointBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            getFriendPointBtn.hide();
        }

        //newZoo
        newConstructedZoo = zooManager.getNewConstructedZoo();
        if (showOrder < maxIconCnt && newConstructedZoo != null)
        {
            newConstructedZooBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            // The flag makes the sound play once each time the icon appears. It is cleared
            // whenever the icon is hidden, including when it is pushed out by the budget, so the
            // sound plays again when the icon returns.
            if (!newConstructedZooAudioPlay)
            {
                SFXspeaker.play(gameObject, "build_zoo", 0.9f);
                newConstructedZooAudioPlay = true;
            }
            newConstructedZooBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            newConstructedZooBtn.hide();
            newConstructedZooAudioPlay = false;
        }

        //isAnyExploreDone
        isAnyExploreDone = slgHouseManager.isAnyExploreDone();
        if (showOrder < maxIconCnt && isAnyExploreDone != null)
        {
            isAnyExploreDoneBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            isAnyExploreDoneBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            isAnyExploreDoneBtn.hide();
        }

        //needHealing
        if (showOrder < maxIconCnt && slgPeopleManager.isAnyoneNeedToHeal())
        {
            needHealingBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            needHealingBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            needHealingBtn.hide();
        }

        //healingDone
        if (showOrder < maxIconCnt && slgPeopleManager.isAnyoneHealedDone())
        {
            healingDoneBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            healingDoneBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            healingDoneBtn.hide();
        }

        //honeyAvailable
        if (showOrder < maxIconCnt && houseManager.apiary != null && houseManager.apiary.isAnythingDone)
        {
            honeyAvailableBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            honeyAvailableBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            honeyAvailableBtn.hide();
        }

        //foodAvailable
        if (showOrder < maxIconCnt && houseManager.farmhouse != null && houseManager.farmhouse.isAnythingDone)
        {
            foodAvailableBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            foodAvailableBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            foodAvailableBtn.hide();
        }

        //materialAvailable
        if (showOrder < maxIconCnt && houseManager.gatheringCamp != null && houseManager.gatheringCamp.isAnythingDone)
        {
            materialAvailableBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            materialAvailableBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            materialAvailableBtn.hide();
        }

        //productionBonusHourHouse
        if (showOrder < maxIconCnt && houseManager.isAnyProductionBonusHour())
        {
            productionBonusHour.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            productionBonusHour.show();
            showOrder = showOrder + 1;
        }
        else
        {
            productionBonusHour.hide();
        }

        //isAnyEvoItemDone
        if (showOrder < maxIconCnt && houseManager.evoWorkshop != null && houseManager.evoWorkshop.isSomethingDone)
        {
            isAnyEvoItemDoneBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            isAnyEvoItemDoneBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            isAnyEvoItemDoneBtn.hide();
        }

        //constructionTask
        if (showOrder < maxIconCnt && houseManager.houseOfChiefs is HOCconstruction && (houseManager.houseOfChiefs as HOCconstruction).isActivating)
        {
            hocEventBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            hocEventBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            hocEventBtn.hide();
        }

        //getDailySoulgem
        if (showOrder < maxIconCnt && houseManager.fortuneSculpture.canBeCollected)
        {
            getDailySoulgemBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            getDailySoulgemBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            getDailySoulgemBtn.hide();
        }

        //checkTribalEvent
        if (showOrder < maxIconCnt && slgTribalManager.eventIssuer != null)
        {
            // An itemID of exactly 4 selects friendEventIcon; any other value selects
            // salesEventIcon.
            if (slgTribalManager.currentEventReward.itemID != 4)
            {
                tribalEventBtn.renderer.sprite = salesEventIcon;
            }
            else
            {
                tribalEventBtn.renderer.sprite = friendEventIcon;
            }
            tribalEventBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            if (!tribalEventAudioPlay)
            {
                SFXspeaker.play(gameObject, "randomevent", 0.9f);
                tribalEventAudioPlay = true;
            }
            tribalEventBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            tribalEventBtn.hide();
            tribalEventAudioPlay = false;
        }

        //newHouse
        newConstructedTower = slgHouseManager.getNewConstructedHouse();
        if (showOrder < maxIconCnt && newConstructedTower != null)
        {
            newConstructedHouseBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            if (!newConstructedHouseAudioPlay)
            {
                SFXspeaker.play(gameObject, "build_done", 0.9f);
                newConstructedHouseAudioPlay = true;
            }
            newConstructedHouseBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            newConstructedHouseBtn.hide();
            newConstructedHouseAudioPlay = false;
        }

        //upgradeHouse
        upgradeTower = slgHouseManager.getUpgardeableHouse();
        if (showOrder < maxIconCnt && upgradeTower != null)
        {
            upgradeHouseBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            upgradeHouseBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            upgradeHouseBtn.hide();
        }

        //getNewMail
        if (showOrder < maxIconCnt && mailbox.newMailArrives)
        {
            getNewMailBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            getNewMailBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            getNewMailBtn.hide();
        }

        //newCommer
        if (showOrder < maxIconCnt && slgPeopleManager.showNewPeopleNotification)
        {
            // Male uses maleIcon; any other gender value uses femaleIcon.
            if (slgPeopleManager.newPeople.data.gender == People.Gender.male)
            {
                newCommerBtn.renderer.sprite = maleIcon;
            }
            else
            {
                newCommerBtn.renderer.sprite = femaleIcon;
            }
            if (!newCommerAudioPlay)
            {
                SFXspeaker.play(gameObject, "movein", 0.9f);
                newCommerAudioPlay = true;
            }
            newCommerBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            newCommerBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            newCommerBtn.hide();
            newCommerAudioPlay = false;
        }

        //newSpace
        if (showOrder < maxIconCnt && houseManager.isAnyHouseNewSpace())
        {
            newSpaceHintBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * showOrder, 0.45f, 0f);
            newSpaceHintBtn.show();
            showOrder = showOrder + 1;
        }
        else
        {
            newSpaceHintBtn.hide();
        }
    }

    //button function
    public void goNewCommer()
    {
        if (slgPeopleManager.showNewPeopleNotification)
        {
            cameraCtrl.moveTo(slgPeopleManager.newPeople.transform.position, false);
        }
    }

    public void goTribalEvent()
    {
        if (slgTribalManager.eventIssuer != null)
        {
            cameraCtrl.moveTo(slgTribalManager.eventIssuer.transform.position, false);
        }
    }

    public void goHOC()
    {
        if (houseManager.houseOfChiefs != null)
        {
            cameraCtrl.moveTo(houseManager.houseOfChiefs.transform.position, false);
        }
    }

    /// <summary>
    /// Moves the camera to the house of chiefs in every case, but only calls startMission.turnOn()
    /// when that house is an HOCconstruction.
    /// </summary>
    public void startHOCconstruction()
    {
        if (houseManager.houseOfChiefs != null)
        {
            cameraCtrl.moveTo(houseManager.houseOfChiefs.transform.position, false);
            if (houseManager.houseOfChiefs is HOCconstruction)
            {
                (houseManager.houseOfChiefs as HOCconstruction).startMission.turnOn();
            }
        }
    }

    /// <summary>
    /// Uses the tower cached by the last Update and aims one unit to the right of it;
    /// goNewConstructedTower and goMailbox use the same offset.
    /// </summary>
    public void goUpgradeTower()
    {
        if (upgradeTower != null)
        {
            cameraCtrl.moveTo(upgradeTower.transform.position + Vector3.right, false);
        }
    }

    public void goNewConstructedTower()
    {
        if (newConstructedTower != null)
        {
            cameraCtrl.moveTo(newConstructedTower.transform.position + Vector3.right, false);
        }
    }

    public void goNewConstructedZoo()
    {
        if (newConstructedZoo != null)
        {
            cameraCtrl.moveTo(newConstructedZoo.transform.position, false);
        }
    }

    public void goIsAnyExploreDone()
    {
        if (isAnyExploreDone != null)
        {
            cameraCtrl.moveTo(isAnyExploreDone.transform.position, false);
        }
    }

    public void goIsAnyEvoItemDone()
    {
        cameraCtrl.moveTo(houseManager.evoWorkshop.transform.position + Vector3.right, false);
    }

    public void goFarmhouse()
    {
        if (houseManager.farmhouse != null)
        {
            cameraCtrl.moveTo(houseManager.farmhouse.transform.position, false);
        }
    }

    public void goGatheringCamp()
    {
        if (houseManager.gatheringCamp != null)
        {
            cameraCtrl.moveTo(houseManager.gatheringCamp.transform.position, false);
        }
    }

    public void goApiary()
    {
        if (houseManager.apiary != null)
        {
            cameraCtrl.moveTo(houseManager.apiary.transform.position, false);
        }
    }

    public void goHealingShrine()
    {
        if (houseManager.healingShrine != null)
        {
            cameraCtrl.moveTo(houseManager.healingShrine.transform.position, false);
        }
    }

    /// <summary>
    /// Picks one target by priority and returns after the first camera move. It first tries the
    /// first house marked true in houseNewSpaceUnlockHint that is found in livingPlaces. If none is
    /// found and exploreUnlockZone is set, it tries the first zoo with a dino whose discoverId is
    /// negative. Otherwise it goes to the evo workshop when evoItemUnlock is set.
    /// </summary>
    public void goHouseNewSpace()
    {
        foreach (var houseUnlockHint in dbManager.houseNewSpaceUnlockHint)
        {
            if (houseUnlockHint.Value)
            {
                // A hint whose key matches no living place is skipped, and the loop goes on to the
                // next hint.
                House house = houseManager.livingPlaces.Find(x => x.id == houseUnlockHint.Key);
                if (house != null)
                {
                    cameraCtrl.moveTo(house.transform.position, false);
                    return;
                }
            }
        }

        if (dbManager.exploreUnlockZone)
        {
            Zoo zoo = zooManager.zoos.Find(x => x.dino != null && x.dino.discoverId < 0);
            if (zoo != null)
            {
                cameraCtrl.moveTo(zoo.transform.position, false);
                return;
            }
        }

        if (dbManager.evoItemUnlock)
        {
            cameraCtrl.moveTo(houseManager.evoWorkshop.transform.position, false);
        }
    }

    public void goBackpacker()
    {
        if (backpacker != null)
        {
            cameraCtrl.moveTo(backpacker.transform.position, false);
        }
    }

    public void goMailbox()
    {
        cameraCtrl.moveTo(houseManager.postoffice.transform.position + Vector3.right, false);
    }

    public void goNationWar()
    {
        // Moves to x = mouseBoundary.xMax with y and z at zero, the right edge of the camera's
        // allowed area.
        cameraCtrl.moveTo(Vector3.right * cameraCtrl.mouseBoundary.xMax, false);
    }

    /// <summary>
    /// Uses the first setting whose window contains now (start inclusive, end exclusive), and
    /// integer-divides its produceId by 10 to choose a building. Example: 134 / 10 = 13 goes to the
    /// apiary, 125 gives 12 for the gathering camp, and 118 gives 11 for the farmhouse. If no
    /// setting is active, produceId stays 0 and nothing moves.
    /// </summary>
    public void goBonusHourHouse()
    {
        int produceId = 0;
        foreach (ProductionMultiplesSetting setting in dbManager.produceMultiplesSettings)
        {
            if (setting.startTime <= DatabaseManager.now && DatabaseManager.now < setting.endTime)
            {
                produceId = setting.produceId / 10;
                break;
            }
        }

        if (produceId == 13)
        {
            goApiary();
        }
        else if (produceId == 12)
        {
            goGatheringCamp();
        }
        else if (produceId == 11)
        {
            goFarmhouse();
        }
    }

    /// <summary>
    /// Only clears the flag; the icons come back on the next Update.
    /// </summary>
    public void show()
    {
        isHiding = false;
    }

    /// <summary>
    /// Only sets the flag; the icons are hidden on the next Update.
    /// </summary>
    public void hide()
    {
        isHiding = true;
    }

    /// <summary>
    /// One flag per icon with a sound, set when its sound has played and cleared when the icon is
    /// hidden.
    /// </summary>
    private bool newCommerAudioPlay;
    private bool tribalEventAudioPlay;
    private bool newConstructedHouseAudioPlay;
    private bool newConstructedZooAudioPlay;

    /// <summary>
    /// Targets found by Update and read by the button handlers, so a click uses the state from the
    /// most recent frame.
    /// </summary>
    private Tower upgradeTower;
    private Tower newConstructedTower;
    private Zoo isAnyExploreDone;
    private Zoo newConstructedZoo;
    private Villager backpacker;

    /// <summary>
    /// Number of 0.9-wide slots between the camera's left and right markers, rounded down. Example:
    /// a width of 8.2 gives 8.2 / 0.9 ≈ 9.11, which floors to 9.
    /// </summary>
    public int getMaximumIconCountOnScreen()
    {
        float screenDistance = cameraCtrl.right.position.x - cameraCtrl.left.position.x;
        return Mathf.FloorToInt(screenDistance / 0.9f);
    }
}
