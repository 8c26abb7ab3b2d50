using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The battle part of the game's data: the PvP raid or rank match being prepared (pvp set,
/// opponent tribe and guild, with one backup per rank difficulty), the arena match, the replay
/// being watched, the battle logs, the last combat result, and the battle settings of the static
/// data (buff tables, element damage adjustments, raid and rank costs).
/// </summary>
public partial class DatabaseManager
{
	// ---- PvP match -----------------------------------------------------------
	public PvPSetInfoObject pvpSetInfoObject;
	public TribalInfoObject enemyTribeInfo;
	public GuildSummaryInfoObject enemyGuildSummary = new GuildSummaryInfoObject();
	/// <summary>Rank matches read earlier, by difficulty, so switching difficulty needs no new call.</summary>
	public Dictionary<int, PvPSetInfoObject> pvpSetInfoBackup = new Dictionary<int, PvPSetInfoObject>();
	public Dictionary<int, TribalInfoObject> enemyTribeBackup = new Dictionary<int, TribalInfoObject>();
	public Dictionary<int, GuildSummaryInfoObject> enemyGuildBackup = new Dictionary<int, GuildSummaryInfoObject>();

	/// <summary>The attacker's side while a replay or test battle stands in for the player.</summary>
	public TribalInfoObject tribeInfoBackup;
	public GuildSummaryInfoObject backupGuildSummary;
	/// <summary>Skins of the attacker's dinos in a replay.</summary>
	public List<int> backupDinoSkinsList = new List<int>();

	/// <summary>The replay being watched, or null.</summary>
	public ReplayInfoObject replayInfo;
	/// <summary>The arena match being prepared or fought, or null.</summary>
	public ArenaSetInfoObject arenaSetInfoObject;
	/// <summary>What the last battle gave, for the scene it returns to to apply on its start (handleCombatResult); null once applied.</summary>
	public CombatResultInfoObject combatResult;

	// ---- battle logs (the defender lists are in the village part) -------------
	public List<PvPlogSummaryInfoObject> pvpAttackerRaidLogs = new List<PvPlogSummaryInfoObject>();
	public List<PvPlogSummaryInfoObject> pvpAttackerRankLogs = new List<PvPlogSummaryInfoObject>();
	public List<DvDlogSummaryInfoObject> dvdAttackerRankLogs = new List<DvDlogSummaryInfoObject>();
	public List<DvDlogSummaryInfoObject> dvdDefenderRankLogs = new List<DvDlogSummaryInfoObject>();

	// ---- battle settings (static data) ---------------------------------------
	/// <summary>PvP buffs by serial.</summary>
	public Dictionary<string, BuffStaticInfoObject> buffDataTable = new Dictionary<string, BuffStaticInfoObject>();
	/// <summary>Arena buffs by serial.</summary>
	public Dictionary<string, DvdBuffSetting> dvdBuffSettings = new Dictionary<string, DvdBuffSetting>();
	/// <summary>Added to the damage rate of a strong element against a weak one.</summary>
	public float strongElementDamageAdjustment;
	/// <summary>Added to the damage rate of a weak element against a strong one (negative).</summary>
	public float weakElementDamageAdjustment;
	/// <summary>Added to the damage rate of an element against no element.</summary>
	public float attackNoneElementDamageAdjustment;
	/// <summary>Added to the damage rate of no element against an element.</summary>
	public float noneElementDamageAdjustment;
	/// <summary>How long a raided or ranked tribe is protected, in ms.</summary>
	public long pvpRaidProtectionDuration;
	public long pvpRankProtectionDuration;
	/// <summary>Soul gems to change the rank opponent.</summary>
	public int pvpRankChangeCost;
	/// <summary>Below this tribe level a raid search costs only pvpRaidNewbieCheapCost coins.</summary>
	public int pvpRaidNewbieCheapLVLimit;
	/// <summary>Below this tribe level the rank's newbie protection holds.</summary>
	public int pvpRankNewbieProtectionLVLimit;
	/// <summary>The rank difficulty whose opponent is being fought, an index of the backups.</summary>
	public int currentDifficulty;
	public int pvpRaidNewbieCheapCost;
	/// <summary>Coins for a raid search, indexed by tribe level.</summary>
	public int[] pvpRaidCosts = new int[0];
	/// <summary>What destroying a house gives, indexed by house type - 1.</summary>
	public List<PVPDestoryTowerReward> destoryTowerRewards = new List<PVPDestoryTowerReward>();

	/// <summary>Rank tiers, by the rank points that reach them, lowest first.</summary>
	public List<RankingTierData> rankingTierDatas = new List<RankingTierData>();

	/// <summary>
	/// The tier rank points reach: how many tiers' points they meet; 0 is unranked.
	/// </summary>
	public int getTier(int rank)
	{
		int tier = 0;
		for (int i = 0; i < rankingTierDatas.Count; i++) {
			if (rank >= rankingTierDatas[i].point) {
				tier = i + 1;
			}
		}
		return tier;
	}

	/// <summary>
	/// The raid search cost at the tribe's level; levels past the table use its last entry.
	/// </summary>
	public int getPvpRaidCostByTribalLv()
	{
		if (pvpRaidCosts.Length == 0) {
			return 0;
		}
		int level = Mathf.Clamp(tribeInfo.tribalLevel, 0, pvpRaidCosts.Length - 1);
		return pvpRaidCosts[level];
	}

	/// <summary>
	/// Applies the last battle's result as a scene starts (the village, the guild): its gifts and
	/// soul bones go into the tribe and, after a PvP battle, the fought dino rests and the missions
	/// count the battle. An arena result has no pvp set and gives its gifts alone.
	/// </summary>
	public void handleCombatResult()
	{
		if (combatResult != null) {
			for (int i = 0 ; i < combatResult.passGifts.Count ; i++) {
				//現在遭遇戰獎勵不需要在客戶端處理
				#region
				if(combatResult.passGifts[i].type != (int)RoundPassGift.Type.ENCOUNT 
					&& combatResult.passGifts[i].type != (int)RoundPassGift.Type.GACHA )
				{
					combatResult.passGifts[i].addToTribe(tribeInfo);
				}
				#endregion
			}
			tribeInfo.soulBoneBackPack.AddRange(combatResult.soulBoneGift);
		}

		// Outside practice the fought dino must exist in the tribe. Practice fights and the arena
		// (no pvp set) skip healing and mission progress.
		if (pvpSetInfoObject != null && pvpSetInfoObject.pvpMode != PvpModeSet.practice) {
			DinoDynamicInfoObject dino = tribeInfo.dinos.Find(x => {
				return x.id == combatResult.dinoID;
			});
			dino.startHealingTime = DatabaseManager.now;

			missionCenter.updateMissionProgress(MissionCenter.MissionGroup.useBattleItem,
				combatResult.useBattleItemTimes);
			missionCenter.updateMissionProgress(MissionCenter.MissionGroup.newbieUseBattleItem,
				combatResult.useBattleItemTimes);
			missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedUseBattleItem,
				combatResult.useBattleItemTimes);
			if (combatResult.result == (int)CombatControl.WinConditionWho.ENEMY) {
				//戰鬥失敗次數 +1
				missionCenter.updateMissionProgress(MissionCenter.MissionGroup.battleFailed, 1);
			}
		}

		if (pvpSetInfoObject != null && pvpSetInfoObject.pvpMode == PvpModeSet.rank) {
			//移除紀錄中剛打完不會再打的
			int difficulty = currentDifficulty;
			// Clears only the current difficulty's slot in each backup.
			pvpSetInfoBackup[difficulty] = null;
			enemyTribeBackup[difficulty] = null;
			enemyGuildBackup[difficulty] = null;
		}

		//需在這次要使用掉，不然會一直保留在記憶體
		pvpSetInfoObject = null;
		//--------------------------------

		combatResult = null;
	}

	/// <summary>
	/// Fills buffDataTable from the buff rows of the static data. A buff spans the rows from one
	/// with a "serial" to the row before the next different serial.
	/// </summary>
	public void parsePVPBuffData(JsonData rows)
	{
		buffDataTable.Clear();
		forEachSerialRange(rows, delegate (int start, int end) {
			BuffStaticInfoObject buff = new BuffStaticInfoObject(rows, start, end);
			buffDataTable[buff.key] = buff;
		});
	}

	/// <summary>
	/// Fills dvdBuffSettings from the arena buff rows, grouped like parsePVPBuffData.
	/// </summary>
	public void parseDVDBuffData(JsonData rows)
	{
		dvdBuffSettings.Clear();
		forEachSerialRange(rows, delegate (int start, int end) {
			DvdBuffSetting buff = new DvdBuffSetting(rows, start, end);
			dvdBuffSettings[buff.key] = buff;
		});
	}

	private static void forEachSerialRange(JsonData rows, Action<int, int> action)
	{
		if (rows == null || !rows.IsArray) {
			return;
		}
		int start = -1;
		string currentSerial = null;
		for (int i = 0; i < rows.Count; i++) {
			string serial = JsonToValue.String(rows[i], "serial", string.Empty);
			// A row with an empty serial, or the same serial again, continues the current buff.
			if (!string.IsNullOrEmpty(serial) && serial != currentSerial) {
				if (start >= 0) {
					action(start, i - 1);
				}
				start = i;
				currentSerial = serial;
			}
		}
		if (start >= 0) {
			action(start, rows.Count - 1);
		}
	}

	/// <summary>
	/// Reads the battle settings of the static data; missing keys keep their values.
	/// </summary>
	public void loadBattleSettings(JsonData json)
	{
		strongElementDamageAdjustment = JsonToValue.Float(json, "strongElementDamageAdjustment", strongElementDamageAdjustment);
		weakElementDamageAdjustment = JsonToValue.Float(json, "weakElementDamageAdjustment", weakElementDamageAdjustment);
		attackNoneElementDamageAdjustment = JsonToValue.Float(json, "attackNoneElementDamageAdjustment", attackNoneElementDamageAdjustment);
		noneElementDamageAdjustment = JsonToValue.Float(json, "noneElementDamageAdjustment", noneElementDamageAdjustment);
		pvpRaidProtectionDuration = JsonToValue.Long(json, "pvpRaidProtectionDuration", pvpRaidProtectionDuration);
		pvpRankProtectionDuration = JsonToValue.Long(json, "pvpRankProtectionDuration", pvpRankProtectionDuration);
		pvpRankChangeCost = JsonToValue.Int(json, "pvpRankChangeCost", pvpRankChangeCost);
		pvpRaidNewbieCheapLVLimit = JsonToValue.Int(json, "pvpRaidNewbieCheapLVLimit", pvpRaidNewbieCheapLVLimit);
		pvpRankNewbieProtectionLVLimit = JsonToValue.Int(json, "pvpRankNewbieProtectionLVLimit", pvpRankNewbieProtectionLVLimit);
		pvpRaidNewbieCheapCost = JsonToValue.Int(json, "pvpRaidNewbieCheapCost", pvpRaidNewbieCheapCost);
		pvpRaidCosts = JsonToValue.IntArray(json, "pvpRaidCosts", pvpRaidCosts);
		if (json.Contains("rankTiers") && json["rankTiers"].IsArray) {
			rankingTierDatas.Clear();
			for (int i = 0; i < json["rankTiers"].Count; i++) {
				rankingTierDatas.Add(new RankingTierData(json["rankTiers"][i]));
			}
			rankingTierDatas.Sort((a, b) => a.point.CompareTo(b.point));
		}
		if (json.Contains("destoryTowerRewards") && json["destoryTowerRewards"].IsArray) {
			destoryTowerRewards.Clear();
			for (int i = 0; i < json["destoryTowerRewards"].Count; i++) {
				destoryTowerRewards.Add(new PVPDestoryTowerReward(json["destoryTowerRewards"][i]));
			}
		}
	}
}
