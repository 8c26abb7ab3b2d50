/*
 * Lets the player equip up to two fighters on one creature. open normalises the creature's
 * equipPeopleIds to two entries, with -1 meaning empty, and keeps a snapshot. Drags then edit that
 * list in place, and close saves it only if it differs from the snapshot. dragFrom records the
 * drag source. While a drag is active, Update moves the dragger along the smoothed pointer path,
 * lights the target slot and calls stopDrag on release. Button and tap handlers store
 * activatedPeople and switch on DinoDialogs triggers, which perform the actual refill, recall,
 * detail or navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarriorSelectionDialog : UIDialog
{
    DatabaseManager dbManager;
    DinoDialogs dinoDialogs;
    public UIButton warriorListUpBtn;
    public UIButton warriorListDownBtn;
    public SoldierInfoBubble soldierInfoBubble;
    public WarriorSelectionScrollAdder scrollAdder;
    /// <summary>
    /// True while soldierInfoBubble is visible. Update closes the bubble on any pointer release.
    /// </summary>
    bool isAbilityInfoShowing;

    /// <summary>
    /// Only togglePatientListAnim changes this value. The slot panels and the list read it to
    /// decide layout and whether taps act.
    /// </summary>
    public PeopleInfoDisplay.Type displayType { get; private set; }
    public DinoDynamicInfoObject  dinoInfo;

    // 拖拽屬性
    public WarriorSelectionDisplay activatedDisplay;
    public People                  activatedPeople;
    public BoxCollider2D           slot1;
    public BoxCollider2D           slot2;
    public WarriorDropPanel        dropArea1;
    public WarriorDropPanel        dropArea2;
    public UIIcon                  glow1;
    public UIIcon                  glow2;
    /// <summary>
    /// Copy of equipPeopleIds taken in open. close compares against it to decide whether a save is
    /// needed.
    /// </summary>
    List<int> equippedVillagerBackup = new List<int>();
    public Villager dragger;
    /// <summary>
    /// Receives the pointer position each frame during a drag, and its value() gives the dragger's
    /// position.
    /// </summary>
    AverageTrack route = new AverageTrack(8);
    /// <summary>
    /// 0 means no drag, 1 or 2 means dragging out of that slot, and 3 means dragging from the
    /// scroll list.
    /// </summary>
    int dragFrom;
    public Sprite emptyWarriorIcon;

    // -------------------------------------------------------------- Init & Update
    public override void initialize() {
        dbManager = DatabaseManager.getRuntime();
        dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

        soldierInfoBubble.initialize();
        scrollAdder.initialize(this);
        dropArea1.initialize(this);
        dropArea2.initialize(this);

        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString(
            "dialogs", "zoo", "equipWarrior"
        ));

        // 設定事件
        UIEventListener eventListener;
        eventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        // These buttons only switch on DinoDialogs triggers. The work itself happens wherever
        // those triggers are handled.
        eventListener.OnTapDelegateList += dinoDialogs.exit.turnOn;
        eventListener.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
        eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += dinoDialogs.back.turnOn;
        eventListener.OnPressEndDelegateList += dinoDialogs.back.turnOn;
        eventListener = warriorListUpBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += dinoDialogs.changePeopleDisplayType.turnOn;
        eventListener.OnPressEndDelegateList += dinoDialogs.changePeopleDisplayType.turnOn;
        eventListener = warriorListDownBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += dinoDialogs.changePeopleDisplayType.turnOn;
        eventListener.OnPressEndDelegateList += dinoDialogs.changePeopleDisplayType.turnOn;
        eventListener = scrollAdder.GetComponent<UIEventListener>();
        // Starting to scroll the list closes any open profession bubble.
        eventListener.OnDragStartDelegateList += delegate(GameObject x, Vector2 y) {
            hideAbilityInfo();
        };
        eventListener = slot1.GetComponent<UIEventListener>();
        eventListener.OnDragStartDelegateList += startDragFromSlot1;
        eventListener = slot2.GetComponent<UIEventListener>();
        eventListener.OnDragStartDelegateList += startDragFromSlot2;

        // 隱藏面板
        hide();
    }

    void Update()  {
        if (isHiding()) {
            return;
        }

        // 處理淡出螢幕
        if (isAbilityInfoShowing) {
            if (Input.GetMouseButtonUp(0)) {
                hideAbilityInfo();
            }
        }

        if (dragFrom > 0) {
            // For placement the pointer is converted at depth -9 and shifted down one unit, so the
            // figure hangs below the finger. Hit testing in getMouseSlotPos converts at depth 0.
            Vector3 mousePosition = CameraControl.convertMousePositionToWorld(Input.mousePosition, -9) + Vector3.down * 1;
            route.add(mousePosition);
            dragger.transform.position = route.value();

            // 處理動畫播放
            dragger.sAnim.Update(Time.deltaTime);

            // 偵測應該停放在什麼位置
            int slotPos = getMouseSlotPos();
            {
                glow1.hide();
                glow2.hide();
                // A slot glows only while dragging from the list over an empty slot. Any other
                // position gives 3 from getMouseSlotPos, so neither glow lights.
                if (dragFrom == 3 && slotPos <= 2) {
                    if (slotPos == 1) {
                        glow1.show();
                    } else {
                        glow2.show();
                    }
                }
            }

            // 停放
            if (Input.GetMouseButtonUp(0)) {
                stopDrag();
            }
        }
    }

    // -------------------------------------------------------------- Overridding
    public void updateInfo() {
        scrollAdder.updateInfo();
        updateToggleButton();
        updateWarriorSlots();
    }

    void updateWarriorSlots() {
        // Reads indices 0 and 1 directly, which relies on open having guaranteed at least two
        // entries.
        dropArea1.setPeopleID(dinoInfo.equipPeopleIds[0]);
        dropArea2.setPeopleID(dinoInfo.equipPeopleIds[1]);
    }

    People.Profession getProfessionByPeopleID(int id) {
        People people = dbManager.tribeInfo.people.Find((x) => {
            return x.id == id;
        });
        if (people != null) {
            return people.profession;
        }
        // valueHolder stands for "no person". loadProfessionIcon maps it to emptyWarriorIcon.
        return People.Profession.valueHolder;
    }

    Sprite loadProfessionIcon(People.Profession p) {
        if (p == People.Profession.valueHolder) {
            return emptyWarriorIcon;
        }
        // The file name is the three-digit profession value, an underscore and the enum name, for
        // example value 7 gives "007_" followed by its name.
        string imageName = ((int)p).ToString("000") + "_" + p.ToString();
        return Resources.Load<Sprite>("Profession/Icons/" + imageName);
    }

    // -------------------------------------------------------------- Outer interface
    public void open(bool animated, DinoDynamicInfoObject dinoInfo) {
        this.dinoInfo = dinoInfo;
        // A list with fewer than two entries is reset to [-1, -1], which drops a single existing
        // entry. Longer lists are kept as they are, but only the first two entries are used by the
        // slots.
        if (dinoInfo.equipPeopleIds.Count < 2) {
            dinoInfo.equipPeopleIds.Clear();
            dinoInfo.equipPeopleIds.AddRange(new int[2]{ -1, -1 });
        }
        equippedVillagerBackup.Clear();
        equippedVillagerBackup.AddRange(dinoInfo.equipPeopleIds);

        // 開啟行程內的狀態
        {
            isAbilityInfoShowing = false;
            // Clears bubble and drag state left over from an earlier session.
            dragFrom = 0;
        }

        show();
        if (animated) {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }
    public void close() {
        // The first differing entry starts one save of the whole list and stops the loop. An
        // unchanged list saves nothing.
        for (int i = 0; i < equippedVillagerBackup.Count; ++i) {
            if (dinoInfo.equipPeopleIds[i] != equippedVillagerBackup[i]) {
                StartCoroutine(dbManager.changeEquipPeopleIds(dinoInfo.id, dinoInfo.equipPeopleIds));
                break;
            }
        }
        hide();
    }
    public override void show() {
        // Refreshes the list, toggle buttons and slots before the dialog becomes visible.
        updateInfo();
        base.show();
    }

    public override  void hide() {
        hideAbilityInfo();
        warriorListUpBtn.hide();
        warriorListDownBtn.hide();
        base.hide();
    }

    void updateToggleButton() {
        if (displayType == PeopleInfoDisplay.Type.Complete) {
            warriorListUpBtn.show();
            warriorListDownBtn.hide();
        } else {
            warriorListUpBtn.hide();
            warriorListDownBtn.show();
        }
    }

    // -------------------------------------------------------------- Event handler
    public void onRefillStamina(People activatedPeople) {
        this.activatedPeople = activatedPeople;
        dinoDialogs.refillStamina.turnOn();
    }

    public void onRecallVillager(People activatedPeople) {
        this.activatedPeople = activatedPeople;
        dinoDialogs.recallVillager.turnOn();
    }

    public void showProfessionInfo(People people, Vector3 launchPosition) {
        isAbilityInfoShowing = true;
        soldierInfoBubble.setData(people);
        soldierInfoBubble.setPosition(launchPosition);
        soldierInfoBubble.show();
    }

    public void hideAbilityInfo() {
        soldierInfoBubble.hide();
        isAbilityInfoShowing = false;
    }

    public void onDetailBtnPressed(People activatedPeople) {
        this.activatedPeople = activatedPeople;
        dinoDialogs.showDetail.turnOn();
    }

    public IEnumerator togglePatientListAnim() {
        float time = 0.2f;
        CCActionInterval moveAction = null;

        // The type is switched before the tween is built, so sizeAnimation receives the new type.
        // Going to Simple resizes first and then re-lays out the items when the tween ends. Going
        // to Complete re-lays out immediately while the resize runs in parallel.
        if (displayType == PeopleInfoDisplay.Type.Complete) {
            displayType = PeopleInfoDisplay.Type.Simple;
            moveAction = CCSequence.Create(
               CCEaseIn.Create(CCActionTween.Create(time, scrollAdder.sizeAnimation, displayType, 0f, 1f), 2),

                // 完成動畫時，重新排版該面板
                CCCallFunc.Create(delegate () {
                    scrollAdder.setDisplayType(displayType);
                })
             );
        } else {
            displayType = PeopleInfoDisplay.Type.Complete;
            moveAction = CCSpawn.Create(
                CCCallFunc.Create(delegate () {
                    scrollAdder.setDisplayType(displayType);
                }),
                CCEaseOut.Create(CCActionTween.Create(time, scrollAdder.sizeAnimation, displayType, 0f, 1f), 2)
            );
        }

        // The trigger is switched on only after the resize and the toggle-button update, so this
        // coroutine finishes only when the animation has completed.
        CoroutineUtility.Trigger trigger = new CoroutineUtility.Trigger();
        CocosAction.RunAction(gameObject, CCSequence.Create(
            moveAction,
            CCCallFunc.Create(updateToggleButton),
            CCCallFunc.Create(trigger.turnOn)
        ));
        yield return StartCoroutine(trigger.wait());
    }

    /***** Drag UIIcon ************************************************************/
    public void startDragFromScrollField(WarriorSelectionDisplay activatedDisplay) {
        this.activatedDisplay = activatedDisplay;
        startDrag(activatedDisplay.people);
        dragFrom = 3;
    }
    public void startDragFromSlot1(GameObject go, Vector2 delta) {
        // An empty slot, with a negative id, cannot start a drag.
        if (dinoInfo.equipPeopleIds[0] < 0) {
            return;
        }

        startDrag(dropArea1.people);
        dragFrom = 1;
    }
    public void startDragFromSlot2(GameObject go, Vector2 delta) {
        if (dinoInfo.equipPeopleIds[1] < 0) {
            return;
        }

        startDrag(dropArea2.people);
        dragFrom = 2;
    }

    void startDrag(People target) {
        // The dragger is re-initialised for each drag with the person being dragged and set to a
        // looping hanging animation. route is cleared so old positions do not pull the figure.
        dragger.initialize(target, dbManager.tribeInfo.country, true);
        dragger.sAnim.state.SetAnimation(0, "hang_02", true);
        dragger.gameObject.SetActive(true);
        route.clear();
    }

    int getMouseSlotPos() {
        Vector3 mousePosition = CameraControl.convertMousePositionToWorld(Input.mousePosition, 0);
        // Only empty slots count as targets, and slot 1 is checked first. Pointing at a filled
        // slot or anywhere else returns 3.
        if (slot1.OverlapPoint(mousePosition) && dinoInfo.equipPeopleIds[0] == -1) {
            return 1;
        } else if (slot2.OverlapPoint(mousePosition) && dinoInfo.equipPeopleIds[1] == -1) {
            return 2;
        }
        return 3;
    }

    public void stopDrag() {
        if (dragFrom <= 0) {
            return;
        }

        int slotPos = getMouseSlotPos();
        dragger.gameObject.SetActive(false);
        glow1.hide();
        glow2.hide();
        // A slot drag released anywhere except an empty slot unequips the fighter. For example,
        // dragging from slot 1 onto an empty slot 2 changes nothing, while releasing over slot 1
        // itself or the list empties slot 1.
        if (dragFrom <= 2 && slotPos == 3) {
            int id = dinoInfo.equipPeopleIds[dragFrom - 1];
            People people = dbManager.tribeInfo.people.Find((x) => {
                return x.id == id;
            });
            if (people != null) {
                people.updateDino(null);
            }
            dinoInfo.equipPeopleIds[dragFrom - 1] = -1;
            updateInfo();
        } else if (dragFrom == 3 && slotPos <= 2) {
            // Dropping from the list onto an empty slot stores the id and links the person to the
            // creature. updateInfo then rebuilds the list, which excludes ids already on this
            // creature.
            dinoInfo.equipPeopleIds[slotPos - 1] = activatedDisplay.people.id;
            activatedDisplay.people.updateDino(dinoInfo);
            updateInfo();
            SFXspeaker.play(gameObject, "villager_put_soldier", 0.8f);
        }

        // The drag state is always cleared, even when the drop changed nothing.
        dragFrom = 0;
    }

    public bool isDraggingItem() {
        return dragFrom > 0;
    }
}
