/*
 * Shows one species' static data, looked up by staticID: the default skin's picture, the localized
 * name, filled and empty stars, and a content text that is either the localized story or the HP
 * and DPS ranges with the level cap. open stores the id and the mode before show and updateInfo
 * draw them, and the tab button flips the mode and redraws. close only hides the dialog. Unlike
 * the cancel and back buttons, the tab listens to taps alone, not press ends.
 */
using UnityEngine;

/// <summary>
/// The introduction window of a dino species (from the illustration book or the shop): its
/// picture, name, stars, and either its story or its figures, switched with the tab button.
/// </summary>
public class DinoPromoteDialog : UIDialog
{
	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private SpriteRenderer picture;
	private TextMeshEx title;
	private TextMeshEx content;
	private StarDisplay starDisplay;
	private int staticID;
	private bool showingStory;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		picture = transform.Find("Picture").GetComponent<SpriteRenderer>();
		title = transform.Find("Title").GetComponent<TextMeshEx>();
		content = transform.Find("Content").GetComponent<TextMeshEx>();
		starDisplay = transform.Find("StarDisplay").GetComponent<StarDisplay>();

		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.exit.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
		l = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.back.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.back.turnOn;
		l = transform.Find("ButtonTab").GetComponent<UIEventListener>();
		l.OnTapDelegateList += toggle;
		hide();
	}

	public void open(bool animated, int staticID, bool showStory)
	{
		this.staticID = staticID;
		showingStory = showStory;
		show();
		updateInfo();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void close()
	{
		hide();
	}

	void updateInfo()
	{
		DinoStaticInfoObject info;
		// An id missing from dinoSettings draws nothing, so the last species shown stays on
		// screen.
		if (!dbManager.dinoSettings.TryGetValue(staticID, out info))
			return;
		picture.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + info.defaultSkinId.ToString("00000"));
		title.setText(dbManager.localeString("dinos", staticID.ToString(), "name"));
		// The filled stars are the species' own star level, and the empty ones the gap up to
		// Dino.getMaxStarLevel.
		starDisplay.show(info.starLevel, Dino.getMaxStarLevel(staticID, dbManager) - info.starLevel);
		if (showingStory)
		{
			content.setText(dbManager.localeString("dinos", staticID.ToString(), "story"));
		}
		else
		{
			// DPS is attack divided by atkSpeed, so maxATK 30 with atkSpeed 1.5 gives 20. A zero
			// atkSpeed shows 0 instead of dividing.
			float dps = info.atkSpeed != 0 ? info.maxATK / info.atkSpeed : 0f;
			content.setText("HP:" + info.baseHP + "~" + info.maxHP + "\nDPS:" + (info.atkSpeed != 0 ? info.baseATK / info.atkSpeed : 0f).ToString("0.#")
				+ "~" + dps.ToString("0.#") + "\nLV MAX:" + info.maxLevel);
		}
	}

	void toggle(GameObject go)
	{
		showingStory = !showingStory;
		updateInfo();
	}
}
