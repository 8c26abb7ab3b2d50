using UnityEngine;

/// <summary>
/// A small bubble naming one reward: the item's icon, name and amount. The result lists keep one
/// copy under each reward row and show it while the row is pressed.
/// </summary>
public class AbilityInfoSmall : UIComponent
{
	public UIIcon icon;
	public UILabel nameLabel;
	public UILabel amountLabel;

	public ItemInfoObject item { get; private set; }

	public void setItem(ItemInfoObject item)
	{
		this.item = item;
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		if (icon != null) {
			icon.spriteRenderer.sprite = dbManager.getItemIcon(item.type);
		}
		if (nameLabel != null) {
			nameLabel.text = dbManager.getItemName(item.type);
		}
		if (amountLabel != null) {
			amountLabel.text = "x" + item.amount;
		}
	}
}
