using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A house on one of the tribe's slots (a defense tower, a wall, an egg tower or an empty space).
/// Its defenders are kept in defense order, and its element is the one most of them share. Raid
/// damage shows as one of three damaged looks.
/// </summary>
public class Tower : House
{
	public DatabaseManager dbManager;
	/// <summary>The building picture ("building/pivot" holds its sprite).</summary>
	public Transform avatar;
	/// <summary>Set when construction has just finished, until the player has seen it.</summary>
	public bool newConstructed;
	/// <summary>Coins produced since profitStartTime.</summary>
	public int profit;
	public Element element { get; private set; }

	public override void initialize(TribalManager tribalManager, HouseDynamicInfoObject dynamicData)
	{
		dbManager = DatabaseManager.getRuntime();
		if (avatar == null)
			avatar = transform;
		foreach (Transform child in transform)
		{
			if (child.Find("building/pivot") != null)
			{
				avatar = child;
				break;
			}
		}
		base.initialize(tribalManager, dynamicData);
		// A space's avatar is its sprite alone (the ghost fires of a raid take its bounds from it).
		if (type == (int)HouseType.space && avatar != transform)
			avatar = avatar.Find("building/pivot");
		element = getElement(defendedAreaPeopleSequence, tribalManager != null ? tribalManager.tribe : dbManager.tribeInfo);
	}

	public int photoID
	{
		get { return dynamicData.photoID; }
		set { dynamicData.photoID = value; }
	}

	public long profitStartTime
	{
		get { return dynamicData.profitStartTime; }
		set { dynamicData.profitStartTime = value; }
	}

	public List<int> defendedAreaPeopleSequence
	{
		get { return dynamicData.defendedAreaPeopleSequence; }
	}

	public List<int> equipDinoIds
	{
		get { return dynamicData.equipDinoIds; }
	}

	/// <summary>The settings of the level the tower is at (what reaching it cost).</summary>
	public HouseStaticInfoObject staticData
	{
		get
		{
			Dictionary<int, HouseStaticInfoObject> levels;
			HouseStaticInfoObject s;
			if (dbManager.houseSettings.TryGetValue(type, out levels) && levels.TryGetValue(level, out s))
				return s;
			return null;
		}
	}

	/// <summary>Turns the slot into another kind of house at level 1.</summary>
	public void resetType(HouseType newType)
	{
		dynamicData.type = (int)newType;
		dynamicData.level = 1;
		dynamicData.photoID = 1;
	}

	/// <summary>Drops defenders who no longer live here and adds those who do, then takes the new element.</summary>
	public void updateDefenseSequence(TribalInfoObject tribe)
	{
		List<int> sequence = dynamicData.defendedAreaPeopleSequence;
		sequence.RemoveAll(x => !peopleInHouse.Contains(x));
		foreach (int p in peopleInHouse)
		{
			if (!sequence.Contains(p))
				sequence.Add(p);
		}
		element = getElement(sequence, tribe);
	}

	public override Vector3 getDoorPosition()
	{
		// The door is at the middle of the slot, half a land width right of its anchor.
		return new Vector3(transform.position.x + HouseManager.landWidth * 0.5f, transform.position.y, transform.position.z - 0.5f);
	}

	/// <summary>Shows the look of the damage level (0 none, 1 to 3 heavier), found as children "Damaged_1".."Damaged_3".</summary>
	public void showDamagedAnime(int damagedLevel)
	{
		for (int i = 1; i <= 3; ++i)
		{
			Transform look = transform.Find("Damaged_" + i);
			if (look != null)
				look.gameObject.SetActive(i == damagedLevel);
		}
	}

	/// <summary>The fraction of durability left, 1 when undamaged.</summary>
	public static float getStatusDown(HouseDynamicInfoObject data, DatabaseManager dbm)
	{
		if (data == null || !data.damaged || data.damage <= 0)
			return 1f;
		Dictionary<int, HouseStaticInfoObject> levels;
		HouseStaticInfoObject s;
		if (dbm == null || !dbm.houseSettings.TryGetValue(data.type, out levels) || !levels.TryGetValue(data.level, out s) || s.hp <= 0)
			return 1f;
		return Mathf.Clamp01(1f - (float)data.damage / s.hp);
	}

	/// <summary>0 undamaged; 1 above half durability, 2 above a quarter, 3 below.</summary>
	public static int getDamagedLevel(HouseDynamicInfoObject data, DatabaseManager dbm)
	{
		if (data == null || !data.damaged)
			return 0;
		float status = getStatusDown(data, dbm);
		if (status > 0.5f)
			return 1;
		if (status > 0.25f)
			return 2;
		return 3;
	}

	/// <summary>The element most defenders have; the first defender's among equals, none without defenders.</summary>
	public static Element getElement(List<int> defenders, TribalInfoObject tribe)
	{
		if (defenders == null || tribe == null)
			return Element.none;
		Dictionary<Element, int> counts = new Dictionary<Element, int>();
		Element best = Element.none;
		int bestCount = 0;
		foreach (int id in defenders)
		{
			People p = tribe.people.Find(x => x.id == id);
			if (p == null)
				continue;
			int c;
			counts.TryGetValue(p.element, out c);
			counts[p.element] = ++c;
			if (c > bestCount)
			{
				best = p.element;
				bestCount = c;
			}
		}
		return best;
	}
}
