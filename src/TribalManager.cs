using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tribe's village in the scene, on the "Managers" object: its data, its background and
/// ground, its houses, villagers and zoos, and the stretch of ground it covers. It also gives the
/// tribe experience for what the player does there.
/// </summary>
public class TribalManager : MonoBehaviour
{
	public DatabaseManager dbManager;
	public TribalInfoObject tribe;
	public GuildSummaryInfoObject guild;
	public Background background;
	public HouseManager houseManager;
	public PeopleManager peopleManager;
	public ZooManager zooManager;
	public TribeCreator.InstantiateOption option;

	/// <summary>The height the houses and villagers stand on.</summary>
	public float ground { get; private set; }
	/// <summary>The part of the world the village takes, from the gate to the last building.</summary>
	public Rect tribalBoundary;

	public IEnumerator initialize(TribalInfoObject tribe, GuildSummaryInfoObject guild, TribeCreator.InstantiateOption option, int backgroundID)
	{
		dbManager = DatabaseManager.getRuntime();
		this.tribe = tribe;
		this.guild = guild;
		this.option = option;
		ground = 0f;

		yield return StartCoroutine(AssetBundleResources.createBackground(backgroundID, new Vector3(0f, 3.5f, 10f), x => background = x));

		if (option != TribeCreator.InstantiateOption.DVD)
		{
			peopleManager = gameObject.AddComponent<PeopleManager>();
			peopleManager.initialize(tribe);
			houseManager = gameObject.AddComponent<HouseManager>();
			houseManager.initialize(this, option);
			if (option == TribeCreator.InstantiateOption.SLG)
			{
				zooManager = gameObject.AddComponent<ZooManager>();
				yield return StartCoroutine(zooManager.initialize(this));
			}
		}
		updateBoundary();
		if (background != null)
			background.initialize(option == TribeCreator.InstantiateOption.PvPwithWater, tribalBoundary.xMin - CameraControl.screenBoundary.width, tribalBoundary.xMax + CameraControl.screenBoundary.width);
	}

	/// <summary>From a land width past the outermost house to the far side of the last zoo building.</summary>
	void updateBoundary()
	{
		float xMin = -HouseManager.totemWidth;
		float xMax = HouseManager.totemWidth;
		if (houseManager != null)
			xMin = houseManager.getLastHousePosition().x - HouseManager.landWidth * 3f;
		if (zooManager != null)
		{
			Transform last = zooManager.warTower != null ? zooManager.warTower.transform : (zooManager.ArenaZoo != null ? zooManager.ArenaZoo.transform : null);
			xMax = (last != null ? last.position.x : ZooManager.getPositionX(zooManager.zoos.Count)) + ZooManager.landWidth;
		}
		tribalBoundary = Rect.MinMaxRect(xMin, ground - 5f, xMax, ground + 20f);
	}

	/// <summary>After a new zoo: the buildings past the zoos move one zoo plot right and the village grows.</summary>
	public void expandZoo()
	{
		Vector3 shift = Vector3.right * ZooManager.landWidth;
		if (zooManager.ArenaZoo != null)
			zooManager.ArenaZoo.transform.position += shift;
		if (zooManager.backdoor != null)
			zooManager.backdoor.transform.position += shift;
		if (zooManager.warTower != null)
			zooManager.warTower.transform.position += shift;
		if (zooManager.buildZooSign != null)
		{
			if (zooManager.isExpandable())
				zooManager.buildZooSign.transform.position = zooManager.getPosition(zooManager.zoos.Count + 1) + Vector3.left;
			else
			{
				Destroy(zooManager.buildZooSign.gameObject);
				zooManager.buildZooSign = null;
			}
		}
		updateBoundary();
	}

	/// <summary>Adds the experience the event gives and levels the tribe up when it reaches the limit.</summary>
	public void gainExp(DatabaseManager.EventType eventType)
	{
		int index = (int)eventType;
		if (dbManager.eventExp == null || index < 0 || index >= dbManager.eventExp.Length)
			return;
		tribe.tribalExp += dbManager.eventExp[index];
		StartCoroutine(levelUp());
	}

	IEnumerator levelUp()
	{
		if (dbManager.expLimit == null || tribe.tribalLevel + 1 >= dbManager.expLimit.Length)
			yield break;
		int limit = dbManager.expLimit[tribe.tribalLevel + 1];
		if (limit <= 0 || tribe.tribalExp < limit)
			yield break;
		yield return StartCoroutine(dbManager.upTribalLv());
		tribe.tribalExp -= limit;
		tribe.tribalLevel++;
		dbManager.missionCenter.updateMissionProgress();
		yield return StartCoroutine(SystemDialog.tribalLevelUpDialog());
	}

	/// <summary>The dino this villager fights with, or null.</summary>
	public DinoDynamicInfoObject getDinoByPeopleId(int peopleID)
	{
		foreach (DinoDynamicInfoObject dino in tribe.dinos)
		{
			if (dino.equipPeopleIds.Contains(peopleID))
				return dino;
		}
		return null;
	}
}
