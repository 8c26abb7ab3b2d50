/*
 * Turns one arena log entry from JSON into fields for display. The JSON constructor first runs the
 * parameterless one, so nameInfo holds an object even when opnMemberNameInfo is absent. Every
 * other key is read through JsonToValue, with a fallback value when the key is missing.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One entry in the arena battle log ("arenaLogViewList"): who fought whom with which dinos, the
/// result and the rank points won or lost, and whether revenge or a retry is offered.
/// </summary>
public class DvDlogSummaryInfoObject
{
	public long dvdID;
	public int attackerID;
	public int defenderID;

	public MemberNameInfoObject nameInfo;
	public string opponentCountryName;
	public int opponentCountry;
	public int opponentLv;
	public string opponentImage;
	public int opponentTotemId;
	public string opponentGuildName;

	public int attackerDinoSkinID;
	public int attackerDinoLv;
	public int defenderDinoSkinID;
	public int defenderDinoLv;
	public int result;
	public long startTime;
	public int atkAddRank;
	public int defAddRank;
	public int revengeCost;
	public bool canTryAgain;

	public DvDlogSummaryInfoObject()
	{
		nameInfo = new MemberNameInfoObject();
	}

	public DvDlogSummaryInfoObject(JsonData json) : this()
	{
		// The IDictionary check replaces the default name info only when the name block is
		// present.
		if (((IDictionary)json).Contains("opnMemberNameInfo")) {
			nameInfo = new MemberNameInfoObject(json["opnMemberNameInfo"]);
		}
		// Ids, levels, result and start time fall back to -1 when their key is absent.
		dvdID = JsonToValue.Long(json, "id", -1);
		attackerID = JsonToValue.Int(json, "attackerId", -1);
		defenderID = JsonToValue.Int(json, "defendId", -1);
		opponentCountryName = JsonToValue.String(json, "opnCountryName", string.Empty);
		opponentImage = JsonToValue.String(json, "opnImg", string.Empty);
		opponentTotemId = JsonToValue.Int(json, "opnTotem", -1);
		opponentCountry = JsonToValue.Int(json, "opnCountry", -1);
		opponentLv = JsonToValue.Int(json, "opnTribalLv", -1);
		opponentGuildName = JsonToValue.String(json, "opnBandName", string.Empty);
		attackerDinoSkinID = JsonToValue.Int(json, "atkSkinId", -1);
		attackerDinoLv = JsonToValue.Int(json, "atkDinoLv", -1);
		defenderDinoSkinID = JsonToValue.Int(json, "defSkinId", -1);
		defenderDinoLv = JsonToValue.Int(json, "defDinoLv", -1);
		result = JsonToValue.Int(json, "result", -1);
		startTime = JsonToValue.Long(json, "startTime", -1);
		// Rank changes and revenge cost fall back to 0, and canTryAgain to false; the attacker's
		// rank key is spelled attAddRank.
		atkAddRank = JsonToValue.Int(json, "attAddRank", 0);
		defAddRank = JsonToValue.Int(json, "defAddRank", 0);
		revengeCost = JsonToValue.Int(json, "revengeCost", 0);
		canTryAgain = JsonToValue.Bool(json, "canTryAgain", false);
	}

	/// <summary>
	/// Reads through nameInfo, which both constructors set, so it yields the default object's name
	/// when the JSON had no name block.
	/// </summary>
	public string opponentName {
		get { return nameInfo.name; }
	}
}
