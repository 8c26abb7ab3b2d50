using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building villagers live in: the four production buildings and, through Tower, the houses of
/// the slots. It holds the house's server data, who lives in it, and a glow highlight that is
/// shown while a villager is dragged over it. Tapping its avatar opens the house dialogs.
/// </summary>
public class House : MonoBehaviour
{
	public TribalManager tribalManager;
	public HouseDynamicInfoObject dynamicData;
	/// <summary>The highlight child ("Glow"); hidden until a drag passes over the house.</summary>
	public Transform glow;
	protected UIGeneralHouse generalHouse;
	List<int> ownPeople = new List<int>();

	public virtual void initialize(TribalManager tribalManager, HouseDynamicInfoObject dynamicData)
	{
		this.tribalManager = tribalManager;
		this.dynamicData = dynamicData;
		if (glow == null)
			glow = transform.Find("Glow");
		if (glow != null && glow.GetComponent<Renderer>() != null)
			glow.GetComponent<Renderer>().enabled = false;
		generalHouse = GetComponentInChildren<UIGeneralHouse>();
		if (generalHouse != null)
			generalHouse.initialize(onTap);
	}

	protected virtual void onTap()
	{
		WindowManager.getRuntime().open("houseDialogs", this);
	}

	public int id
	{
		get { return dynamicData != null ? dynamicData.id : -1; }
	}

	public int type
	{
		get { return dynamicData != null ? dynamicData.type : -1; }
	}

	/// <summary>The fixed buildings without server data sit on negative positions of their own.</summary>
	public int positionID
	{
		get { return dynamicData != null ? dynamicData.positionID : fixedPositionID; }
	}

	protected virtual int fixedPositionID
	{
		get { return -1; }
	}

	public int level
	{
		get { return dynamicData != null ? dynamicData.level : 0; }
		set { if (dynamicData != null) dynamicData.level = value; }
	}

	public int profitType
	{
		get { return dynamicData != null ? dynamicData.profitType : (int)HouseProfitType.NONE; }
		set { if (dynamicData != null) dynamicData.profitType = value; }
	}

	public List<int> peopleInHouse
	{
		get { return dynamicData != null ? dynamicData.peopleInHouse : ownPeople; }
	}

	/// <summary>How many villagers the unlocked living places hold.</summary>
	public int maxCapacity
	{
		get { return dynamicData != null ? dynamicData.livingAreaSize : 0; }
	}

	public bool isInConstruction
	{
		get { return profitType == (int)HouseProfitType.Upgrading; }
	}

	/// <summary>Where villagers enter: the house's foot, a little in front of it.</summary>
	public virtual Vector3 getDoorPosition()
	{
		return new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.5f);
	}

	/// <summary>True when a villager of this house has finished a production that waits to be harvested.</summary>
	public bool isAnythingDone
	{
		get
		{
			DatabaseManager dbm = DatabaseManager.getRuntime();
			if (dbm == null || dbm.tribeInfo == null)
				return false;
			foreach (ProduceData pd in dbm.tribeInfo.produceDataList.Values)
			{
				if (!peopleInHouse.Contains(pd.peopleID) || pd.startProduceTime <= 0)
					continue;
				ProduceSetting setting;
				if (dbm.produceSetting.TryGetValue(pd.produceID, out setting) && pd.startProduceTime + setting.produceTime < DatabaseManager.now)
					return true;
			}
			return false;
		}
	}
}
