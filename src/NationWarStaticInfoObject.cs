/*
 * Holds one nation war's start and end times, map id and reward tables, built from explicit values
 * or from a JSON object; both paths end in init, which only assigns the fields.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// 每週都不會改變的訊息
/// </summary>
[System.Serializable]
public class NationWarStaticInfoObject {
	public const long resultingTime = 1800000L;
	public long startTime;
	public long endTime;
	public int mapID;
	public RankRewardInfoObject[] winRewards;
	public RankRewardInfoObject[][] rewards;
	public NationWarStaticInfoObject() { }
	public NationWarStaticInfoObject(long startTime, long endTime, int mapID, RankRewardInfoObject[] winRewards, RankRewardInfoObject[][] rewards) {
		init(startTime, endTime, mapID, winRewards, rewards);
	}
	public NationWarStaticInfoObject(JsonData json)	{
		RankRewardInfoObject[] winReward;
		// A missing winRewards key yields an empty array rather than null.
		if(((IDictionary)json).Contains("winRewards")) {
			winReward = new RankRewardInfoObject[json["winRewards"].Count];
			for(int i=0; i<json["winRewards"].Count; i++) {
				winReward[i] = new RankRewardInfoObject(json["winRewards"][i]);
			}
		} else {
			winReward = new RankRewardInfoObject[0];
		}
		// rewards always gets exactly four rows. When the key is present, the first four JSON
		// entries are read, so it must have at least four and any extra entries are ignored; when
		// it is absent, each row is empty.
		var reward = new RankRewardInfoObject[4][];
		if(((IDictionary)json).Contains("rewards")) {
			for(int i=0; i<4; i++) {
				reward[i] = new RankRewardInfoObject[json["rewards"][i].Count];
				for(int j=0; j<json["rewards"][i].Count; j++) {
					reward[i][j] = new RankRewardInfoObject(json["rewards"][i][j]);
				}
			}
		} else {
			for(int i=0; i<4; i++) {
				reward[i] = new RankRewardInfoObject[0];
			}
		}
		// Missing startTime, endTime or mapID become -1.
		init(JsonToValue.Long(json, "startTime", -1), JsonToValue.Long(json, "endTime", -1), JsonToValue.Int(json, "mapID", -1), winReward, reward);
	}
	private void init(long startTime, long endTime, int mapID, RankRewardInfoObject[] winRewards, RankRewardInfoObject[][] rewards) {
		this.startTime = startTime;
		this.endTime = endTime;
		this.mapID = mapID;
		this.winRewards = winRewards;
		this.rewards = rewards;
	}
}
