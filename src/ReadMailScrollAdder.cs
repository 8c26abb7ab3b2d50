using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The body of an opened mail: its message on top (placed by the dialog) and below it one row per
/// attached item, with the item's icon and amount. The content grows with the text and the items.
/// </summary>
public class ReadMailScrollAdder : UIScrollFieldAdder
{
	public Transform giftDisplayPrefab;
	public float itemWidth = 1.1f;
	public float itemHeight = 1.1f;
	public int itemsPerRow = 4;
	DatabaseManager dbManager;
	List<Transform> items = new List<Transform>();
	ItemInfoObject[] gifts = new ItemInfoObject[0];
	float textHeight;

	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		base.initializingAdder();
	}

	/// <summary>Shows the items under a text of the given height and scrolls back to the top.</summary>
	public void getGiftList(ItemInfoObject[] gifts, float textHeight)
	{
		this.gifts = gifts ?? new ItemInfoObject[0];
		this.textHeight = textHeight;
		content.transform.localPosition = Vector3.zero;
		updateInfo();
	}

	public override void updateInfo()
	{
		for (int i = items.Count; i < gifts.Length; i++)
			createNewElement(i);
		for (int i = 0; i < items.Count; i++)
		{
			if (i >= gifts.Length)
			{
				hideAnItem(items[i]);
				continue;
			}
			int row = i / itemsPerRow;
			int column = i % itemsPerRow;
			items[i].localPosition = new Vector3(padding.x + itemWidth * (column + 0.5f), -padding.y - textHeight - margin.y - itemHeight * (row + 0.5f), -0.1f);
			SpriteRenderer icon = items[i].GetComponentInChildren<SpriteRenderer>();
			if (icon != null)
				icon.sprite = dbManager.getItemIcon(gifts[i].type);
			TextMeshEx amount = items[i].GetComponentInChildren<TextMeshEx>();
			if (amount != null)
				amount.setText("x" + gifts[i].amount);
		}
		int rows = (gifts.Length + itemsPerRow - 1) / itemsPerRow;
		content.width = scrollField.width;
		content.height = Mathf.Max(scrollField.height, padding.y + padding.w + textHeight + margin.y + itemHeight * rows);
	}

	protected override void createNewElement(int i)
	{
		Transform item = Instantiate(giftDisplayPrefab);
		item.parent = content.transform;
		items.Add(item);
	}
}
