using UnityEngine;

/// <summary>
/// The dialog of a zoo: the dino kept there and the buttons for it. levelingBtn opens the dino's
/// leveling; with no dino in the zoo it opens the dino list to put one in.
/// </summary>
public class ZooEditDialog : UIDialog
{
	private DatabaseManager dbManager;
	private WindowManager windowManager;

	public TextMeshEx titleLabel;
	public TextMeshEx dinoNameLabel;
	public TextMeshEx dinoLevelLabel;
	public UIButton levelingBtn;
	/// <summary>The skins of the zoo's dino, its souls, and (for the arena zoo) the soul-bone sets.</summary>
	public UIButton skinBtn;
	public UIButton soulBtn;
	public UIButton soulBoneBtn;
	/// <summary>The tribe's dino list, and the zoo dino's growth (a higher level cap) and evolution.</summary>
	public UIButton dinoListBtn;
	public UIButton growingBtn;
	public UIButton evoluteBtn;
	/// <summary>The battle items and the runes the zoo's dino carries.</summary>
	public UIButton itemBtn;
	public UIButton runeBtn;
	/// <summary>The villagers who fight with the zoo's dino.</summary>
	public UIButton warriorBtn;

	/// <summary>The zoo shown; set before show.</summary>
	public Zoo zoo;

	public override void initialize()
	{
		base.initialize();
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		UIEventListener listener = levelingBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onLevelingBtn;
		listener.OnPressEndDelegateList += onLevelingBtn;
		if (skinBtn != null)
			skinBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => StartCoroutine(openSkins());
		if (soulBtn != null)
			soulBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openDinoDialog(DinoDialogs.DinoDialogEntry.soulEquip, zoo);
		if (soulBoneBtn != null)
			soulBoneBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openDinoDialog(DinoDialogs.DinoDialogEntry.selectSoulBoneSet, true);
		if (dinoListBtn != null)
			dinoListBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openDinoDialogs(DinoDialogs.DinoDialogEntry.dinoList, DinoListDialog.DinoListDialogAction.view, new DinoFilter(), dbManager.localeString("dialogs", "dinoList", "title"), null);
		if (growingBtn != null)
			growingBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openForZooDino(ChooseDinoPage.ArenaEditEventType.growing, DinoDialogs.DinoDialogEntry.growing, zoo);
		if (evoluteBtn != null)
			evoluteBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openForZooDino(ChooseDinoPage.ArenaEditEventType.evolute, DinoDialogs.DinoDialogEntry.evolute, zoo);
		if (itemBtn != null)
			itemBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openDinoDialog(DinoDialogs.DinoDialogEntry.itemEdit, currentDino);
		if (runeBtn != null)
			runeBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => { if (currentDino != null) openDinoDialogs(DinoDialogs.DinoDialogEntry.runeEdit, currentDino, new RuneFilter(RuneFilterType.all)); };
		if (warriorBtn != null)
			warriorBtn.GetComponent<UIEventListener>().OnTapDelegateList += go => openDinoDialog(DinoDialogs.DinoDialogEntry.warriorEdit, currentDino);
		hide();
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}

	public void updateInfo()
	{
		if (titleLabel != null)
			titleLabel.setText(dbManager.localeString("dialogs", "zoo", "title"));
		DinoDynamicInfoObject dino = currentDino;
		if (dinoNameLabel != null)
			dinoNameLabel.setText(dino != null ? dbManager.localeString("dinos", dino.staticDataID, "name") : string.Empty);
		if (dinoLevelLabel != null)
			dinoLevelLabel.setText(dino != null ? "Lv." + dino.level : string.Empty);
	}

	DinoDynamicInfoObject currentDino
	{
		get { return (zoo != null && zoo.dino != null) ? zoo.dino.dynamicData : null; }
	}

	/// <summary>Opens a dino dialog for the zoo's dino; an empty zoo has none to open.</summary>
	void openDinoDialog(DinoDialogs.DinoDialogEntry entry, object param)
	{
		if (currentDino == null)
			return;
		openDinoDialogs(entry, param);
	}

	/// <summary>
	/// The dino dialog goes on the stack above the zoo and the zoo's flow ends to open it, so going
	/// back from it returns to the zoo and leaving it leaves both.
	/// </summary>
	void openDinoDialogs(params object[] param)
	{
		windowManager.Add("dinoDialogs", param);
		windowManager.houseDialogs.next.turnOn();
	}

	/// <summary>The skins the member owns are read before the dino's skins are shown.</summary>
	System.Collections.IEnumerator openSkins()
	{
		if (currentDino == null)
			yield break;
		yield return StartCoroutine(dbManager.readDinoSkin());
		openDinoDialog(DinoDialogs.DinoDialogEntry.skinEquip, zoo);
	}

	void onLevelingBtn(GameObject go)
	{
		openForZooDino(ChooseDinoPage.ArenaEditEventType.leveling, DinoDialogs.DinoDialogEntry.leveling, currentDino, new int[0]);
	}

	/// <summary>
	/// Opens a dino dialog for the zoo's dino. The arena zoo keeps an attacker and a defender: the
	/// arena's choice asks which one first (the dino dialogs read the choice from it), the levelling
	/// then takes the chosen dino, and closing the choice opens nothing.
	/// </summary>
	void openForZooDino(ChooseDinoPage.ArenaEditEventType eventType, params object[] param)
	{
		if (currentDino == null)
			return;
		if (zoo.type == Zoo.Type.arena)
			StartCoroutine(openForArenaDino(eventType, param));
		else
			openDinoDialogs(param);
	}

	System.Collections.IEnumerator openForArenaDino(ChooseDinoPage.ArenaEditEventType eventType, object[] param)
	{
		ArenaEditDialog arena = GameObject.Find("ArenaEditDialog(Clone)").GetComponent<ArenaEditDialog>();
		int picked = 0;
		yield return StartCoroutine(arena.chooseDino(zoo, eventType, x => picked = x));
		if (picked == 0)
			yield break;
		if ((DinoDialogs.DinoDialogEntry)param[0] == DinoDialogs.DinoDialogEntry.leveling)
			param[1] = (picked == 1 ? arena.attackDino : arena.defendDino).dynamicData;
		openDinoDialogs(param);
	}
}
