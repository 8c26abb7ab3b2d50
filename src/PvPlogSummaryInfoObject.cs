/*
 * Holds the summary of one logged PvP battle, either from explicit values or from a LitJson
 * object. Both non-default constructors first chain to the parameterless one and then pass
 * everything to init, which copies each value into the public fields. The JSON path fills in
 * defaults for missing keys: mostly -1, 0 for element, empty strings, false and an empty float
 * array. isRaidMode and isRankMode sort the battle by its attackType enum value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


[System.Serializable]
public class PvPlogSummaryInfoObject
{

	public long pvpID;
	public int attackerID;
	public int defenderID;

	public MemberNameInfoObject nameInfo;
	public string opponentCountryName;
	public int opponentCountry;
	public int opponentLv;
	public string opponentImage;
	public int opponentTotemId;
	public string opponentGuildName;

	public attackTypeSet attackType;

	public int dinoSkinID;
	public int dinoLv;
	public int element;
	public int result;
	public long startTime;
	public int atkAddCoin;
	public int atkAddRank;
	public int defAddCoin;
	public int defAddRank;
	public int revengeCost;
	public bool canTryAgain;
	public bool haveReplay;
	/// <summary>
	/// Starts empty here because init appends to it with AddRange instead of replacing it.
	/// </summary>
	public List<float> ghostfires = new List<float> ();
	public bool isLoadReplayCorrect = true;

	#region collection list

	/// <summary>
	/// Creates a fresh nameInfo so opponentName has an object to read even before init runs; the
	/// other two constructors reach this body through this().
	/// </summary>
	public PvPlogSummaryInfoObject ()
	{
		nameInfo = new MemberNameInfoObject ();
		isLoadReplayCorrect = true;
	}

	public PvPlogSummaryInfoObject (
		long pvpID, 
		int attackerID, 
		int defenderID, 
		MemberNameInfoObject opponentNameInfo, 
		string opponentCountryName, 
		string opponentImage, 
		int opponentTotemId,
		int opponentCountry,
		int opponentLv,
		string opponentGuildName,
		int attackType, 
		int dinoSkinID, 
		int dinoLv, 
		int element, 
		int result, 
		long startTime, 
		int atkAddCoin, 
		int atkAddRank, 
		int defAddCoin, 
		int defAddRank, 
		int revengeCost, 
		bool canTryAgain, 
		float[] ghostfires, 
		bool haveReplay
        ) : this ()
	{

		init (
			pvpID, 
			attackerID, 
			defenderID, 
			opponentNameInfo, 
			opponentCountryName, 
			opponentImage, 
			opponentTotemId,
			opponentCountry,
			opponentLv,
			opponentGuildName,
			attackType, 
			dinoSkinID, 
			dinoLv, 
			element, 
			result, 
			startTime,	 
			atkAddCoin, 
			atkAddRank, 
			defAddCoin, 
			defAddRank, 
			revengeCost, 
			canTryAgain, 
			ghostfires, 
			haveReplay
		);
	}

	public PvPlogSummaryInfoObject (LitJson.JsonData json) : this ()
	{

		// When "opnMemberNameInfo" is absent, the default nameInfo made by this() is passed back
		// in unchanged.
		MemberNameInfoObject info = nameInfo;
		if (((IDictionary)json).Contains ("opnMemberNameInfo")) {
			info = new MemberNameInfoObject (json ["opnMemberNameInfo"]);
		}

		// Several JSON keys differ from the field names: "defendId" to defenderID, "opnTribalLv"
		// to opponentLv, "opnBandName" to opponentGuildName, "atkType" to attackType, and "replay"
		// to haveReplay.
		init (
			LitJson.JsonToValue.Long (json, "id", -1),
			LitJson.JsonToValue.Int (json, "attackerId", -1),
			LitJson.JsonToValue.Int (json, "defendId", -1),
			info,
			LitJson.JsonToValue.String (json, "opnCountryName", string.Empty),
			LitJson.JsonToValue.String (json, "opnImg", string.Empty),
			LitJson.JsonToValue.Int (json, "opnTotem", -1),
			LitJson.JsonToValue.Int (json, "opnCountry", -1),
			LitJson.JsonToValue.Int (json, "opnTribalLv", -1),
			LitJson.JsonToValue.String (json, "opnBandName", string.Empty),
			LitJson.JsonToValue.Int (json, "atkType", -1),
			LitJson.JsonToValue.Int (json, "skinId", -1),
			LitJson.JsonToValue.Int (json, "dinoLv", -1),
			LitJson.JsonToValue.Int (json, "element", 0),
			LitJson.JsonToValue.Int (json, "result", -1),
			LitJson.JsonToValue.Long (json, "startTime", -1),	 
			LitJson.JsonToValue.Int (json, "attAddCoin", -1),
			LitJson.JsonToValue.Int (json, "attAddRank", -1),
			LitJson.JsonToValue.Int (json, "defAddCoin", -1),
			LitJson.JsonToValue.Int (json, "defAddRank", -1),
			LitJson.JsonToValue.Int (json, "revengeCost", -1),
			LitJson.JsonToValue.Bool (json, "canTryAgain", false), 
			LitJson.JsonToValue.FloatArray (json, "ghostFires", new float[0]),
			LitJson.JsonToValue.Bool (json, "replay", false)
		);
	}
	#endregion

	/// <summary>
	/// Reads whatever object init stored in nameInfo, so the name comes from the caller's or the
	/// JSON's member info.
	/// </summary>
	public string opponentName {
		get {
			return nameInfo.name;
		}
	}

	void init (
		long pvpID, 
		int attackerID, 
		int defenderID, 
		MemberNameInfoObject opponentNameInfo, 
		string opponentCountryName, 
		string opponentImage, 
		int opponentTotemId,
		int opponentCountry,
		int opponentLv,
		string opponentGuildName,
		int attackType, 
		int dinoSkinID, 
		int dinoLv, 
		int element, 
		int result, 
		long startTime, 
		int atkAddCoin, 
		int atkAddRank, 
		int defAddCoin, 
		int defAddRank, 
		int revengeCost, 
		bool canTryAgain, 
		float[] ghostfires, 
		bool haveReplay
        )
	{

		this.pvpID = pvpID;
		this.attackerID = attackerID;
		this.defenderID = defenderID;

		this.nameInfo = opponentNameInfo;
		this.opponentCountryName = opponentCountryName;
		this.opponentImage = opponentImage;
		this.opponentTotemId = opponentTotemId;
		this.opponentCountry = opponentCountry;
		this.opponentLv = opponentLv;
		this.opponentGuildName = opponentGuildName;
		// The int is cast without a range check, so the JSON default -1 becomes an enum value that
		// matches no member; both isRaidMode and isRankMode then return false.
		this.attackType = (attackTypeSet)attackType;

		this.dinoSkinID = dinoSkinID;
		this.dinoLv = dinoLv;
		this.element = element;
		this.result = result;
		this.startTime = startTime;
		this.atkAddCoin = atkAddCoin;
		this.atkAddRank = atkAddRank;
		this.defAddCoin = defAddCoin;
		this.defAddRank = defAddRank;
		this.revengeCost = revengeCost;
		this.canTryAgain = canTryAgain;
		// ghostfires must be non-null, because List.AddRange throws ArgumentNullException on null.
		this.ghostfires.AddRange (ghostfires);
		this.haveReplay = haveReplay;
	}

	public bool isRaidMode ()
	{
		// Raid covers the values 1 to 3.
		return attackType == attackTypeSet.raidNormal || attackType == attackTypeSet.raidRevenge || attackType == attackTypeSet.raidTryAgain;
	}

	public bool isRankMode ()
	{
		// Rank covers the values 4 to 6, so Friendy (7) counts as neither mode.
		return attackType == attackTypeSet.rankNormal || attackType == attackTypeSet.rankRevenge || attackType == attackTypeSet.rankTryAgain;
	}

	/// <summary>
	/// Numbering starts at 1 and increases by one per member, so 0 also matches no member.
	/// </summary>
	public enum attackTypeSet
	{
		raidNormal = 1,
		raidRevenge,
		raidTryAgain,
		rankNormal,
		rankRevenge,
		rankTryAgain,
		Friendy
	}
}
