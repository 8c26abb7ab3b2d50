using System.Collections;
using UnityEngine;

/// <summary>
/// The workshop that makes evolution items. An item is done once its production time has passed
/// since its startTime; the event bar points at the workshop while any item is done. Tapping it
/// collects every done item, and each production starts over from then.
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
		if (!harvesting)
			StartCoroutine(harvest());
	}

	IEnumerator harvest()
	{
		harvesting = true;
		foreach (TribalInfoObject.EvoItemProductionInfo info in dbManager.tribeInfo.evoItemProductionInfos.ToArray())
		{
			if (!isDone(info))
				continue;
			yield return StartCoroutine(dbManager.harvestEvoItem(info.id));
			info.startTime = DatabaseManager.now;
		}
		dbManager.updateMemberData();
		harvesting = false;
	}

	bool isDone(TribalInfoObject.EvoItemProductionInfo info)
	{
		return info.startTime > 0 && dbManager.evoItemSettings.ContainsKey(info.id)
			&& info.startTime + dbManager.evoItemSettings[info.id].produceTime <= DatabaseManager.now;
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
