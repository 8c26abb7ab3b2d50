using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The side-scrolled skins of one series in the skin browser: one big picture per skin, snapping
/// so one skin sits in the middle. The centered skin is given to the dialog, which shows its
/// price and skills, and the page hint follows it.
/// </summary>
public class SkinBrowserScrollAdder : UIScrollFieldAdder
{
	public Transform skinPicturePrefab;

	private SkinBrowseDialog skinBrowseDialog;
	private List<Transform> items = new List<Transform>();
	private float itemWidth = 1f;
	private int centered = -1;

	public void initializingAdder(SkinBrowseDialog skinBrowseDialog)
	{
		this.skinBrowseDialog = skinBrowseDialog;
		base.initializingAdder();
	}

	int count
	{
		get { return skinBrowseDialog.currentSeries != null ? skinBrowseDialog.currentSeries.Length : 0; }
	}

	public override void updateInfo()
	{
		for (int i = items.Count; i < count; i++)
			createNewElement(i);
		for (int i = 0; i < items.Count; i++)
		{
			if (i < count)
			{
				SpriteRenderer picture = items[i].GetComponent<SpriteRenderer>();
				if (picture != null)
					picture.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + skinBrowseDialog.currentSeries[i].ToString("00000"));
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}
		// One viewport for the first skin and one item step for each further skin.
		content.width = count <= 1 ? scrollField.width : scrollField.width + (itemWidth + margin.x + margin.z) * (count - 1);
		content.height = scrollField.height;
	}

	/// <summary>Back to the first skin of the series, which the dialog then shows.</summary>
	public void resetScroll()
	{
		centered = -1;
		updateInfo();
		content.transform.localPosition = Vector3.zero;
		snapTo(Vector2.zero);
		skinBrowseDialog.pageHint.updateInfo(count);
	}

	public override Vector2 snapTo(Vector2 currentPos)
	{
		if (count == 0)
			return new Vector2(float.NaN, float.NaN);
		float step = itemWidth + margin.x + margin.z;
		int index = Mathf.Clamp(Mathf.RoundToInt(-currentPos.x / step), 0, count - 1);
		setCenter(index);
		return new Vector2(-step * index, float.NaN);
	}

	void setCenter(int index)
	{
		if (index == centered)
			return;
		centered = index;
		skinBrowseDialog.pageHint.changePage(index);
		skinBrowseDialog.setCenteredSkin(skinBrowseDialog.currentSeries[index], skinBrowseDialog.staticIDs[index]);
	}

	protected override void createNewElement(int i)
	{
		Transform item = Instantiate(skinPicturePrefab);
		UIComponent c = item.GetComponent<UIComponent>();
		if (c != null)
		{
			content.addChild(c);
			itemWidth = c.width;
		}
		else
		{
			item.SetParent(content.transform);
		}
		// The first skin is centred in the viewport and each further one a step to the right.
		float x = scrollField.width / 2f + i * (itemWidth + margin.x + margin.z);
		item.localPosition = new Vector3(x, -scrollField.height / 2f, -0.1f);
		items.Add(item);
	}
}
