using UnityEngine;

/// <summary>
/// The bar on the persistent "StatusBar" object: tribe level and experience, coins, soul gems and
/// one switchable field (friendly points, summon points ... as a dialog asks with setField).
/// It reads the tribe's figures again each frame, so it follows every change of them.
/// </summary>
public class StatusBar : UIIcon
{
	private DatabaseManager dbManager;

	public TextMeshEx levelLabel;
	public HealthBar expBar;
	public TextMeshEx coinLabel;
	public TextMeshEx soulGemLabel;
	public TextMeshEx fieldLabel;
	public SpriteRenderer fieldIcon;

	/// <summary>What the switchable field shows; none hides it.</summary>
	public DatabaseManager.ItemType field { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		dbManager = DatabaseManager.getRuntime();
		field = DatabaseManager.ItemType.none;
		if (expBar != null)
			expBar.initialize(0f);
	}

	void Update()
	{
		updateInfo();
	}

	public void setField(DatabaseManager.ItemType type)
	{
		field = type;
		updateInfo();
	}

	/// <summary>
	/// The experience bar shows the part of the way to the next level; at the top level, or
	/// before the limits are read, it is full.
	/// </summary>
	public void updateInfo()
	{
		if (dbManager == null)
			dbManager = DatabaseManager.getRuntime();
		if (dbManager == null)
			return;
		TribalInfoObject tribe = dbManager.tribeInfo;
		if (levelLabel != null)
			levelLabel.setText(tribe.tribalLevel.ToString());
		if (expBar != null)
		{
			int next = tribe.tribalLevel + 1;
			float ratio = 1f;
			if (next < dbManager.expLimit.Length && dbManager.expLimit[next] > 0)
				ratio = Mathf.Clamp01((float)tribe.tribalExp / dbManager.expLimit[next]);
			expBar.setHP(ratio);
		}
		if (coinLabel != null)
			coinLabel.setText(tribe.coin.ToString());
		if (soulGemLabel != null)
			soulGemLabel.setText(tribe.soulGem.ToString());
		if (fieldLabel != null)
		{
			if (field == DatabaseManager.ItemType.none)
			{
				fieldLabel.setText(string.Empty);
			}
			else
			{
				fieldLabel.setText(amountOf(tribe, field).ToString());
			}
		}
		if (fieldIcon != null)
			fieldIcon.enabled = field != DatabaseManager.ItemType.none;
	}

	static int amountOf(TribalInfoObject tribe, DatabaseManager.ItemType type)
	{
		switch (type)
		{
		case DatabaseManager.ItemType.coin: return tribe.coin;
		case DatabaseManager.ItemType.soulGem: return tribe.soulGem;
		case DatabaseManager.ItemType.summonPoint: return tribe.summonPoint;
		case DatabaseManager.ItemType.friendlyPoint: return tribe.friendlyPoint;
		case DatabaseManager.ItemType.clover: return tribe.clover;
		case DatabaseManager.ItemType.bandPoint: return tribe.bandPoint;
		case DatabaseManager.ItemType.freebieToken: return tribe.freebieToken;
		case DatabaseManager.ItemType.hocPoint: return tribe.hocPoint;
		case DatabaseManager.ItemType.arenaPoint: return tribe.arenaPoint;
		case DatabaseManager.ItemType.meat: return tribe.meat;
		case DatabaseManager.ItemType.grass: return tribe.grass;
		case DatabaseManager.ItemType.fish: return tribe.fish;
		case DatabaseManager.ItemType.shell: return tribe.shell;
		case DatabaseManager.ItemType.wood: return tribe.wood;
		case DatabaseManager.ItemType.stone: return tribe.stone;
		case DatabaseManager.ItemType.honey: return tribe.honey;
		default: return 0;
		}
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
