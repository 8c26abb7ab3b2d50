/*
 * Fills the horizontal scroll list with fighters that can still be equipped. updateInfo rebuilds
 * data, instantiates only the missing item objects, rebinds every pooled item, hides any extras
 * and sets the content width. updateScrollFieldElements runs the rebuild only when the tribe's
 * people count changes. setDisplayType and sizeAnimation are driven by the dialog's layout toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarriorSelectionScrollAdder : UIScrollFieldAdder
{
    DatabaseManager dbManager;
    WarriorSelectionDialog warriorSelectionDialog;

    // 元件控管
    public Transform warriorDisplayPrefab;
    /// <summary>
    /// Pool of created entries. It grows when more are needed and never shrinks; unused entries are
    /// hidden.
    /// </summary>
    List<Transform> items = new List<Transform>();

    // 資料對照
    List<People> data = new List<People>();
    /// <summary>
    /// People count at the last rebuild. Changes that keep the count, such as stamina, are only
    /// picked up when the dialog calls updateInfo.
    /// </summary>
    int prvVillagerCount;

    // ------------------------------------------------------
    public Rect simpleScrollSize;
    public Rect completeScrollSize;

    public void initialize(WarriorSelectionDialog warriorSelectionDialog) {
        dbManager = DatabaseManager.getRuntime();
        this.warriorSelectionDialog = warriorSelectionDialog;
        prvVillagerCount = dbManager.tribeInfo.people.Count;

        initializingAdder();
    }

    // -------------------------------------------------------------- Overrided Methods
    public override void updateScrollFieldElements() {
        if (dbManager.tribeInfo.people.Count != prvVillagerCount) {
            updateInfo();
            prvVillagerCount = dbManager.tribeInfo.people.Count;
        }
    }

    public override void updateInfo() {
        getPeopleList();

        // 新生成的項目
        if (items.Count < data.Count) {
            for (int i = items.Count; i < data.Count; ++i) {
                createNewElement(i);
            }
        }

        // 重新改變顯示的物品
        for (int i = 0; i < items.Count; ++i) {
            if (i < data.Count) {
                items[i].GetComponent<WarriorSelectionDisplay>().setData(data[i]);
                items[i].GetComponent<WarriorSelectionDisplay>().setType(warriorSelectionDialog.displayType);
                showAnItem(items[i]);
            } else {
                hideAnItem(items[i]);
            }
        }

        content.height = scrollField.height;
        // With five or fewer entries the content matches the visible field. Beyond that, the width
        // is the left and right padding plus, for each entry, its width and both margins. For 6
        // entries of width 1, margins 0.1 and padding 0.2, that gives 0.4 + 6 + 1.2 = 7.6.
        if (data.Count <= 5) {
            content.width = scrollField.width;
        } else {
            content.width = padding.x + padding.z;
            // Every entry is assumed to have the width of the first.
            content.width += items[0].GetComponent<WarriorSelectionDisplay>().width * data.Count;
            content.width += (margin.x + margin.z) * data.Count;
        }
    }

    void getPeopleList() {
        data.Clear();
        foreach (People people in dbManager.tribeInfo.people) {
            // Keeps attackers that are not already on this creature and have stamina above zero.
            if (people.type == People.Type.attacker && !isEquippedByTargetDino(people.id) && people.stamina > 0) {
                data.Add(people);
            }
        }
        data.Sort((x, y) => {
            // Sorts in descending order of profession times 10 plus ivTotal. Profession 2 with iv
            // 5 (25) comes before profession 1 with iv 9 (19), but an ivTotal of 10 or more can
            // outrank a higher profession.
            return ((int)y.profession * 10f + y.ivTotal).CompareTo((int)x.profession * 10f + x.ivTotal);
        });
    }

    bool isEquippedByTargetDino(int peopleID) {
        return warriorSelectionDialog.dinoInfo.equipPeopleIds.Contains(peopleID);
    }

    protected override void createNewElement(int i) {
        Transform ts = Instantiate(warriorDisplayPrefab);
        ts.GetComponent<WarriorSelectionDisplay>().initialize(warriorSelectionDialog);
        ts.GetComponent<WarriorSelectionDisplay>().setData(data[i]);

        items.Add(ts);
        content.addChild(ts.GetComponent<WarriorSelectionDisplay>());

        // 設定位置
        Vector3 pos = new Vector3(0, -padding.y - margin.y, -0.1f);
        float itemWidth = ts.GetComponent<WarriorSelectionDisplay>().width;
        switch (i) {
        case 0:
            pos.x = padding.x + margin.x;
            break;

        default :
            // Entries are created in index order, so items[i - 1] always exists. Each entry sits
            // to the right of the previous one by the new entry's width plus the right and left
            // margins.
            pos.x = items[i - 1].localPosition.x;
            pos.x += itemWidth + margin.z + margin.x;
            break;
        }
        pos.y = -(padding.y + margin.y);

        ts.localPosition = pos;
    }

    // -------------------------------------------------------------- Animation
    public void setDisplayType(PeopleInfoDisplay.Type displayType) {
        for (int i = 0; i < items.Count; ++i) {
            items[i].GetComponent<WarriorSelectionDisplay>().setType(displayType);
        }
    }

    /// <summary>
    /// value is tween progress from 0 to 1, and arg is the type being switched to. Complete moves
    /// from simpleScrollSize toward completeScrollSize; Simple moves the other way.
    /// </summary>
    public void sizeAnimation(double value, object arg) {
        float moveTime = (float)value;
        PeopleInfoDisplay.Type displayType = (PeopleInfoDisplay.Type)arg;
        Rect from, to;
        if (displayType == PeopleInfoDisplay.Type.Simple) {
            from = completeScrollSize;
            to = simpleScrollSize;
        } else {
            from = simpleScrollSize;
            to = completeScrollSize;
        }
        transform.localPosition = new Vector3(
            Mathf.Lerp(from.x, to.x, moveTime),
            Mathf.Lerp(from.y, to.y, moveTime),
            transform.localPosition.z
        );
        scrollField.width = Mathf.Lerp(from.width, to.width, moveTime);
        scrollField.height = Mathf.Lerp(from.height, to.height, moveTime);
        content.height = scrollField.height;
        // The collider is resized to the interpolated field size so the touch area follows the
        // animation.
        scrollField.GetComponent<BoxCollider2D>().size = new Vector2(scrollField.width, scrollField.height);
    }
}
