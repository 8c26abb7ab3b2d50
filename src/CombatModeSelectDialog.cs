using UnityEngine;

/// <summary>
/// The battle mode choice: story mode (PvE), raid and rank. It sits under PvPDialogs, which shows
/// it by activating its object; it sets itself up the first time it is enabled. The chest progress
/// of ranked battles shows below, and its chest opens the reward info panel.
/// </summary>
public class CombatModeSelectDialog : UIDialog
{
	private DatabaseManager dbManager;
	private WindowManager windowManager;
	private PvPDialogs pvpDialogs;
	private bool isInitialized;
	private bool rankRewardReady;

	public RankRewardProgressDisplay rankRewardProgressDisplay;
	public RankRewardInfoDisplay rankRewardInfoDisplay;

	public override void initialize()
	{
		if (isInitialized)
			return;
		isInitialized = true;
		base.initialize();
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		pvpDialogs = GetComponentInParent<PvPDialogs>();

		listen("PvEBtn", onPvE);
		listen("RaidBtn", onRaid);
		listen("RankBtn", onRank);
		listen("ButtonCancel", onCancel);
	}

	/// <summary>
	/// The chest displays need the chest table (at least three nodes), which comes with the static
	/// data; until then they stay hidden.
	/// </summary>
	bool prepareRankReward()
	{
		if (rankRewardReady)
			return true;
		if (rankRewardProgressDisplay == null || rankRewardInfoDisplay == null || dbManager.pvpChestNode.Count < 3)
			return false;
		rankRewardProgressDisplay.initionlize(this);
		rankRewardInfoDisplay.initialize();
		rankRewardReady = true;
		return true;
	}

	void listen(string childName, VoidDelegate handler)
	{
		Transform child = transform.Find(childName);
		if (child == null)
			return;
		UIEventListener el = child.GetComponent<UIEventListener>();
		el.OnTapDelegateList += handler;
		el.OnPressEndDelegateList += handler;
	}

	void OnEnable()
	{
		// Enabled with its view before the game's data exists: set up on the first real showing.
		if (DatabaseManager.getRuntime() == null)
			return;
		initialize();
		show();
		if (prepareRankReward())
		{
			rankRewardInfoDisplay.hide();
			rankRewardProgressDisplay.show();
		}
	}

	void OnDisable()
	{
		hide();
	}

	public void showRankRewardInfo()
	{
		if (prepareRankReward())
			rankRewardInfoDisplay.show();
	}

	/// <summary>Story mode lives in its own scene.</summary>
	void onPvE(GameObject go)
	{
		pvpDialogs.exit.turnOn();
		LoadingScreen.loadNextScene("PVE");
	}

	void onRaid(GameObject go)
	{
		windowManager.Add("pvpDialogs", PvPDialogs.PvPDialogEntry.opponentSelect, PvpModeSet.raid);
		pvpDialogs.next.turnOn();
	}

	void onRank(GameObject go)
	{
		windowManager.Add("pvpDialogs", PvPDialogs.PvPDialogEntry.selectArenaDino, ArenaModeSet.Rank);
		pvpDialogs.next.turnOn();
	}

	void onCancel(GameObject go)
	{
		pvpDialogs.exit.turnOn();
	}
}
