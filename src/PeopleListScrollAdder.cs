/*
 * Fills a horizontal scroll field with one PeopleListDisplay per tribe member. `updateInfo` copies
 * and sorts the tribe's people, then creates entries only for positions not yet filled and reuses
 * the rest, hiding any surplus. It then hands each visible entry its person and sizes the content
 * area. Each frame, `Update` deactivates entries that lie outside the field's horizontal range.
 * `clearItems` destroys every entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeopleListScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private List<People> peopleList = new List<People>();
	private List<Transform> items = new List<Transform>();

	private PeopleListDialog peopleListDialog;
	public Transform peopleListDisplayPrefab;

	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		peopleListDialog = transform.parent.GetComponent<PeopleListDialog>();
		base.initializingAdder();
	}

	public override void updateScrollFieldElements()
	{
		// Only a change in head count triggers a rebuild; changes to people with the same count
		// are not picked up here.
		if(dbManager.tribeInfo.people.Count != peopleList.Count)
			updateInfo();
	}

	public override void updateInfo()
	{
		getPeopleList();

		// For example, with 4 entries and 7 people, entries 4 to 6 are created and the first four
		// are reused.
		if(items.Count < peopleList.Count)
		{
			for (int i = items.Count; i < peopleList.Count; i++)
			{
				createNewElement(i);
			}
		}

		for (int i = 0; i < items.Count; i++)
		{
			if(i < peopleList.Count)
			{
				items[i].GetComponent<PeopleListDisplay>().setData(peopleList[i]);
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}

		// Should call after all children are added.
		content.height = scrollField.height;

		// With fewer than six people, the content matches the field. Otherwise it is padding plus,
		// per person, the first entry's width and horizontal margins. For example, padding 10+10,
		// width 100, margins 5+5 and 8 people give 20+800+80=900.
		if(peopleList.Count < 6)
		{
			content.width = scrollField.width;
		}
		else
		{
			content.width = padding.x + padding.z;
			content.width += items[0].GetComponent<PeopleListDisplay>().width * peopleList.Count;
			content.width += (margin.x + margin.z) * peopleList.Count;
		}
	}

	public void clearItems()
	{
		for (int i = 0; i < items.Count; i++) 
		{
			GameObject.Destroy(items[i].gameObject);
		}

		items.Clear();
		// The content's child list is emptied too, so it holds no destroyed entries.
		content.children.Clear();
	}

	void Update()
	{
		if(items.Count > 0)
		{
			int count = items.Count;
			for (int i = 0; i < count; i++) 
			{
				Vector2 completePanelSize = items[i].GetComponent<PeopleListDisplay>().peopleInfo.completePanelEventListener.GetComponent<BoxCollider2D>().size;
				// An entry counts as visible when its panel's right edge reaches the adder's left
				// edge and its left edge is not past the field's right edge.
				if( items[i].position.x + completePanelSize.x >= transform.position.x  && 
				   	items[i].position.x <= transform.position.x  + scrollField.width)
				{
					items[i].gameObject.SetActive(true);
				}
				else
				{
					items[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	void getPeopleList()
	{
		// get people list
		peopleList.Clear();
		peopleList.AddRange(dbManager.tribeInfo.people);

		// Sorts in descending order: option 0 by profession, 1 by rank, 2 by stamina; any other
		// option keeps the tribe's order.
		switch (peopleListDialog.sortingOption) 
		{
		case 0:
			peopleList.Sort((x, y) => ((int)y.profession).CompareTo((int)x.profession));
			break;
		case 1:
			peopleList.Sort((x, y) => ((int)y.rank).CompareTo((int)x.rank));
			break;
		case 2:
			peopleList.Sort((x, y) => y.stamina.CompareTo(x.stamina));
			break;
		default:
			break;
		}
	}
	
	protected override void createNewElement(int i)
	{
		Transform newElementT = Instantiate(peopleListDisplayPrefab);
		newElementT.GetComponent<PeopleListDisplay>().initialize(peopleListDialog);
		items.Add(newElementT);
		content.addChild(newElementT.GetComponent<UIComponent>());

		Vector3 pos = new Vector3();
		float elementWidth = newElementT.GetComponent<PeopleListDisplay>().width;

		// With padding 10, both margins 5 and width 100, entries land at x=15, 125, 235.
		if(i == 0)
		{
			pos.x = padding.x + margin.x;
		}
		else
		{
			pos.x = items[i-1].localPosition.x;
			pos.x += elementWidth + margin.z + margin.x;
		}

		// Negative y places entries below the top edge by the top padding plus the top margin.
		pos.y = -(padding.y+margin.y);
		
		newElementT.localPosition = pos;
	}
	
}
