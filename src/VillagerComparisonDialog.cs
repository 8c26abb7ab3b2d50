/*
 * Shows a comparison dialog that sets a newly arrived villager beside the villagers already living
 * in the same kind of house, with the camera kept on the newcomer. open stores the newcomer,
 * collects the matching houses as sorting targets and then shows the dialog; show always rebuilds
 * the sorting buttons and the scroll list through updateInfo. Each villager card in the list calls
 * back into the on… handlers, which record the chosen villager in activatedPeople and then switch
 * houseDialogs to the matching step. Three flags track which info bubbles are open, so a release
 * anywhere, or a drag of the list, can close them.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillagerComparisonDialog : UIDialog
{
    private DatabaseManager dbManager;
    private CameraControl cameraCtrl;
    private HouseManager houseManager;
    private HouseDialogs houseDialogs;

    [Header("---- Components -----------------------------------")]
    public UIButton cancelBtn;
    public Transform villagerStatusBubbleAnchor;
    public UIEventListener statusBubbleCollider;
    public VillagerComparisonScrollAdder scrollAdder;
    public UILabel hint;
    public UILabeledButton[] sortingBtns;
    public SpriteRenderer[] sortingIcons;
    public TextMeshEx[] sortingTexts;
    public SoldierInfoBubble warriorInfoBubble;
    public AbilityInfo professionInfoBubble;
    public UIIcon sideInfoBubble;

    [Header("---- Resources ------------------------------------")]
    public Sprite[] towerIcons;

    [Header("---- Data -----------------------------------------")]
    public People activatedPeople;
    public Villager newComer;
    public int sortingOption;
    public List<House> sortingTargets = new List<House>();
    private bool isProfessionInfoShowing;
    private bool isWarriorInfoShowing;
    private bool isSideInfoShowing;

    /// <summary>
    /// Horizontal offset of the status bubble anchor; Update subtracts it from the newcomer's x so
    /// the newcomer sits beside the bubble, not at the screen centre.
    /// </summary>
    public float anchorOffset
    {
        get
        {
            return villagerStatusBubbleAnchor.localPosition.x;
        }
    }

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        cameraCtrl = CameraControl.getRuntime();
        houseManager = GameObject.Find("Managers").GetComponent<HouseManager>();
        // HouseDialogs must be on the parent object; the cancel button and all four actions route
        // through its states.
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();

        scrollAdder.initialize(this);
        professionInfoBubble.initialize();
        warriorInfoBubble.initialize();

        transform.Find("Background/Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "villagerCompare", "title"));

        UIEventListener eventListener = cancelBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += houseDialogs.exit.turnOn;
        eventListener.OnPressEndDelegateList += houseDialogs.exit.turnOn;

        foreach (UILabeledButton btn in sortingBtns)
        {
            eventListener = btn.GetComponent<UIEventListener>();
            eventListener.OnTapDelegateList += onSortingBtn;
            eventListener.OnPressEndDelegateList += onSortingBtn;
        }

        statusBubbleCollider.OnTouchStartDelegateList += showSideInfo;
        // Blocks drags that start on the status bubble, so touching it does not also drag what
        // lies behind it.
        statusBubbleCollider.OnDragStartDelegateList += UIEventListener.blockDragEvent;

        eventListener = scrollAdder.GetComponent<UIEventListener>();
        // Starting to drag the list closes the profession and warrior bubbles, whose positions
        // were taken from cards that are about to move.
        eventListener.OnDragStartDelegateList += hideInfoBubbles;

        hide();
    }

    public void open(bool animated, Villager newComer)
    {
        this.newComer = newComer;
        sideInfoBubble.transform.Find("Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("profession", newComer.data.profession.ToString(), "desc"));

        getSortingTargets();
        // Every opening starts on option 0, the view of all villagers with the newcomer's housing
        // type.
        sortingOption = 0;
        isProfessionInfoShowing = false;
        isWarriorInfoShowing = false;
        isSideInfoShowing = false;

        show();

        if (animated)
        {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    /// <summary>
    /// Fills sortingTargets only for a defender newcomer; any other type leaves it empty, so
    /// updateInfo shows no sorting buttons. Houses are kept when their type equals the newcomer's
    /// livesIn and are ordered by positionID, largest first: IDs 3, 7, 5 become 7, 5, 3.
    /// </summary>
    private void getSortingTargets()
    {
        sortingTargets.Clear();
        if (newComer.data.type != People.Type.defender) return;

        HouseType houseType = newComer.data.livesIn;
        foreach (House house in houseManager.livingPlaces)
        {
            if (house.type == (int)houseType)
            {
                sortingTargets.Add(house);
            }
        }
        sortingTargets.Sort(delegate(House x, House y)
        {
            return y.positionID.CompareTo(x.positionID);
        });
    }

    private void Update()
    {
        // dbManager is set only by initialize, so this also skips frames before initialization.
        if (isHiding() || dbManager == null) return;

        // Each frame keeps the camera on the newcomer, shifted by anchorOffset, at a fixed height
        // of 2.
        cameraCtrl.moveTo(
            new Vector2(newComer.transform.position.x - anchorOffset, 2),
            true
        );

        // Any release of the primary button closes the open bubbles; the side bubble opens on
        // touch start, so it stays up only while the press is held.
        if (Input.GetMouseButtonUp(0))
        {
            hideInfoBubbles(gameObject, Vector2.zero);
            if (isSideInfoShowing)
            {
                sideInfoBubble.hide();
                isSideInfoShowing = false;
            }
        }
    }

    /// <summary>
    /// Button 0 is "all" and button i stands for sortingTargets[i - 1]. The number shown is the
    /// target count plus one, but below 3 it becomes 0: with one matching house a choice adds
    /// nothing, so every button is hidden. With two houses, buttons 0 to 2 show; further buttons
    /// stay hidden.
    /// </summary>
    public void updateInfo()
    {
        int viewingOption = sortingTargets.Count + 1;
        if (viewingOption < 3)
        {
            viewingOption = 0;
        }

        for (int i = 0; i < sortingBtns.Length; i++)
        {
            if (i >= viewingOption)
            {
                sortingBtns[i].hide();
            }
            else
            {
                sortingBtns[i].show();
                if (i > 0)
                {
                    // towerIcons is indexed by the house type value, so it needs one sprite for
                    // each type that can appear here.
                    sortingIcons[i].sprite = towerIcons[sortingTargets[i - 1].type];
                    sortingTexts[i].setText(sortingTargets[i - 1].positionID.ToString());
                }
                else
                {
                    sortingTexts[i].setText(dbManager.localeString("dialogs", "backPack", "all"));
                }
                // The button for the current option is disabled, so pressing it again does
                // nothing.
                sortingBtns[i].enabled = sortingOption != i;
            }
        }
        // Runs after the buttons are set, because the scroll adder reads sortingOption and
        // sortingTargets to choose its villagers.
        scrollAdder.updateInfo();
    }

    public void close()
    {
        hide();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    public override void hide()
    {
        foreach (UILabeledButton btn in sortingBtns)
        {
            btn.hide();
        }
        hint.hide();
        warriorInfoBubble.hide();
        professionInfoBubble.hide();
        sideInfoBubble.hide();
        base.hide();
    }

    public void onSortingBtn(GameObject go)
    {
        // The button's UIComponent id is used as the option, so ids must run 0, 1, 2… in the same
        // order as sortingBtns.
        sortingOption = go.GetComponent<UIComponent>().id;
        updateInfo();
    }

    public void onRefillStamina(People activatedPeople)
    {
        this.activatedPeople = activatedPeople;
        // The villager is stored before the state is turned on, so activatedPeople already holds
        // the target when that step starts.
        houseDialogs.refillStamina.turnOn();
    }

    public void onRecallVillager(People activatedPeople)
    {
        this.activatedPeople = activatedPeople;
        houseDialogs.recall.turnOn();
    }

    public void onBanishVillager(People activatedPeople)
    {
        this.activatedPeople = activatedPeople;
        houseDialogs.banish.turnOn();
    }

    public void onShowDetail(People activatedPeople)
    {
        this.activatedPeople = activatedPeople;
        houseDialogs.showDetail.turnOn();
    }

    public void showProfessionInfo(People people, Vector3 launchPosition)
    {
        string descrip;

        // Workers are described by their profession; other types are described by the first active
        // skill of the soldier settings at their profession index.
        if (people.type == People.Type.worker)
        {
            descrip = dbManager.localeString("profession", people.profession.ToString(), "desc");
        }
        else
        {
            AbilityInfoObject ability = dbManager.abilitySettings[dbManager.soldierSettings[(int)people.profession].activeSkills[0]];
            descrip = dbManager.getAbilityDesc(ability.id);
        }

        professionInfoBubble.show(descrip, launchPosition);
        isProfessionInfoShowing = true;
    }

    public void showWarriorInfo(People people, Vector3 launchPosition)
    {
        warriorInfoBubble.setData(people);
        warriorInfoBubble.setPosition(launchPosition);
        warriorInfoBubble.show();
        isWarriorInfoShowing = true;
    }

    public void showSideInfo(GameObject go)
    {
        sideInfoBubble.show();
        isSideInfoShowing = true;
    }

    /// <summary>
    /// The (GameObject, Vector2) signature fits the list's drag-start delegate; Update calls it
    /// with Vector2.zero.
    /// </summary>
    public void hideInfoBubbles(GameObject go, Vector2 delta)
    {
        if (isWarriorInfoShowing)
        {
            warriorInfoBubble.hide();
            isWarriorInfoShowing = false;
        }
        if (isProfessionInfoShowing)
        {
            professionInfoBubble.hide();
            isProfessionInfoShowing = false;
        }
    }
}
