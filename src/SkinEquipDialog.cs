using UnityEngine;

/// <summary>
/// The skin window of a dino in its zoo: the skins its species can wear, one at a time with the
/// arrow buttons. The centered skin can be put on when the tribe owns it and the dino does not
/// already wear it; the equip button then asks the dino flow to change the skin.
/// </summary>
public class SkinEquipDialog : UIDialog
{
	public int centeredSkin { get; private set; }

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private SpriteRenderer picture;
	private TextMeshEx title;
	private TextMeshEx stateLabel;
	private SkinAbilityList abilityList;
	private Collider2D equipButton;
	private Dino dino;
	private int index;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		picture = transform.Find("Picture").GetComponent<SpriteRenderer>();
		title = transform.Find("Title").GetComponent<TextMeshEx>();
		stateLabel = transform.Find("State").GetComponent<TextMeshEx>();
		abilityList = transform.Find("AbilityList").GetComponent<SkinAbilityList>();
		equipButton = transform.Find("ButtonEquip").GetComponent<Collider2D>();

		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.exit.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
		l = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.back.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.back.turnOn;
		l = equipButton.GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.equipSkin.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.equipSkin.turnOn;
		l = transform.Find("ButtonLeft").GetComponent<UIEventListener>();
		l.OnTapDelegateList += previous;
		l = transform.Find("ButtonRight").GetComponent<UIEventListener>();
		l.OnTapDelegateList += next;
		hide();
	}

	System.Collections.Generic.List<int> skins
	{
		get { return dbManager.dinoSettings[dino.staticDataID].availableSkinIdList; }
	}

	/// <summary>Opens on the skin the dino wears.</summary>
	public void open(bool animated, Dino dino)
	{
		this.dino = dino;
		index = Mathf.Max(0, skins.IndexOf(dino.curSkin));
		show();
		setCenteredSkin(skins[index]);
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void close()
	{
		hide();
	}

	/// <summary>Shows a skin: its picture, name, skills and whether it can be put on.</summary>
	public void setCenteredSkin(int skinID)
	{
		centeredSkin = skinID;
		picture.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + skinID.ToString("00000"));
		title.setText(dbManager.localeString("dinoSkins", skinID.ToString("00000"), "name"));
		DinoSkinStaticInfoObject s;
		abilityList.setData(dbManager.dinoSkinsStatic.TryGetValue(skinID, out s) ? s.skills : new System.Collections.Generic.List<DinoSkinSkillInfo>());
		bool owned = dbManager.possessDinoSkinsList.Contains(skinID) || skinID == dbManager.dinoSettings[dino.staticDataID].defaultSkinId;
		bool wearing = dino.dynamicData.curSkin == skinID;
		stateLabel.setText(dbManager.localeString("dialogs", "equipSkin", wearing ? "equipped" : owned ? "owned" : "notOwned"));
		equipButton.enabled = owned && !wearing;
	}

	void previous(GameObject go)
	{
		index = (index + skins.Count - 1) % skins.Count;
		setCenteredSkin(skins[index]);
	}

	void next(GameObject go)
	{
		index = (index + 1) % skins.Count;
		setCenteredSkin(skins[index]);
	}
}
