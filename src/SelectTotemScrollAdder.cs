using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grid of totem looks on the totem page: every look the tribe may choose, the one in use
/// marked. Tapping a look asks the page to take it. Looks are numbered from 1; the tribe level
/// unlocks one more look every five levels.
/// </summary>
public class SelectTotemScrollAdder : UIScrollFieldAdder
{
	public Transform totemIconPrefab;
	public int itemInRow = 4;
	public int levelsPerLook = 5;

	private DatabaseManager dbManager;
	private ChangeTotemSkinPage page;
	private List<Transform> items = new List<Transform>();
	private float itemWidth = 1f;
	private float itemHeight = 1f;

	public void initializingAdder(ChangeTotemSkinPage page)
	{
		dbManager = DatabaseManager.getRuntime();
		this.page = page;
		base.initializingAdder();
	}

	int lookCount
	{
		get { return 1 + dbManager.tribeInfo.tribalLevel / levelsPerLook; }
	}

	public override void updateInfo()
	{
		int count = lookCount;
		for (int i = items.Count; i < count; i++)
			createNewElement(i);
		for (int i = 0; i < items.Count; i++)
		{
			if (i >= count)
			{
				hideAnItem(items[i]);
				continue;
			}
			int look = i + 1;
			items[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + look.ToString("000"));
			Transform mark = items[i].Find("Selected");
			if (mark != null)
				mark.GetComponent<Renderer>().enabled = look == dbManager.tribeInfo.photoID_Totem;
			showAnItem(items[i]);
		}
		int rows = (count + itemInRow - 1) / itemInRow;
		content.width = scrollField.width;
		content.height = Mathf.Max(scrollField.height, padding.y + padding.w + rows * (itemHeight + margin.y + margin.w));
	}

	protected override void createNewElement(int i)
	{
		Transform item = Instantiate(totemIconPrefab);
		UIComponent c = item.GetComponent<UIComponent>();
		if (c != null)
		{
			content.addChild(c);
			c.id = i + 1;
			itemWidth = c.width;
			itemHeight = c.height;
		}
		int row = i / itemInRow, col = i % itemInRow;
		item.localPosition = new Vector3(padding.x + margin.x + col * (itemWidth + margin.x + margin.z) + itemWidth / 2f,
			-(padding.y + margin.y + row * (itemHeight + margin.y + margin.w) + itemHeight / 2f), -0.1f);
		UIEventListener l = item.GetComponent<UIEventListener>();
		if (l != null)
			l.OnTapDelegateList += tapped;
		items.Add(item);
	}

	void tapped(GameObject go)
	{
		page.setSelected(go.GetComponent<UIComponent>().id);
	}
}
