using System.Collections.Generic;

/*
 * Tests a dino against a list of conditions, all of which must hold; an empty list passes every
 * dino. Dinos whose ids are in tabuIDs never pass.
 */
public class DinoFilter
{
	private List<DinoFilterType> filters = new List<DinoFilterType>();
	public List<int> tabuIDs = new List<int>();

	public DinoFilter()
	{
	}

	public DinoFilter(params DinoFilterType[] filters)
	{
		add(filters);
	}

	public void add(params DinoFilterType[] filters)
	{
		this.filters.AddRange(filters);
	}

	public bool test(DinoDynamicInfoObject dino)
	{
		if (dino == null || tabuIDs.Contains(dino.id))
			return false;
		DatabaseManager dbm = DatabaseManager.getRuntime();
		TribalInfoObject tribe = dbm.tribeInfo;
		foreach (DinoFilterType f in filters)
		{
			if (!test(f, dino, dbm, tribe))
				return false;
		}
		return true;
	}

	static bool test(DinoFilterType f, DinoDynamicInfoObject dino, DatabaseManager dbm, TribalInfoObject tribe)
	{
		switch (f)
		{
		case DinoFilterType.inZoo:
			return dino.dinoZooID > 0 || isArena(dino, tribe);
		case DinoFilterType.notInZoo:
			return dino.dinoZooID <= 0;
		case DinoFilterType.notLocked:
			return !dino.isLocked;
		case DinoFilterType.notInHOC:
			return !dino.isInHOC;
		case DinoFilterType.notNomal:
			// Normal dinos are the species of the village zoos; arena species are numbered 501 to 900.
			return dino.staticDataID > 500 && dino.staticDataID <= 900;
		case DinoFilterType.notExpAndSoulDino:
			// The experience and soul dinos, which only feed others, are the species after 900.
			return dino.staticDataID <= 900;
		case DinoFilterType.undiscoverying:
			return dino.discoverId < 0;
		case DinoFilterType.unequipped:
			return !isEquipped(dino, tribe);
		case DinoFilterType.notArena:
			return !isArena(dino, tribe);
		default:
			return true;
		}
	}

	static bool isArena(DinoDynamicInfoObject dino, TribalInfoObject tribe)
	{
		return dino.id == tribe.arenaAttackerDinoId || dino.id == tribe.arenaDefenderDinoId;
	}

	/// <summary>Whether the dino is worn as a soul by another dino or by a tower.</summary>
	static bool isEquipped(DinoDynamicInfoObject dino, TribalInfoObject tribe)
	{
		foreach (DinoDynamicInfoObject d in tribe.dinos)
		{
			if (d.equipDinoIds.Contains(dino.id))
				return true;
		}
		foreach (HouseDynamicInfoObject h in tribe.houses)
		{
			if (h.equipDinoIds != null && h.equipDinoIds.Contains(dino.id))
				return true;
		}
		return false;
	}
}
