/*
 * A single card in the comparison list. It wraps a complete PeopleInfoDisplay for one villager and
 * passes its stamina, function, profession-icon and detail buttons back to the owning dialog.
 * setData chooses the button labels and enabled states from whether the villager is busy, and a
 * billboard with a hint covers a busy villager. initialize must run before setData, width or show,
 * because it creates peopleInfo.
 */
using UnityEngine;

public class VillagerComparisonDisplay : UIIcon
{
    private DatabaseManager dbManager;
    private VillagerComparisonDialog villagerComparisonDialog;
    public UIIcon billboard;
    public TextMeshEx billboardHint;
    public People people;

    /// <summary>
    /// The card width comes from the info display; the scroll adder uses it to space cards and size
    /// the content.
    /// </summary>
    public float width
    {
        get
        {
            return peopleInfo.getDisplayWidth();
        }
    }

    public PeopleInfoDisplay peopleInfo
    {
        get; private set;
    }

    public void initialize(VillagerComparisonDialog villagerComparisonDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.villagerComparisonDialog = villagerComparisonDialog;

        peopleInfo = PeopleInfoDisplay.Create(null, PeopleInfoDisplay.Type.Complete, PeopleInfoDisplay.DataType.People);
        // Parenting the info display under the card makes it move and scroll with the card.
        peopleInfo.transform.parent = transform; // children of itself
        peopleInfo.transform.localPosition = Vector3.zero;
        addChild(peopleInfo);

        peopleInfo.completeAddStaminaBtnEventListener.OnTapDelegateList += onPressRefillStaminaBtn;
        peopleInfo.completeAddStaminaBtnEventListener.OnPressEndDelegateList += onPressRefillStaminaBtn;
        peopleInfo.functionBtnEventListener.OnTapDelegateList += onFunctionBtnPressed;
        peopleInfo.functionBtnEventListener.OnPressEndDelegateList += onFunctionBtnPressed;
        peopleInfo.completeProfessionIconEventListener.OnTouchStartDelegateList += onPressProfessionIcon;
        peopleInfo.equipBtnEventListener.OnTapDelegateList += onDetailBtnPressed;
        peopleInfo.equipBtnEventListener.OnPressEndDelegateList += onDetailBtnPressed;
    }

    public void setData(People people)
    {
        this.people = people;
        peopleInfo.setPeople(people);

        // A busy villager is shown behind the billboard, and the hint says what it is busy with.
        // Only an attacker that is equipped by a dino keeps an enabled function button, relabelled
        // as recall, because onFunctionBtnPressed sends that exact case to recall.
        if (isVillagerBusy())
        {
            billboard.show();
            peopleInfo.hideVillager();

            if (people.type != People.Type.attacker)
            {
                if (people.type == People.Type.worker)
                {
                    billboardHint.setText(dbManager.localeString("dialogs", "produceArea", "unknown"));
                    peopleInfo.setAddStaminaBtnEnabled(false);
                }
                else if (people.type == People.Type.defender)
                {
                    billboardHint.setText(dbManager.localeString("dialogs", "tower", "defending"));
                    HouseDynamicInfoObject specificHouse = people.livedHouse;
                    // A defending villager's stamina can be refilled only when it has a house and
                    // that house is not damaged.
                    peopleInfo.setAddStaminaBtnEnabled(specificHouse != null && !specificHouse.damaged);
                }
                peopleInfo.functionBtnText.setText(dbManager.localeString("dialogs", "barrack", "kickOut"));
                // The kick-out button is disabled for busy workers and defenders, so banish is
                // only offered to idle ones.
                peopleInfo.setFunctionBtnEnabled(false);
            }
            else
            {
                billboardHint.setText(dbManager.localeString("dialogs", "warriorSelection", "equipped"));
                peopleInfo.functionBtnText.setText(dbManager.localeString("dialogs", "barrack", "recallBtn"));
                peopleInfo.setFunctionBtnEnabled(true);
                peopleInfo.setAddStaminaBtnEnabled(true);
            }
        }
        else
        {
            billboard.hide();
            peopleInfo.showVillager();
            peopleInfo.functionBtnText.setText(dbManager.localeString("dialogs", "barrack", "kickOut"));
            // An idle villager can be kicked out unless the tribe is healing it.
            peopleInfo.setFunctionBtnEnabled(!dbManager.tribeInfo.isHealingSomeone(people.id));
            peopleInfo.setAddStaminaBtnEnabled(true);
        }
    }

    /// <summary>
    /// Busy means something different for each type: equipped by a dino for attackers, working for
    /// workers, defending for defenders. Any other type counts as never busy.
    /// </summary>
    private bool isVillagerBusy()
    {
        if (people.type == People.Type.attacker) return people.isEquippedByDino;
        else if (people.type == People.Type.worker) return people.isWorking;
        else if (people.type == People.Type.defender) return people.isDefending;

        return false;
    }

    public void onPressRefillStaminaBtn(GameObject go)
    {
        villagerComparisonDialog.onRefillStamina(people);
    }

    public void onFunctionBtnPressed(GameObject go)
    {
        // The same test as setData uses for the recall label, so the action always matches the
        // button text.
        if (people.type == People.Type.attacker && people.isEquippedByDino)
        {
            villagerComparisonDialog.onRecallVillager(people);
        }
        else
        {
            villagerComparisonDialog.onBanishVillager(people);
        }
    }

    public void onPressProfessionIcon(GameObject go)
    {
        if (people.type != People.Type.attacker)
        {
            // The bubble is launched 0.26 units above the tapped icon.
            villagerComparisonDialog.showProfessionInfo(people, go.transform.position + Vector3.up * 0.26f);
        }
        else
        {
            villagerComparisonDialog.showWarriorInfo(people, go.transform.position + Vector3.up * 0.26f);
        }
    }

    public void onDetailBtnPressed(GameObject go)
    {
        villagerComparisonDialog.onShowDetail(people);
    }

    /// <summary>
    /// Busy state is checked again on show, since it can change after setData was last called.
    /// </summary>
    public override void show()
    {
        base.show();
        if (isVillagerBusy())
        {
            peopleInfo.hideVillager();
        }
        else
        {
            peopleInfo.showVillager();
        }
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        // The billboard gets the same cutoff as the card, so it is clipped at the edges of the
        // scroll area as well.
        billboard.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }

    public override void hide()
    {
        billboard.hide();
        base.hide();
    }
}
