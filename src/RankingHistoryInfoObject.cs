/*
 * Holds a player's ranking history: season profit, attack and defence win counts, and a
 * time-ordered list of (time, point) samples. The JSON constructor adds the current rank at the
 * current time as the last sample.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RankingHistoryInfoObject
{
    [System.Serializable]
    public class HistoryData
    {
        public long time;
        public int point;

        public HistoryData(long time = 0, int point = 0)
        {
            this.time = time;
            this.point = point;
        }
    }

	public int profitSP = 0;
	public int atkWinCnt = 0;
	public int atkTotal = 0;
	public int defWinCnt = 0;
	public int defTotal = 0;
	/// <summary>
	/// Stays empty when the parameterless constructor is used, since only init fills it.
	/// </summary>
	public List<HistoryData> history = new List<HistoryData>();
	
	public RankingHistoryInfoObject()
	{
	
	}
	public RankingHistoryInfoObject(int profitSP, int atkWinCnt, int atkTotal, int defWinCnt, int defTotal, HistoryData[] history)
	{
		init(profitSP, atkWinCnt, atkTotal, defWinCnt, defTotal, history);
	}
	public RankingHistoryInfoObject(LitJson.JsonData json)
	{
		HistoryData[] hData;
		if(((IDictionary)json).Contains("rankInfoList"))
		{
			// One slot larger than the server list so the last slot can hold the current rank; for
			// example, 3 entries give length 4, with indices 0 to 2 from "rankInfoList" and index
			// 3 for now.
			hData = new HistoryData[json["rankInfoList"].Count + 1];
			for(int i = 0; i < hData.Length - 1; i++)
			{
				hData[i] = new HistoryData(
					LitJson.JsonToValue.Long(json["rankInfoList"][i], "logTime", -1),
					LitJson.JsonToValue.Int(json["rankInfoList"][i], "rank", -1));
			}
		}else
		{
			// With no list, the single slot is filled below with the current rank only.
			hData = new HistoryData[1];
		}

		hData[hData.Length - 1] = new HistoryData(
			DatabaseManager.now,
			LitJson.JsonToValue.Int(json, "rank", -1));
		
		
		// The four win and total counts come from the nested "winRate" object, while profitSp is
		// read at the top level.
		init(	LitJson.JsonToValue.Int(json, "profitSp", -1),
				LitJson.JsonToValue.Int(json["winRate"], "attackWinCount", -1), 
				LitJson.JsonToValue.Int(json["winRate"], "attackTotal", -1), 
				LitJson.JsonToValue.Int(json["winRate"], "defendWinCount", -1), 
				LitJson.JsonToValue.Int(json["winRate"], "defendTotal", -1), 
				hData
			);
	}
	
	private void init(int profitSP, int atkWinCnt, int atkTotal, int defWinCnt, int defTotal, HistoryData[] history)
	{
		this.profitSP = profitSP;
		this.atkWinCnt = atkWinCnt;
		this.atkTotal = atkTotal;
		this.defWinCnt = defWinCnt;
		this.defTotal = defTotal;
		// Clear before AddRange makes init replace the history rather than append to it.
		this.history.Clear();
		this.history.AddRange(history);
	}
}
