using System.Collections;
using UnityEngine;

/// <summary>
/// The sculpture that hands out the monthly pass's soul gems once a day. It can be collected while
/// the pass gives gems and today's have not been taken; tapping it then collects them.
/// </summary>
public class FortuneSculpture : MonoBehaviour
{
	private DatabaseManager dbManager;
	/// <summary>The daily reset time that was ahead when the gems were last taken.</summary>
	private long collectedUntil = -1;
	private bool collecting;

	void Start()
	{
		dbManager = DatabaseManager.getRuntime();
		UIGeneralHouse house = GetComponent<UIGeneralHouse>();
		if (house != null)
			house.initialize(onTap);
	}

	public bool canBeCollected
	{
		get
		{
			if (dbManager == null)
				dbManager = DatabaseManager.getRuntime();
			return !collecting && dbManager.dailyIncomeSoulgem > 0 && collectedUntil < dbManager.dailyResetTime;
		}
	}

	void onTap()
	{
		if (canBeCollected)
			StartCoroutine(collect());
	}

	IEnumerator collect()
	{
		collecting = true;
		bool ok = false;
		yield return StartCoroutine(dbManager.harvestDailyIncome(x => ok = x));
		if (ok)
		{
			dbManager.tribeInfo.soulGem += dbManager.dailyIncomeSoulgem;
			collectedUntil = dbManager.dailyResetTime;
			dbManager.updateMemberData();
		}
		collecting = false;
	}
}
