using System.Collections;
using UnityEngine;

/// <summary>
/// The workshop that makes evolution items (the relics evolving a dino spends). An item is done once
/// its production time has passed since its startTime; the event bar points at the workshop while
/// any item is done. Tapping it collects every done item into the backpack, and each production
/// starts over from then; with none done, the tap opens the workshop's dialog.
/// </summary>
public class EvoWorkshop : MonoBehaviour
{
	private DatabaseManager dbManager;
	private bool harvesting;

	void Start()
	{
		dbManager = DatabaseManager.getRuntime();
		UIGeneralHouse house = GetComponent<UIGeneralHouse>();
		if (house != null)
			house.initialize(onTap);
	}

	void onTap()
	{
		if (!isSomethingDone)
			WindowManager.getRuntime().open("houseDialogs", this);
		else if (!harvesting)
			StartCoroutine(harvest());
	}

	public IEnumerator harvest()
	{
		harvesting = true;
		foreach (TribalInfoObject.EvoItemProductionInfo info in dbManager.tribeInfo.evoItemProductionInfos.ToArray())
		{
			if (!isDone(info))
				continue;
			yield return StartCoroutine(dbManager.harvestEvoItem(info.id));
			collect(info);
		}
		dbManager.updateMemberData();
		harvesting = false;
	}

	/// <summary>Adds what one production makes to the backpack and starts the production over.</summary>
	public void collect(TribalInfoObject.EvoItemProductionInfo info)
	{
		new ItemInfoObject(info.id, dbManager.evoItemSettings[info.id].amountPerProduction, 1f).addToTribe(dbManager.tribeInfo);
		info.startTime = DatabaseManager.now;
	}

	/// <summary>When a running production is done (ms since 1970).</summary>
	public static long doneTime(TribalInfoObject.EvoItemProductionInfo info)
	{
		DatabaseManager dbm = DatabaseManager.getRuntime();
		return info.startTime + (dbm.evoItemSettings.ContainsKey(info.id) ? dbm.evoItemSettings[info.id].produceTime : 0);
	}

	bool isDone(TribalInfoObject.EvoItemProductionInfo info)
	{
		return info.startTime > 0 && dbManager.evoItemSettings.ContainsKey(info.id) && doneTime(info) <= DatabaseManager.now;
	}

	/// <summary>True while any running production has reached its time.</summary>
	public bool isSomethingDone
	{
		get
		{
			if (dbManager == null)
				dbManager = DatabaseManager.getRuntime();
			return dbManager.tribeInfo.evoItemProductionInfos.Exists(isDone);
		}
	}
}
