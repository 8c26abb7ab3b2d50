/*
 * Renders one entry of the people list as a PeopleInfoDisplay child, with a billboard that covers
 * the villager figure while that person is busy. `initialize` must run before `setData` or
 * `width`, because it creates the child display and fetches the database those members use.
 * `setData` chooses the button labels, enabled states and billboard hint from the person's type
 * and busy state. Button presses are forwarded to the owning PeopleListDialog along with the
 * stored person's id.
 */
using UnityEngine;

public class PeopleListDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private PeopleListDialog peopleListDialog;
	public UIIcon billboard;
	public TextMeshEx billboardHint;
	public PeopleInfoDisplay peopleInfo {get; private set;}
	/// <summary>
	/// Read from the child display, so it fails until `initialize` has created `peopleInfo`.
	/// </summary>
	public float width{
		get{
			return peopleInfo.getDisplayWidth();
		}
	}
	public People people;

	public void initialize(PeopleListDialog peopleListDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.peopleListDialog = peopleListDialog;

		peopleInfo = PeopleInfoDisplay.Create(null, 
		                                      PeopleInfoDisplay.Type.Complete, 
		                                      PeopleInfoDisplay.DataType.People);

		peopleInfo.transform.parent = transform;
		peopleInfo.transform.localPosition = Vector3.zero;

		addChild(peopleInfo);

		peopleInfo.functionBtnText.setText(dbManager.localeString("dialogs", "dinoInfo", "locate"));
		peopleInfo.completeAddStaminaBtnEventListener.OnTapDelegateList += onPressRefillStaminaBtn;
		peopleInfo.completeAddStaminaBtnEventListener.OnPressEndDelegateList += onPressRefillStaminaBtn;
		peopleInfo.functionBtnEventListener.OnTapDelegateList += onLocateBtnPressed;
		peopleInfo.functionBtnEventListener.OnPressEndDelegateList += onLocateBtnPressed;
		peopleInfo.completeProfessionIconEventListener.OnTouchStartDelegateList += onPressProfessionIcon;
		peopleInfo.equipBtnEventListener.OnTapDelegateList += onDetailBtnPressed;
		peopleInfo.equipBtnEventListener.OnPressEndDelegateList += onDetailBtnPressed;
	}

	public void setData(People people)
	{
		this.people = people;
		peopleInfo.setPeople(people);

		// A busy person's villager figure is replaced by the billboard and its hint text.
		if (isVillagerBusy())
		{
			billboard.show();
			peopleInfo.hideVillager();
			// An attacker here is one equipped by a dino, so it may be recalled. A busy worker or
			// defender keeps a disabled kick-out button instead.
			if (people.type != global::People.Type.attacker)
			{
				if (people.type == global::People.Type.worker)
				{
					billboardHint.setText(dbManager.localeString("dialogs", "produceArea", "unknown"));
					peopleInfo.setAddStaminaBtnEnabled(false);
				}
				else if (people.type == global::People.Type.defender)
				{
					billboardHint.setText(dbManager.localeString("dialogs", "tower", "defending"));
					HouseDynamicInfoObject houseInfo = people.livedHouse;
					// A defending person's stamina can only be refilled while it has a house and
					// that house is undamaged.
					peopleInfo.setAddStaminaBtnEnabled(houseInfo != null && !houseInfo.damaged);
				}
				
				peopleInfo.functionBtnText.setText(dbManager.localeString("dialogs", "barrack", "kickOut"));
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
			// An idle person cannot be kicked out while the tribe is healing them.
			peopleInfo.setFunctionBtnEnabled(!dbManager.tribeInfo.isHealingSomeone(people.id));
			peopleInfo.setAddStaminaBtnEnabled(true);
		}
	}

	/// <summary>
	/// Each type is checked against its own flag: equipped for attackers, working for workers,
	/// defending for defenders. Any other type counts as not busy.
	/// </summary>
	bool isVillagerBusy()
	{
		if(people.type == global::People.Type.attacker)
		{
			return people.isEquippedByDino;
		}
		else if(people.type == global::People.Type.worker)
		{
			return people.isWorking;
		}
		else if(people.type == global::People.Type.defender)
		{
			return people.isDefending;
		}

		return false;
	}

	public void onPressRefillStaminaBtn(GameObject go)
	{
		peopleListDialog.onRefillStamina(people.id);
	}

	public void onLocateBtnPressed(GameObject go)
	{
		peopleListDialog.onToHouseBtnPressed(people.id);
	}
	
	public void onPressProfessionIcon(GameObject go)
	{
		// The profession info is anchored at the tapped icon's world position.
		peopleListDialog.showProfessionInfo(people.profession, go.transform.position);
	}

	public void onDetailBtnPressed(GameObject go)
	{
		peopleListDialog.onDetailBtnPressed(people.id);
	}

	public override void show()
	{
		base.show();

		// Busy state is recomputed from the person's current flags rather than reusing the result
		// from `setData`.
		if(isVillagerBusy())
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
		// The billboard is clipped to the same cutoff area as the rest of the entry.
		billboard.setCutoff(_cutoff, _cutoffArea);

		base.setCutoff(_cutoff, _cutoffArea);
	}

	public override void hide()
	{
		billboard.hide();

		base.hide();
	}
}
