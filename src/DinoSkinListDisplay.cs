using UnityEngine;

/// <summary>
/// One skin in the dino lab's skin list: its icon, dimmed while the tribe does not own it, and a
/// sale mark while it is on discount. Tapping it opens the skin browser on its series.
/// </summary>
public class DinoSkinListDisplay : UIComponent
{
	static readonly Color notOwnedColor = new Color(0.45f, 0.45f, 0.45f, 1f);

	private DatabaseManager dbManager;
	private DinoLabDialog dinoLabDialog;
	private SpriteRenderer icon;
	private Renderer saleMark;
	private int skinID;
	private int[] series;

	public void initialize(DinoLabDialog dinoLabDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.dinoLabDialog = dinoLabDialog;
		Transform t = transform.Find("Icon");
		icon = t != null ? t.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
		t = transform.Find("Sale");
		saleMark = t != null ? t.GetComponent<Renderer>() : null;
		UIEventListener l = GetComponent<UIEventListener>();
		if (l != null)
			l.OnTapDelegateList += tapped;
	}

	public void setSkin(DinoSkinStaticInfoObject skin, int[] series)
	{
		skinID = skin.id;
		this.series = series;
		icon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + skin.id.ToString("00000"));
		updateOwned();
		if (saleMark != null)
			saleMark.enabled = skin.discount > 0 && skin.discountEndTime > DatabaseManager.now;
	}

	/// <summary>A skin the member does not own is greyed; the owned skins may change between showings.</summary>
	void updateOwned()
	{
		icon.color = dbManager.possessDinoSkinsList.Contains(skinID) ? Color.white : notOwnedColor;
	}

	public override void show()
	{
		if (dbManager != null)
			updateOwned();
		base.show();
	}

	void tapped(GameObject go)
	{
		// The browser reorders the series it is given, so it gets its own copy.
		dinoLabDialog.onTap(skinID, (int[])series.Clone());
	}
}
