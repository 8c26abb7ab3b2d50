/*
 * Shows the watchtower's exploration slots, with one ExploreDisplay bound to each entry of the
 * tribe's discovery list by index. initialize pads that list when it is shorter than the number of
 * displays, so every display gets an entry. open records whether the tower is only being observed,
 * clears one-time flags and saves member data if any flag changed, then shows the dialog, which
 * pushes the observe mode to each display and refreshes it. Explore presses come back as
 * coroutines that store the chosen display and switch houseDialogs to the start-explore step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WatchtowerDialog : UIDialog
{
    private DatabaseManager dbManager;
    private ZooManager zooManager;
    private HouseDialogs houseDialogs;
    public ExploreDisplay[] exploreDisplays;
    public ExploreDisplay curExploreDisplay;
    private bool isObserve;

    public int dinoLevel
    {
        get; private set;
    }

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        zooManager = GameObject.Find("Managers").GetComponent<ZooManager>();
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();

        // Missing entries are added with ids that continue from the list's length (count + 1 and
        // up), so index i always has an entry before displays[i] is bound to it.
        if (exploreDisplays.Length > dbManager.tribeInfo.discovery.Count)
        {
            Debug.LogError("Warning dbManger.tribeInfo.discovery length is wrong:" + dbManager.tribeInfo.discovery.Count);
            for (int i = dbManager.tribeInfo.discovery.Count; i < exploreDisplays.Length; i++)
            {
                dbManager.tribeInfo.discovery.Add(new Discovery(i + 1, 1, 0));
            }
        }
        for (int i = 0; i < exploreDisplays.Length; i++)
        {
            exploreDisplays[i].initialize(this, dbManager.tribeInfo.discovery[i], zooManager);
        }

        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "watchTower", "title"));

        UIEventListener eventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += houseDialogs.exit.turnOn;
        eventListener.OnPressEndDelegateList += houseDialogs.exit.turnOn;

        eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += houseDialogs.back.turnOn;
        eventListener.OnPressEndDelegateList += houseDialogs.back.turnOn;

        hide();
    }

    public void open(bool animated, bool isObserve = false)
    {
        this.isObserve = isObserve;

        // Each flag is cleared once, and member data is saved only when one of them actually
        // changed.
        bool needUpdate = false;
        if (!dbManager.watchtowerTutorialShow 
            && dbManager.missionCenter.isTutorialFinished()) 
        {
            dbManager.watchtowerTutorialShow = true;
            needUpdate = true;
        }

        if (dbManager.exploreUnlockZone) {
            dbManager.exploreUnlockZone = false;
            needUpdate = true;
        }

        if (needUpdate) {
            dbManager.updateMemberData();
        }
        
        show();

        if (animated)
        {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    public void updateInfo()
    {
        foreach (ExploreDisplay exploreDisplay in exploreDisplays)
        {
            exploreDisplay.isObserved = isObserve;
            exploreDisplay.updateInfo();
        }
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

    /// <summary>
    /// The display is stored before startExplore is turned on, so curExploreDisplay already names
    /// the slot when that step starts.
    /// </summary>
    public IEnumerator exploreBtnPressed(ExploreDisplay curExploreDisplay)
    {
        this.curExploreDisplay = curExploreDisplay;
        houseDialogs.startExplore.turnOn();
        yield return null;
    }

    /// <summary>
    /// Each display's dino is created in turn, and each one waits for the previous to finish.
    /// </summary>
    public IEnumerator instantiateExploreDino()
    {
        foreach (var display in exploreDisplays)
        {
            yield return StartCoroutine(display.instantiateDino());
        }
    }

    public void setTargetDino(int dinoLevel)
    {
        this.dinoLevel = dinoLevel;
    }
}
