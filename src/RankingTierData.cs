/*
 * Holds one ranking tier: its point value, profit and two bonus multipliers, set once from
 * arguments or from JSON.
 */
using UnityEngine;

[System.Serializable]
public class RankingTierData 
{
	public RankingTierData()
	{
	
	}
	public RankingTierData(int point, int profitSP, float defBonus, float atkBonus)
	{
		init(point, profitSP, defBonus, atkBonus);
	}
	public RankingTierData(LitJson.JsonData json)
	{
		// JSON "rank" fills point, "houseHp" fills defBonus and "houseDPS" fills atkBonus; each
		// missing key gives -1.
		init(	LitJson.JsonToValue.Int(json, "rank", -1), 
				LitJson.JsonToValue.Int(json, "profitSp", -1), 
				LitJson.JsonToValue.Float(json, "houseHp", -1), 
				LitJson.JsonToValue.Float(json, "houseDPS", -1)
			);
	}

	public int point{ 
		get;
		private set;
	}
	public int profitSP{
		get;
		private set;
	}
	public float defBonus{
		get;
		private set;
	}
	public float atkBonus{
		get;
		private set;
	}
	private void init(int point, int profitSP, float defBonus, float atkBonus)
	{
		this.point = point;
		this.profitSP = profitSP;
		this.defBonus = defBonus;
		this.atkBonus = atkBonus;
	}
}
