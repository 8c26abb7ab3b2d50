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

	void onLevelingBtn(GameObject go)
	{
		DinoDynamicInfoObject dino = currentDino;
		if (dino == null)
			return;
		windowManager.open("dinoDialogs", DinoDialogs.DinoDialogEntry.leveling, dino, null);
	}
}
