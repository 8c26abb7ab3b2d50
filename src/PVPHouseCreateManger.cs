using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the defender's houses of a PvP raid: it gathers the houses placed in the scene, starts
/// them as battle actors and counts how many stand.
/// </summary>
public class PVPHouseCreateManger : MonoBehaviour
{
	private List<PVPHouse> houses = new List<PVPHouse>();

	/// <summary>
	/// House kinds that fight back (and whose damage level a replay records).
	/// </summary>
	public static bool checkDefenceTowerType(HouseType type)
	{
		return type == HouseType.arrowTower || type == HouseType.eggTower || type == HouseType.voodooTower || type == HouseType.apiary;
	}

	public void collectHouses()
	{
		houses.Clear();
		houses.AddRange(FindObjectsOfType<PVPHouse>());
	}

	public void addHouse(PVPHouse house)
	{
		if (house != null && !houses.Contains(house)) {
			houses.Add(house);
			house.init(ActorType.House);
		}
	}

	public void registerHouses()
	{
		for (int i = 0; i < houses.Count; i++) {
			houses[i].init(ActorType.House);
		}
	}

	public int getHouseCount()
	{
		houses.RemoveAll(x => x == null);
		return houses.Count;
	}

	public int getStandingHouseCount()
	{
		return houses.FindAll(x => x != null && x.state != PVPHouse.DefenserState.dead).Count;
	}
}
