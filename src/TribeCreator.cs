using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds a tribe's village in the scene: the "Managers" object with its TribalManager, the
/// background and the house layer, then the houses (and for the own village the zoos) as the
/// option asks.
/// </summary>
public class TribeCreator : MonoBehaviour
{
	public enum InstantiateOption
	{
		/// <summary>The player's own village.</summary>
		SLG,
		/// <summary>Looking at another tribe before a raid: towers with health bars.</summary>
		Scouting,
		PvP,
		PvPwithWater,
		/// <summary>A wild area for dino battles: background only.</summary>
		DVD
	}

	public IEnumerator create(TribalInfoObject tribe, GuildSummaryInfoObject guild, InstantiateOption option, int backgroundID, Action<TribalManager> setTribalManager)
	{
		GameObject managers = GameObject.Find("Managers");
		if (managers == null)
			managers = new GameObject("Managers");
		if (GameObject.Find("HouseLayer") == null)
			new GameObject("HouseLayer");

		TribalManager tribalManager = managers.GetComponent<TribalManager>();
		if (tribalManager == null)
			tribalManager = managers.AddComponent<TribalManager>();
		yield return StartCoroutine(tribalManager.initialize(tribe, guild, option, backgroundID));

		if (setTribalManager != null)
			setTribalManager(tribalManager);
	}
}
