/*
 * Describes one ranking reward tier: a group, a point value, a standings value and a list of gift
 * items. It is built either from arguments or from JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



[System.Serializable]
public class RankRewardInfoObject 
{
	public List<ItemInfoObject> gifts = new List<ItemInfoObject>();
	public RankRewardInfoObject(){

	}
	public RankRewardInfoObject(int rankGroup, int rankingPoint, int standings, ItemInfoObject[] gifts)
	{
		init(rankGroup, rankingPoint, standings, gifts);
	}	
	/// <summary>
	/// Each gift entry becomes an ItemInfoObject from "type" and "amount" with a fixed third
	/// argument of 1. With no "gifts" key, the list stays empty.
	/// </summary>
	public RankRewardInfoObject(LitJson.JsonData json)
	{
		ItemInfoObject[] giftArray;
		if (((IDictionary)json).Contains ("gifts")) {
			giftArray = new ItemInfoObject[json ["gifts"].Count];
			for (int i = 0; i < json ["gifts"].Count; i++) {
				giftArray [i] = new ItemInfoObject (
					LitJson.JsonToValue.Int (json ["gifts"] [i], "type", -1),
					LitJson.JsonToValue.Int (json ["gifts"] [i], "amount", -1), 1);
			}
		} else {			
			giftArray = new ItemInfoObject[0];
		}
		// JSON "rank" fills rankingPoint and "standingsPoint" fills standings; rankGroup defaults
		// to 0 rather than -1.
		init(
			LitJson.JsonToValue.Int(json, "rankGroup", 0), 
			LitJson.JsonToValue.Int(json, "rank", -1), 
			LitJson.JsonToValue.Int(json, "standingsPoint", -1), 
			giftArray);
	}

	public int rankGroup{
		get;
		private set;
	}
	public int rankingPoint{
		get;
		private set;
	}
	public int standings{
		get;
		private set;
	}
	private void init(int rankGroup, int rankingPoint, int standings, ItemInfoObject[] gifts)
	{
		this.rankGroup = rankGroup;
		this.rankingPoint = rankingPoint;
		this.standings = standings;
		this.gifts.AddRange(gifts);
	}
}
