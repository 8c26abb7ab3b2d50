/*
 * Describes the reward for an arena placing: two scores and a list of item gifts. The JSON
 * constructor parses gifts into ItemInfoObjects, then init appends them to the list. The JSON key
 * arenaRank fills rankingPoint, and standingsPoint fills standings.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 競技場名次獎勵資訊物件
/// </summary>
[System.Serializable]
public class ArenaRankRewardInfoObject
{
    /// <summary>
    /// Created together with the object, so init can append with AddRange and the list is never
    /// null, even after the parameterless constructor.
    /// </summary>
    public List<ItemInfoObject> gifts = new List<ItemInfoObject>();

    public ArenaRankRewardInfoObject()
    {
    }

    public ArenaRankRewardInfoObject(int rankingPoint, int standings, ItemInfoObject[] gifts)
    {
        init(rankingPoint, standings, gifts);
    }

    public ArenaRankRewardInfoObject(JsonData json)
	{
        ItemInfoObject[] gifts;

        if (json.Contains("gifts"))
        {
            gifts = new ItemInfoObject[json["gifts"].Count];
            
            for (int i = 0; i < json["gifts"].Count; i++)
            {
                gifts[i] = new ItemInfoObject(
                    LitJson.JsonToValue.Int(json["gifts"][i], "type", -1),
                    LitJson.JsonToValue.Int(json["gifts"][i], "amount", -1),
                    1f);
            }
        }
        else
        {
            // A missing gifts key gives an empty array, so init still has something to append.
            gifts = new ItemInfoObject[0];
        }

        init(LitJson.JsonToValue.Int(json, "arenaRank", -1),
            LitJson.JsonToValue.Int(json, "standingsPoint", -1),
            gifts);
	}

    public int rankingPoint
    {
        get;
        private set;
    }

    public int standings
    {
        get;
        private set;
    }

    private void init(int rankingPoint, int standings, ItemInfoObject[] gifts)
    {
        this.rankingPoint = rankingPoint;
        this.standings = standings;
        this.gifts.AddRange(gifts);
    }

}
