using UnityEngine;

/// <summary>
/// One item cell: the item's icon and amount, and an info bubble with its name and description
/// that opens while the cell is touched and closes when the touch ends. Children: Icon
/// (SpriteRenderer), Amount (UILabel) and InfoBubble (UIIcon) holding Info (TextMeshEx).
/// Subclasses add to the bubble text in infoExtention and to the set-up in initiallizeExtention.
/// </summary>
public class ItemDisplay : UIComponent
{
	protected DatabaseManager dbManager;
	protected ItemInfoObject data;
	protected SpriteRenderer icon;
	protected UILabel amountLabel;
	protected UIIcon infoBubble;
	protected TextMeshEx infoLabel;
	protected bool showingInfo;
	/// <summary>Whether touching the cell opens the info bubble.</summary>
	protected bool infoOnTouch;
	/// <summary>Whether an amount of one is written too (otherwise only amounts above one are).</summary>
	protected bool showSingleAmount;

	public void initialize(bool infoOnTouch, bool showSingleAmount)
	{
		dbManager = DatabaseManager.getRuntime();
		this.infoOnTouch = infoOnTouch;
		this.showSingleAmount = showSingleAmount;

		Transform t = transform.Find("Icon");
		icon = t != null ? t.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
		t = transform.Find("Amount");
		amountLabel = t != null ? t.GetComponent<UILabel>() : null;
		t = transform.Find("InfoBubble");
		infoBubble = t != null ? t.GetComponent<UIIcon>() : null;
		if (infoBubble != null)
		{
			t = infoBubble.transform.Find("Info");
			infoLabel = t != null ? t.GetComponent<TextMeshEx>() : null;
			infoBubble.hide();
		}

		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null && infoOnTouch)
		{
			listener.OnTouchStartDelegateList += showInfoBubble;
			listener.OnPressEndDelegateList += hideInfoBubble;
			listener.OnTapDelegateList += hideInfoBubble;
		}
		initiallizeExtention();
	}

	public virtual void initiallizeExtention()
	{
	}

	/// <summary>Shows an item: its icon, its amount and the text of its bubble.</summary>
	public virtual void setItem(ItemInfoObject item)
	{
		data = item;
		if (item == null)
			return;
		if (icon != null)
			icon.sprite = dbManager.getItemIcon(item.type);
		if (amountLabel != null)
			amountLabel.text = (item.amount > 1 || showSingleAmount) ? "x" + item.amount : string.Empty;
		if (infoLabel != null)
		{
			string key = ((DatabaseManager.ItemType)item.type).ToString();
			infoLabel.setText("<color=#FFC600FF>" + dbManager.localeString("items", key, "name") + "</color><p>" + dbManager.localeString("items", key, "desc"));
		}
	}

	public ItemInfoObject getItem()
	{
		return data;
	}

	/// <summary>Adds to the bubble text just before the bubble opens.</summary>
	public virtual void infoExtention()
	{
	}

	/// <summary>Makes the bubble a given size; its text is kept inside it.</summary>
	public void setInfoBubbleSize(float width, float height)
	{
		if (infoBubble == null)
			return;
		infoBubble.width = width;
		infoBubble.height = height;
	}

	/// <summary>Scales the bubble, so it keeps its on-screen size in a scaled cell.</summary>
	public void setInfoBubbleSize(Vector3 scale)
	{
		if (infoBubble != null)
			infoBubble.transform.localScale = scale;
	}

	public void showInfoBubble(GameObject go)
	{
		if (infoBubble == null || data == null)
			return;
		setItem(data);
		infoExtention();
		infoBubble.show();
		showingInfo = true;
	}

	public void hideInfoBubble(GameObject go)
	{
		hideInfoBubble();
	}

	public virtual void hideInfoBubble()
	{
		if (infoBubble != null)
			infoBubble.hide();
		showingInfo = false;
	}

	void Update()
	{
		// A touch that ends away from the cell closes the bubble too.
		if (showingInfo && Input.GetMouseButtonUp(0))
			hideInfoBubble();
	}

	public override void hide()
	{
		hideInfoBubble();
		base.hide();
	}
}
