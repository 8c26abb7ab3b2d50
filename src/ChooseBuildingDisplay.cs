/*
 * One entry per HouseType in the building dialog. It shows the name, explanation, built/limit
 * count, a hint, the level-1 wood and stone costs and a build button. show recomputes an
 * availability code from the tribe level, the built count, the build limits and the resources.
 * Codes ok and notEnoughResources get the A look and an enabled button; the other codes get the B
 * look and a disabled button. tap reports the type and the last code to the parent
 * ChooseBuildingDialog.
 */
using UnityEngine;

public class ChooseBuildingDisplay : UIIcon
{
	public HouseType type;

	private DatabaseManager dbManager;
	ChooseBuildingDialog chooseBuildingDlg;

	// Components
	[Header("---- Components -----------------------------------")]
	public SpriteRenderer background;
	public TextMeshEx nameLabel;
	public TextMeshEx descLabel;
	public UIIcon infoBG;
	public UILabel builtLabel;
	public TextMeshEx hintLabel;
	public UILabel woodLabel;
	public UILabel stoneLabel;
	public UIButton button;
	public UILabel costLabel;

	// Resources
	[Header("---- Resources ------------------------------------")]
	public Sprite backgroundA;
	public Sprite backgroundB;
	public Sprite infoBGa;
	public Sprite infoBGb;
	public Color nameColorA;
	public Color nameColorB;
	public Color descColorA;
	public Color descColorB;


	// Data
	[SerializeField]
	private int available = 0;
	public const int ok = 0;
	public const int notEnoughResources = 1;
	public const int levelLimitReached = 2;
	public const int buildLimitReached = 3;
	public const int locked = 4;
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		chooseBuildingDlg = transform.parent.GetComponent<ChooseBuildingDialog>();
		
		nameLabel.setText(dbManager.localeString("dialogs", "tribe", type.ToString()));
		descLabel.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "tribe", type.ToString(), "explanation"));
		
		UIEventListener listener = button.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += tap;
		listener.OnPressEndDelegateList += tap;
		
		hide();
	}
	
	/// <summary>
	/// The first matching test wins, in the order locked, buildLimitReached, levelLimitReached,
	/// notEnoughResources, then ok. For example, with a limit of 2, two built and a later level
	/// allowing 3, the result is 3; if no later level raises the limit, it is 2. A limit of 0 gives
	/// 4 whatever the resources.
	/// </summary>
	int getAvailableType()
	{
		int tribeLevel = dbManager.tribeInfo.tribalLevel;
		int currentBuiltCount = countCurrentBuilt();
		int maxCount = dbManager.buildLimit[tribeLevel].getLimit(type);
		
		int nextLevelCount = getNextBuildLimitLevel();
		// Costs always come from entry 1 of this type's house settings.
		int requiredWood = dbManager.houseSettings[(int)type][1].requiredWood;
		int requiredStone = dbManager.houseSettings[(int)type][1].requiredStone;
		
		int available = 0;
		
		if(maxCount == 0)
			available = locked;
		else if(currentBuiltCount>=maxCount && nextLevelCount>=0)
			available = buildLimitReached;
		else if(currentBuiltCount>=maxCount && nextLevelCount<0)
			available = levelLimitReached;
		else if(dbManager.tribeInfo.wood < requiredWood || dbManager.tribeInfo.stone < requiredStone)
			available = notEnoughResources;
		
		
		return available;
	}

	/// <summary>
	/// Scans upward from the next tribe level for the first level whose limit for this type exceeds
	/// the current one. If the current level 3 and level 4 both allow 1 and level 5 allows 2, it
	/// returns 5. It returns -1 at the first level missing from buildLimit.
	/// </summary>
	int getNextBuildLimitLevel()
	{
		int tribeLevel = dbManager.tribeInfo.tribalLevel;
		int maxCount = dbManager.buildLimit[tribeLevel].getLimit(type);
		
		int nextLevel = tribeLevel + 1;
		while(true)
		{
			if(!dbManager.buildLimit.ContainsKey(nextLevel))
			{
				nextLevel = -1;
				break;
			}

			if(dbManager.buildLimit[nextLevel].getLimit(type) > maxCount)
				break;

			nextLevel++;
		}
		
		return nextLevel;
	}

	/// <summary>
	/// Counts every house of this type, whatever its level.
	/// </summary>
	int countCurrentBuilt()
	{
		int count = 0;
		foreach(var houseObj in dbManager.tribeInfo.houses)
		{
			if(houseObj.type == (int)type)
				count++;
		}

		return count;
	}

	public override void show()
	{
		available = getAvailableType();
		if(available == ok || available == notEnoughResources)
		{
			background.sprite = backgroundA;
			(infoBG.renderer as SpriteRenderer).sprite = infoBGa;
			nameLabel.GetComponent<TextMesh>().color = nameColorA;
			descLabel.GetComponent<TextMesh>().color = descColorA;
			builtLabel.GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
			button.enabled = true;
			costLabel.textEx = dbManager.localeString("dialogs", "tribe", "build");
			costLabel.color = Color.white;

		}
		else
		{
			background.sprite = backgroundB;
			(infoBG.renderer as SpriteRenderer).sprite = infoBGb;
			nameLabel.GetComponent<TextMesh>().color = nameColorB;
			descLabel.GetComponent<TextMesh>().color = descColorB;
			builtLabel.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.75f);
			button.enabled = false;
			costLabel.textEx = dbManager.localeString("dialogs", "tribe", "locked");
			costLabel.color = new Color(0.5f, 0.5f, 0.5f);
		}
		
		// A locked type has a limit of zero, so "0/0" is shown.
		if(available == locked)
		{
			builtLabel.text = "0/0";
		}
		else
		{
			int tribeLevel = dbManager.tribeInfo.tribalLevel;
			builtLabel.text = countCurrentBuilt().ToString() + "/" + dbManager.buildLimit[tribeLevel].getLimit(type).ToString();
		}
		
		switch(available)
		{
		case ok:
			hintLabel.setText(string.Empty);
			hintLabel.renderer.enabled = false;
			break;
		case notEnoughResources:
			hintLabel.setText(string.Empty);
			hintLabel.renderer.enabled = false;
			break;
		case buildLimitReached:
			// For locked types the level shown is the first one allowing any of this type (a limit
			// above zero), or -1 if none exists.
			hintLabel.setText(string.Format(dbManager.localeString("dialogs", "tribe", "buildingUnlock"), getNextBuildLimitLevel()));
			hintLabel.renderer.enabled = true;
			break;
		case levelLimitReached:
			hintLabel.setText(dbManager.localeString("dialogs", "tribe", "gotBuilingLimit"));
			hintLabel.renderer.enabled = true;
			break;
		case locked:
			hintLabel.setText(string.Format(dbManager.localeString("dialogs", "tribe", "unlockTribeLevel"), getNextBuildLimitLevel()));
			hintLabel.renderer.enabled = true;
			break;
		}
		
		// The cost colours are chosen independently of the availability code: red when the tribe
		// has too little, otherwise the currency colour.
		int requiredWood = dbManager.houseSettings[(int)type][1].requiredWood;
		woodLabel.text = requiredWood.ToString();
		woodLabel.color = dbManager.tribeInfo.wood<requiredWood ? new Color(0.73f, 0f, 0.08f) : dbManager.getCurrencyColor(DatabaseManager.ItemType.wood);
		int requiredStone = dbManager.houseSettings[(int)type][1].requiredStone;
		stoneLabel.text = requiredStone.ToString();
		stoneLabel.color = dbManager.tribeInfo.stone<requiredStone ? new Color(0.73f, 0f, 0.08f) : dbManager.getCurrencyColor(DatabaseManager.ItemType.stone);
		
		base.show();
	}
	public override void hide()
	{
		base.hide();
		// show only toggles the hint's renderer, so hide hides the hint label itself as well.
		hintLabel.GetComponent<UILabel>().hide();
	}
	
	public void tap(GameObject go)
	{
		chooseBuildingDlg.selectOne(type, available);
	}
}
