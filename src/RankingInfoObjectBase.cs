/*
 * Base ranking entry: standing points plus a FriendInfoObject, with properties that forward to
 * that member info. fillinData is virtual so subclasses can read extra JSON after calling the base
 * version.
 */
using UnityEngine;

[System.Serializable]
public class RankingInfoObjectBase : IConvertFromJson
{
	public int standingsPoint;
	public FriendInfoObject memberInfo;

	/// <summary>
	/// Leaves memberInfo null, so every forwarding property below throws until fillinData or the
	/// two-argument constructor sets it.
	/// </summary>
	public RankingInfoObjectBase()
	{

	}

	public RankingInfoObjectBase(int standingsPoint, FriendInfoObject memberInfo)
	{
		init(standingsPoint, memberInfo);
	}

	/// <summary>
	/// fillinData is virtual, so if a subclass used this constructor, its override would run before
	/// the subclass constructor body.
	/// </summary>
	public RankingInfoObjectBase(LitJson.JsonData json)
	{
		fillinData(json);
	}

	public int memeberID {
		get { return memberInfo.memberId; }
	}

	public string name {
		get { return memberInfo.name; }
	}

	public string countryName {
		get { return memberInfo.countryName; }
	}

	public string guildFullName {
		get { return memberInfo.guildName; }
	}

	public string guildShortName {
		get { return memberInfo.guildShortName; }
	}

	public int tribalLevel {
		get { return memberInfo.tribalLevel; }
	}

	public int country {
		get { return memberInfo.country; }
	}

	public int totem {
		get { return memberInfo.totemId; }
	}

	public bool fbFriend {
		get { return memberInfo.isFbFriend; }
	}

	public string imgURL {
		get { return memberInfo.fbImageURL; }
	}

	public string fbId {
		get { return memberInfo.fbId; }
	}

	public string fbName {
		get { return memberInfo.fbName; }
	}

	public virtual void fillinData(LitJson.JsonData json)
	{
		// Requires a "memberInfo" object in the JSON, which is wrapped in a new FriendInfoObject;
		// standingsPoint defaults to -1.
		init(
			LitJson.JsonToValue.Int(json, "standingsPoint", -1), 
			new FriendInfoObject(json["memberInfo"])
		);
	}

	private void init(int standingsPoint, FriendInfoObject memberInfo)
	{
		this.standingsPoint = standingsPoint;
		this.memberInfo = memberInfo;
	}

	/// <summary>
	/// Both scores are empty by default; subclasses override this to show their own values.
	/// </summary>
	public virtual Pair<string, string> scores()
	{
		return new Pair<string, string>(string.Empty, string.Empty);
	}
}
