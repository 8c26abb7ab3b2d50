/*
 * Wraps a villager card for one tower slot and adds a numbered billboard for that villager's place
 * in the edit page's defense sequence. initialize must run first, since it creates the inner card
 * and leaves the item hidden. setPeople, setDisplayType and show then rerun updateInfo.
 */
using System;
using UnityEngine;

public class PeopleInTowerDisplay : UIIcon
{
	TowerEditPage editPage;

	[HideInInspector]
	public PeopleInfoDisplay infoDisplay { get; private set; }

	public UIIcon billboard;
	public SpriteRenderer billboardNumber;
	public Sprite[] numberSprites;

	public void initialize(TowerEditPage editPage)
	{
		this.editPage = editPage;

		infoDisplay = PeopleInfoDisplay.Create (null , PeopleInfoDisplay.Type.Simple, PeopleInfoDisplay.DataType.People);
		addChild (infoDisplay);
		infoDisplay.transform.parent = transform;
		infoDisplay.transform.localPosition = Vector3.zero;

		hide ();
	}


	public void setPeople(People people)
	{
		infoDisplay.setPeople (people);
		updateInfo ();
	}

	public void updateInfo()
	{
		if (infoDisplay.getPeople () == null) {
			billboard.hide ();
		} else {

			int targetNumberID = -1;

			// Position i in defenseSequence selects numberSprites[i], so the array needs a sprite
			// for every position. A listed villager has its figure hidden and its function button
			// disabled; an unlisted one gets both back.
			for (int i = 0; i < editPage.defenseSequence.Count; i++) {
				if (editPage.defenseSequence [i] == infoDisplay.getPeople ().id) {
					targetNumberID = i;
					break;
				}
			}

			if (targetNumberID != -1) {
				billboard.show ();

				billboardNumber.sprite = numberSprites [targetNumberID];

				Vector3 newPos = billboard.transform.localPosition;
				// The billboard's x offset depends on the card's current view type.
				if (infoDisplay.getType () == PeopleInfoDisplay.Type.Simple)
					newPos.x = 0.47f;
				else
					newPos.x = 0.8f;
				
				billboard.transform.localPosition = newPos;

				infoDisplay.hideVillager ();
				infoDisplay.setFunctionBtnEnabled (false);
			} else {
				billboard.hide ();
				infoDisplay.showVillager ();
				infoDisplay.setFunctionBtnEnabled (true);
			}
		}
	}

	public People getPeople()
	{
		return infoDisplay.getPeople ();
	}

	public void setDataType(PeopleInfoDisplay.DataType dataType)
	{
		infoDisplay.setDataType (dataType);
	}


	public void setDisplayType(PeopleInfoDisplay.Type type)
	{
		infoDisplay.setType (type);
		updateInfo ();
	}

	public override void show ()
	{
		base.show ();

		updateInfo ();
	}

	public override void hide ()
	{
		base.hide ();
	}

}
