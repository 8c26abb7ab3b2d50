using UnityEngine;

/// <summary>
/// One reward of a reward list: the item's icon, its amount and its name. initialize finds the
/// parts ("Icon", "Amount", "Name"; each may be missing), setGift fills them.
/// </summary>
public class PvEGiftDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private SpriteRenderer icon;
	private TextMeshEx amountLabel;
	private TextMeshEx nameLabel;

	public ItemInfoObject gift { get; private set; }

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		Transform t = transform.Find("Icon");
		icon = t != null ? t.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
		t = transform.Find("Amount");
		amountLabel = t != null ? t.GetComponent<TextMeshEx>() : null;
		t = transform.Find("Name");
		nameLabel = t != null ? t.GetComponent<TextMeshEx>() : null;
	}

	public void setGift(ItemInfoObject gift)
	{
		this.gift = gift;
		if (icon != null) {
			icon.sprite = dbManager.getItemIcon(gift.type);
		}
		if (amountLabel != null) {
			amountLabel.setText("x" + gift.amount);
		}
		if (nameLabel != null) {
			nameLabel.setText(dbManager.getItemName(gift.type));
		}
	}
}
