using System;
using UnityEngine;
using System.Collections.Generic;

public class HealingShrineScrollAdder : UIScrollFieldAdder
{
	// Reference
	DatabaseManager dbManager;
	HealingShrineDialog healingShrineDialog;

	public Transform healingShrineDisplayPrefab;

	// State
	int prvVillagerCount;

	// Information
	private List<Transform> items = new List<Transform> ();
	public Rect simpleScrollSize;
	public Rect completeScrollSize;
	
	private List<People> data = new List<People> ();

	public void initialize (HealingShrineDialog healingShrineDialog)
	{
		// Returns every pooled row to the pool; hidden rows keep their old data until updateInfo
		// reuses them.
		dbManager = DatabaseManager.getRuntime ();
		this.healingShrineDialog = healingShrineDialog;

		prvVillagerCount = dbManager.tribeInfo.people.Count;

		initializingAdder ();
    }
    
    public override void updateScrollFieldElements() {
    	// Update self
		if (dbManager.tribeInfo.people.Count != prvVillagerCount) {
			updateInfo ();
			prvVillagerCount = dbManager.tribeInfo.people.Count;
		}
    }
	
	public override void updateInfo ()
	{
		// Get data to display
		getData ();

		// Add more objects if necessary
		if (items.Count < data.Count) {
			for (int i = items.Count; i < data.Count; ++i) 
				createNewElement (i);
		}

		// Update info
		for (int i = 0; i < items.Count; ++i) {
			if (i < data.Count) {
				items [i].GetComponent<HealingShrineDisplay> ().setData (data [i]);
                items[i].GetComponent<HealingShrineDisplay>().show();
				showAnItem (items [i]);
			} else {
				items [i].GetComponent<HealingShrineDisplay> ().hide ();
				hideAnItem (items [i]);
			}
		}

		// Update content's height
		content.height = scrollField.height;

		// Update content's width
		if (data.Count <= 5) {
			content.width = scrollField.width;
		} else {
			content.width = padding.x + padding.z;
			content.width += items [0].GetComponent<HealingShrineDisplay> ().width * data.Count;
            content.width += (margin.x + margin.z) * data.Count;
        }
	}
	
	private void getData ()
	{
		data.Clear ();

		foreach (People people in dbManager.tribeInfo.people) {
			// Filter out the people who's not exhausted
			if (people.stamina > 0) {
				continue;
			}

			// Filter out the people who has been exhausted for a long time
			if (DatabaseManager.now - people.staminaUpdateTime > dbManager.peopleStaminaExhaustedKeepTime) {
				continue;
			}

			// Filter out the people who's healing in slot
			if (dbManager.tribeInfo.isHealingSomeone (people.id)) {
				continue;
			}

			data.Add (people);
		}

		// Sort by people's quality by decending
		data.Sort (sortByQuality);
	}

	/// <summary>
	/// Sorts in descending order: higher rank first, then higher maxStamina. Reversing the
	/// CompareTo arguments is what makes the order descending.
	/// </summary>
	private int sortByQuality (People x, People y)
	{
		float valueX, valueY;

		// Sort by rank and then stamina
		valueX = (int)x.rank;
		valueY = (int)y.rank;

		if (valueX == valueY) {
			valueX = x.maxStamina;
			valueY = y.maxStamina;
		}

		return valueY.CompareTo (valueX);
	}

	protected override void createNewElement (int i)
	{
		// Create new prefab, init reference and add to list
		Transform temp = Instantiate (healingShrineDisplayPrefab);
        temp.GetComponent<HealingShrineDisplay> ().initialize (healingShrineDialog);
		items.Add (temp);

		// Add to content, set position
		content.addChild (temp.GetComponent<UIIcon> ());
		Vector3 position = new Vector3 (0, -padding.y - margin.y, -0.1f);
		float width = temp.GetComponent<HealingShrineDisplay> ().width;

		// Each row is placed relative to the previous one, so rows must be created in index order.
		// With padding.x 10, margins 5+5 and width 100, rows sit at x = 15, 125, 235.
		if (i == 0) {
			position.x = padding.x + margin.x;
        } else {
			position.x = items [i - 1].localPosition.x;
			position.x += width + margin.z + margin.x;
        }
		
		position.y = 0 - (padding.y + margin.y);
		temp.localPosition = position;
    }

    public void setDisplayType (PeopleInfoDisplay.Type displayType)
	{
		for (int i = 0; i < items.Count; ++i) {
			items [i].GetComponent<HealingShrineDisplay> ().setType (displayType);
		}
	}
	
	/// <summary>
	/// value is the tween progress from 0 to 1, and arg must be a boxed PeopleInfoDisplay.Type.
	/// SIMPLE shrinks from the complete rect to the simple rect; any other type grows the other
	/// way.
	/// </summary>
	public void sizeAnimation (double value, object arg)
	{
		float valueDouble = (float)value;
		PeopleInfoDisplay.Type type = (PeopleInfoDisplay.Type)arg;
		
		// Decide initial and destination
		Rect initialSize, destinationSize;
		
		if (type == PeopleInfoDisplay.Type.SIMPLE) {
			initialSize = completeScrollSize;
			destinationSize = simpleScrollSize;
        } else {
			initialSize = simpleScrollSize;
			destinationSize = completeScrollSize;
        }
		
		// Transit the scroll field's position, size and content's size
		transform.localPosition = new Vector3 (
			Mathf.Lerp (initialSize.x, destinationSize.x, valueDouble),
			Mathf.Lerp (initialSize.y, destinationSize.y, valueDouble), 
			transform.localPosition.z
		);
		
		scrollField.width = Mathf.Lerp (initialSize.width, destinationSize.width, valueDouble);
		scrollField.height = Mathf.Lerp (initialSize.height, destinationSize.height, valueDouble);
		content.height = scrollField.height;

		// Keeps the touch area the same size as the field that was just resized.
		scrollField.GetComponent<BoxCollider2D> ().size = new Vector2 (scrollField.width, scrollField.height);
    }
}
