/*
 * One entry in the scroll list of fighters. initialize builds a PeopleInfoDisplay child in Simple
 * layout and routes its buttons, taps and villager drag to the dialog. setData binds a person and
 * must run before show or setType, because both read people. Fighters already equipped on any
 * creature show the billboard, hide the villager figure so it cannot be grabbed, and get the
 * function (recall) button enabled.
 */
using UnityEngine;

public class WarriorSelectionDisplay : UIIcon
{
    DatabaseManager dbManager;
    WarriorSelectionDialog warriorSelectionDialog;

    // 顯示內容
    public UnityEngine.SpriteRenderer specialAvatarHint;

    public PeopleInfoDisplay peopleInfo {
        get;
        private set;
    }
    /// <summary>
    /// The scroll adder reads this width to space entries and to size the scroll content.
    /// </summary>
    public float width {
        get {
            return peopleInfo.getDisplayWidth();
        }
    }
    public UIIcon billboard;
    public People people;
    public Sprite specialAvatarHintSprite;
    public Sprite specialAvatarMatchedSprite;

    // -------------------------------------------------------------- Init & Update
    public void initialize(WarriorSelectionDialog warriorSelectionDialog) {
        dbManager = DatabaseManager.getRuntime();
        this.warriorSelectionDialog = warriorSelectionDialog;

        peopleInfo = PeopleInfoDisplay.Create(null, PeopleInfoDisplay.Type.Simple, PeopleInfoDisplay.DataType.People);
        peopleInfo.transform.parent = transform;
        peopleInfo.transform.localPosition = Vector3.zero;
        addChild(peopleInfo);

        peopleInfo.functionBtnText.setText(dbManager.localeString("dialogs", "barrack", "recallBtn"));
        billboard.transform.Find("slogan").GetComponent<TextMeshEx>().setText(dbManager.localeString(
            "dialogs", "warriorSelection", "equipped"
        ));

        // 設定事件
        peopleInfo.completeAddStaminaBtnEventListener.OnTapDelegateList += this.onPressRefillStaminaBtn;
        peopleInfo.completeAddStaminaBtnEventListener.OnPressEndDelegateList += this.onPressRefillStaminaBtn;
        peopleInfo.simpleAddStaminaBtnEventListener.OnTapDelegateList += this.onPressRefillStaminaBtn;
        peopleInfo.simpleAddStaminaBtnEventListener.OnPressEndDelegateList += this.onPressRefillStaminaBtn;
        // Only the Simple-layout villager figure can start a drag.
        peopleInfo.simpleVillagerEventListener.OnDragStartDelegateList += this.startDrag;
        peopleInfo.functionBtnEventListener.OnTapDelegateList += this.onRecallBtnPressed;
        peopleInfo.functionBtnEventListener.OnPressEndDelegateList += this.onRecallBtnPressed;
        peopleInfo.simpleProfessionIconEventListener.OnTouchStartDelegateList += this.onPressProfessionIcon;
        peopleInfo.completeProfessionIconEventListener.OnTouchStartDelegateList += this.onPressProfessionIcon;
        peopleInfo.equipBtnEventListener.OnTapDelegateList += this.onDetailBtnPressed;
        peopleInfo.equipBtnEventListener.OnPressEndDelegateList += this.onDetailBtnPressed;
    }

    public void setData(People people) {
        this.people = people;
        peopleInfo.setPeople(people);
        if (people.isEquippedByDino) {
            billboard.show();
            peopleInfo.hideVillager();
            // The function button, labelled as recall, is enabled only for fighters already
            // equipped on a creature.
            peopleInfo.setFunctionBtnEnabled(true);
        } else {
            billboard.hide();
            peopleInfo.showVillager();
            peopleInfo.setFunctionBtnEnabled(false);
        }

        if (people.hasSpecialAvatarAbility) {
            // Compatibility is judged against the dialog's creature, not the creature the fighter
            // may already be on.
            if (people.isCompatibleWith(warriorSelectionDialog.dinoInfo.staticDataID)) {
                specialAvatarHint.sprite = specialAvatarMatchedSprite;
            } else {
                specialAvatarHint.sprite = specialAvatarHintSprite;
            }
        } else {
            specialAvatarHint.sprite = null;
        }
    }

    public void setType(PeopleInfoDisplay.Type displayType) {
        peopleInfo.setType(displayType);
        // Changing the layout may show the villager figure again, so its visibility is re-applied
        // from the equip state. show does the same.
        if (people.isEquippedByDino) {
            peopleInfo.hideVillager();
        } else {
            peopleInfo.showVillager();
        }
    }

    // -------------------------------------------------------------- Event handler
    public void onPressRefillStaminaBtn(GameObject go) {
        warriorSelectionDialog.onRefillStamina(people);
    }

    public void startDrag(GameObject go, Vector2 delta) {
        // Fighters already equipped cannot be dragged. The dialog stores this entry as the drag
        // source and reads its people when the fighter is dropped.
        if (!people.isEquippedByDino) {
            warriorSelectionDialog.startDragFromScrollField(this);
        }
    }
    public void onRecallBtnPressed(GameObject go) {
        warriorSelectionDialog.onRecallVillager(people);
    }

    public void onPressProfessionIcon(GameObject go) {
        // The bubble is placed 0.26 units above the touched icon.
        warriorSelectionDialog.showProfessionInfo(people, go.transform.position + Vector3.up * 0.26f);
    }

    public void onDetailBtnPressed(GameObject go) {
        warriorSelectionDialog.onDetailBtnPressed(people);
    }

    // -------------------------------------------------------------- Overridding
    public override void show() {
        base.show();
        if (people.isEquippedByDino) {
            peopleInfo.hideVillager();
        } else {
            peopleInfo.showVillager();
        }
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
        // The billboard gets the same cutoff as the rest of the entry.
        billboard.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }

    public override void hide() {
        billboard.hide();
        base.hide();
    }
}
