/*
 * A ranking entry that adds a numeric ranking on top of the base class's standings and member
 * data, and shows that ranking as its first score.
 */
using UnityEngine;

[System.Serializable]
public class RankingInfoObject : RankingInfoObjectBase
{
	public int ranking;

	public RankingInfoObject()
	{

	}

	public RankingInfoObject(int standingsPoint, int ranking, FriendInfoObject memberInfo) : base(standingsPoint, memberInfo)
	{
		this.ranking = ranking;
	}

	/// <summary>
	/// The base parameterless constructor runs first; the override of fillinData then fills the
	/// base fields and reads "rank".
	/// </summary>
	public RankingInfoObject(LitJson.JsonData json)
	{
		fillinData(json);
	}

	public override void fillinData (LitJson.JsonData json)
	{
		base.fillinData (json);
		ranking = LitJson.JsonToValue.Int(json, "rank", -1);
	}

	/// <summary>
	/// The first score is the ranking as text and the second is empty.
	/// </summary>
	public override Pair<string, string> scores ()
	{
		return new Pair<string, string>(ranking.ToString(), string.Empty);
	}
}
