/*
 * Holds the data for one PvP match setup: the opponent's identity, the mode, coin values per
 * house, four reward lists, and the experience, standings and chest values for a win and a loss.
 * PvPHouseCoinInfoObject round-trips through JSON with the same three keys, and
 * PvpCostWithDialogTag only pairs a cost with a tag. Every PvPSetInfoObject constructor except the
 * parameterless one ends in init, which casts the mode number to PvpModeSet and refills the reward
 * lists. fillinRewards then zeroes the values that do not apply in raid or rank modes; isRaidMode
 * and isRankMode each group three PvpModeSet values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PvPHouseCoinInfoObject {
	public int id, coin, profit;

	public PvPHouseCoinInfoObject() {
	}

	public PvPHouseCoinInfoObject(int id, int coin, int profit) {
		this.id = id;
		this.coin = coin;
		this.profit = profit;
	}

	public PvPHouseCoinInfoObject(JsonData json) {
		id = JsonToValue.Int(json, "id", -1);
		coin = JsonToValue.Int(json, "coin", -1);
		profit = JsonToValue.Int(json, "profit", -1);
	}

	/// <summary>
	/// Writes the same keys that the JSON constructor reads, so the result can be passed back into
	/// it.
	/// </summary>
	public JsonData ToObject() {
		JsonData json = new JsonData();
		json["id"] = id;
		json["coin"] = coin;
		json["profit"] = profit;
		return json;
	}
}

public class PvpCostWithDialogTag {
	public int cost;
	public string tag;

	public PvpCostWithDialogTag(int cost, string tag) {
		this.cost = cost;
		this.tag = tag;
	}
}

[Serializable]
public class PvPSetInfoObject {
	public long id;
	/// <summary>
	/// Stays true only with the parameterless constructor; every other path sets it through init,
	/// and the JSON path defaults it to false.
	/// </summary>
	public bool isPlus = true;
	public PvpModeSet pvpMode;
	public bool isFbFriend;
	public string fbId;
	public MemberNameInfoObject nameInfo;
	public string memberCountryName;
	public string img;
	public List<PvPHouseCoinInfoObject> houseCoin = new List<PvPHouseCoinInfoObject>();
	public List<ItemInfoObject> extraWinRewards = new List<ItemInfoObject>();
	public List<ItemInfoObject> winRewards = new List<ItemInfoObject>();
	public List<ItemInfoObject> extraLossRewards = new List<ItemInfoObject>();
	public List<ItemInfoObject> lossRewards = new List<ItemInfoObject>();
	public SoldierCombatDisplay.StaminaChoice soldier1StaminaChoice, soldier2StaminaChoice;
	public int maxCoin;
	public int totemCoin;
	public int winExp;
	public int loseExp;
	public int winStandingsPoint;
	public int loseStandingsPoint;
	public int rankWinChestType;
	public int rankLoseChestType;

	/// <summary>
	/// The other constructors chain here, so the JSON constructor has an existing nameInfo to fall
	/// back on.
	/// </summary>
	public PvPSetInfoObject() {
		nameInfo = new MemberNameInfoObject();
	}

	/// <summary>
	/// The atkWinRank and atkLoseRank arguments are stored as winStandingsPoint and
	/// loseStandingsPoint.
	/// </summary>
	public PvPSetInfoObject(int id, int pvpMode, MemberNameInfoObject nameInfo, string img, int atkWinRank, int atkLoseRank, int atkWinExp, int atkLoseExp, int maxCoin, int totemCoin, string memberCountryName, PvPHouseCoinInfoObject[] houseCoin, ItemInfoObject[] extraWinRewards, ItemInfoObject[] winRewards, ItemInfoObject[] extraLossRewards, ItemInfoObject[] lossRewards, bool isPlus = false, int rankWinChestType = 0, int rankLoseChestType = 0) : this() {
		init(id, pvpMode, nameInfo, img, atkWinRank, atkLoseRank, atkWinExp, atkLoseExp, maxCoin, totemCoin, memberCountryName, houseCoin, extraWinRewards, winRewards, extraLossRewards, lossRewards, isPlus, rankWinChestType, rankLoseChestType);
	}

	/// <summary>
	/// The copy gets its own lists, filled from other's lists in the same order.
	/// </summary>
	public PvPSetInfoObject(PvPSetInfoObject other) : this() {
		init(other.id, (int)other.pvpMode, other.nameInfo, other.img, other.winStandingsPoint, other.loseStandingsPoint, other.winExp, other.loseExp, other.maxCoin, other.totemCoin, other.memberCountryName, other.houseCoin.ToArray(), other.extraWinRewards.ToArray(), other.winRewards.ToArray(), other.extraLossRewards.ToArray(), other.lossRewards.ToArray(), other.isPlus, other.rankWinChestType, other.rankLoseChestType);
	}

	public PvPSetInfoObject(JsonData json) : this() {
		// Stays null when houseCoin is absent; init then leaves the house-coin list empty.
		PvPHouseCoinInfoObject[] pvpHouseCoin = null;
		if(((IDictionary)json).Contains("houseCoin")) {
			pvpHouseCoin = new PvPHouseCoinInfoObject[json["houseCoin"].Count];
			for(int i=0; i<json["houseCoin"].Count; i++) {
				pvpHouseCoin[i] = new PvPHouseCoinInfoObject(json["houseCoin"][i]);
			}
		} 

		List<ItemInfoObject> extraWin = new List<ItemInfoObject>();
		List<ItemInfoObject> win = new List<ItemInfoObject>();
		List<ItemInfoObject> extraLoss = new List<ItemInfoObject>();
		List<ItemInfoObject> loss = new List<ItemInfoObject>();
		// Starts as the object that the parameterless constructor created and is replaced only
		// when memberNameInfo is present.
		MemberNameInfoObject myNameInfo = nameInfo;
		if(((IDictionary)json).Contains("memberNameInfo")) {
			myNameInfo = new MemberNameInfoObject(json["memberNameInfo"]);
		}
		// Two JSON keys feed each list: firstGifts and plusWinReward go to extraWinRewards,
		// passGifts and normalWinReward to winRewards, plusLoseReward to extraLossRewards and
		// normalLoseReward to lossRewards. Each entry becomes an ItemInfoObject from its type and
		// amount, in key order.
		if(((IDictionary)json).Contains("firstGifts")) {
			for(int i=0; i<json["firstGifts"].Count; i++) {
				int type = JsonToValue.Int(json["firstGifts"][i], "type", -1);
				int amount = JsonToValue.Int(json["firstGifts"][i], "amount", -1);
				extraWin.Add(new ItemInfoObject(type, amount, 1));
			}
		}
		if(((IDictionary)json).Contains("passGifts")) {
			for(int i=0; i<json["passGifts"].Count; i++) {
				int type = JsonToValue.Int(json["passGifts"][i], "type", -1);
				int amount = JsonToValue.Int(json["passGifts"][i], "amount", -1);
				win.Add(new ItemInfoObject(type, amount, 1));
			}
		}
		if(((IDictionary)json).Contains("plusWinReward")) {
			for(int i=0; i<json["plusWinReward"].Count; i++) {
				int type = JsonToValue.Int(json["plusWinReward"][i], "type", -1);
				int amount = JsonToValue.Int(json["plusWinReward"][i], "amount", -1);
				extraWin.Add(new ItemInfoObject(type, amount, 1));
			}
		}
		if(((IDictionary)json).Contains("normalWinReward")) {
			for(int i=0; i<json["normalWinReward"].Count; i++) {
				int type = JsonToValue.Int(json["normalWinReward"][i], "type", -1);
				int amount = JsonToValue.Int(json["normalWinReward"][i], "amount", -1);
				win.Add(new ItemInfoObject(type, amount, 1));
			}
		}
		if(((IDictionary)json).Contains("plusLoseReward")) {
			for(int i=0; i<json["plusLoseReward"].Count; i++) {
				int type = JsonToValue.Int(json["plusLoseReward"][i], "type", -1);
				int amount = JsonToValue.Int(json["plusLoseReward"][i], "amount", -1);
				extraLoss.Add(new ItemInfoObject(type, amount, 1));
			}
		}
		if(((IDictionary)json).Contains("normalLoseReward")) {
			for(int i=0; i<json["normalLoseReward"].Count; i++) {
				int type = JsonToValue.Int(json["normalLoseReward"][i], "type", -1);
				int amount = JsonToValue.Int(json["normalLoseReward"][i], "amount", -1);
				loss.Add(new ItemInfoObject(type, amount, 1));
			}
		}
		string c;
		if(((IDictionary)json).Contains("memberCountryName")) {
			c = JsonToValue.String(json, "memberCountryName", string.Empty);
		} else {
			c = string.Empty;
		}
		// The mode comes from the isPvP key, so a missing key gives (PvpModeSet)-1; isPlus comes
		// from plus and defaults to false, id defaults to -1 and the other numbers default to 0.
		init(JsonToValue.Long(json, "id", -1), JsonToValue.Int(json, "isPvP", -1), myNameInfo, JsonToValue.String(json, "img", string.Empty), JsonToValue.Int(json, "atkWinRank", 0), JsonToValue.Int(json, "atkLoseRank", 0), JsonToValue.Int(json, "atkWinExp", 0), JsonToValue.Int(json, "atkLoseExp", 0), JsonToValue.Int(json, "maxCoin", 0), JsonToValue.Int(json, "totemCoin", 0), c, pvpHouseCoin, extraWin.ToArray(), win.ToArray(), extraLoss.ToArray(), loss.ToArray(), JsonToValue.Bool(json, "plus", false), JsonToValue.Int(json, "rankWinChestType", 0), JsonToValue.Int(json, "rankLoseChestType", 0));
	}

	public string memberName {
		get {
			return nameInfo.name;
		}
	}

	void init(long id, int pvpMode, MemberNameInfoObject nameInfo, string img, int atkWinRank, int atkLoseRank, int atkWinExp, int atkLoseExp, int maxCoin, int totemCoin, string memberCountryName, PvPHouseCoinInfoObject[] houseCoin, ItemInfoObject[] extraWinRewards, ItemInfoObject[] winRewards, ItemInfoObject[] extraLossRewards, ItemInfoObject[] lossRewards, bool isPlus, int rankWinChestType, int rankLoseChestType) {
		this.id = id;
		// The cast accepts any int, including values with no named PvpModeSet member; for those,
		// isRaidMode and isRankMode are both false.
		this.pvpMode = (PvpModeSet)pvpMode;
		this.nameInfo = nameInfo;
		this.memberCountryName = memberCountryName;
		this.img = img;
		this.winStandingsPoint = atkWinRank;
		this.loseStandingsPoint = atkLoseRank;
		this.winExp = atkWinExp;
		this.loseExp = atkLoseExp;
		this.maxCoin = maxCoin;
		this.totemCoin = totemCoin;
		// The house-coin list is appended to without being cleared; each constructor calls init
		// once on a new object, so the list starts empty.
		if(houseCoin != null) {
			this.houseCoin.AddRange(houseCoin);
		}
		// The reward lists are cleared before refilling, so they hold exactly the passed arrays; a
		// null array here would make AddRange throw.
		this.extraWinRewards.Clear();
		this.winRewards.Clear();
		this.extraLossRewards.Clear();
		this.lossRewards.Clear();
		this.extraWinRewards.AddRange(extraWinRewards);
		this.winRewards.AddRange(winRewards);
		this.extraLossRewards.AddRange(extraLossRewards);
		this.lossRewards.AddRange(lossRewards);
		this.isPlus = isPlus;
		this.rankWinChestType = rankWinChestType;
		this.rankLoseChestType = rankLoseChestType;
	}

	/// <summary>
	/// Changes target in place: raid modes lose their standings points, rank modes lose their totem
	/// coin and house coin, and any other mode is left unchanged.
	/// </summary>
	public static void fillinRewards(PvPSetInfoObject target) {
		if(target.isRaidMode()) {
			target.winStandingsPoint = 0;
			target.loseStandingsPoint = 0;
		} else if(target.isRankMode()) {
			target.totemCoin = 0;
			target.houseCoin.Clear();
		}
	}

	public bool isRaidMode() {
		return pvpMode == PvpModeSet.raid || pvpMode == PvpModeSet.raidRevenge || pvpMode == PvpModeSet.raidTryAgain;
	}

	public bool isRankMode() {
		return pvpMode == PvpModeSet.rank || pvpMode == PvpModeSet.rankRevenge || pvpMode == PvpModeSet.rankTryAgain;
	}

	public List<ItemInfoObject> getWinRewardsList() {
		return new List<ItemInfoObject>();
	}
}
