using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Progress data: cutscenes, mission settings and rows, time-limited tasks, rank rewards and the
/// leaderboards.
/// </summary>
public partial class DatabaseManager
{
	/// <summary>Cutscenes by id ("Tutorial1-b-1", "Cutscene1-1-1" ...), from the locale's Cutscenes text.</summary>
	public Dictionary<string, Cutscene> cutscenes = new Dictionary<string, Cutscene>();
	/// <summary>The time-limited task events; each lists the taskIDs of its missions.</summary>
	public List<LimitedTimeTaskSetting> limitedTimeTaskSettings = new List<LimitedTimeTaskSetting>();
	/// <summary>Rank reward tiers of the all-player ranking, by rank group.</summary>
	public Dictionary<int, List<RankRewardInfoObject>> allRankRewards = new Dictionary<int, List<RankRewardInfoObject>>();
	/// <summary>Rank reward tiers of the country ranking, by rank group.</summary>
	public Dictionary<int, List<RankRewardInfoObject>> countryRankRewards = new Dictionary<int, List<RankRewardInfoObject>>();
	/// <summary>Leaderboards as last read by getRankingList; entry 0 is the player's own row.</summary>
	public List<RankingInfoObjectBase> allPlayerRankingList = new List<RankingInfoObjectBase>();
	public List<RankingInfoObjectBase> countryRankingList = new List<RankingInfoObjectBase>();
	/// <summary>The ranked-battle chest table by count; an entry's id is its place in the list.</summary>
	public List<PvpChestCountInfo> pvpChestCountInfo = new List<PvpChestCountInfo>();
	/// <summary>The counts at which a big chest is given, ascending; the last is the end of the bar.</summary>
	public List<int> pvpChestNode = new List<int>();

	/// <summary>
	/// The rank tier last reported by the rank level dialog, -1 before any; kept on the device for
	/// each member.
	/// </summary>
	public int rankLevelLatestTier
	{
		get { return PlayerPrefs.GetInt("RankLevelLatestTier_" + id, -1); }
		set { PlayerPrefs.SetInt("RankLevelLatestTier_" + id, value); PlayerPrefs.Save(); }
	}

	/// <summary>When the rank level dialog reports again even without a change (server ms); 0 before any.</summary>
	public long rankLevelNextUpdateTime
	{
		get
		{
			long t;
			return long.TryParse(PlayerPrefs.GetString("RankLevelNextUpdateTime_" + id, "0"), out t) ? t : 0L;
		}
		set { PlayerPrefs.SetString("RankLevelNextUpdateTime_" + id, value.ToString()); PlayerPrefs.Save(); }
	}

	/// <summary>When the daily missions are reset next (server ms); 0 before the first look.</summary>
	public long missionResetTime;

	/// <summary>
	/// Resets the daily missions once the daily reset time has passed, and sets the next one. The
	/// first look only sets it: the rows read from the server count for today.
	/// </summary>
	public void inspectMissionResetTime()
	{
		if (missionCenter == null || now < missionResetTime)
			return;
		if (missionResetTime > 0)
		{
			missionCenter.resetDailyMission();
			missionCenter.updateMissionProgress();
		}
		missionResetTime = dailyResetTime;
	}

	/// <summary>
	/// Takes the locale's Cutscenes text: an array of cutscenes, or an object of them keyed by id.
	/// A later cutscene with the same id replaces the earlier one.
	/// </summary>
	public void setCutscenes(string cutscenesText)
	{
		cutscenes.Clear();
		if (string.IsNullOrEmpty(cutscenesText))
			return;
		JsonData data = JsonMapper.ToObject(cutscenesText);
		if (data.IsArray)
		{
			for (int i = 0; i < data.Count; i++)
			{
				Cutscene c = new Cutscene(data[i]);
				cutscenes[c.id] = c;
			}
		}
		else if (data.IsObject)
		{
			foreach (string key in ((IDictionary)data).Keys)
			{
				Cutscene c = new Cutscene(data[key]);
				cutscenes[string.IsNullOrEmpty(c.id) ? key : c.id] = c;
			}
		}
	}

	/// <summary>
	/// Takes the progress part of the static data: "tasks" (mission settings, then the guide order
	/// is rebuilt), "limitedTimeTasks", "rankRewards" and "countryRankRewards". Keys that are
	/// missing leave what is held.
	/// </summary>
	public void setProgressStaticData(JsonData data)
	{
		IDictionary d = data;
		MissionCenter mc = missionCenter;
		if (d.Contains("tasks") && mc != null)
		{
			mc.settings.Clear();
			for (int i = 0; i < data["tasks"].Count; i++)
			{
				MissionStaticInfoObject s = new MissionStaticInfoObject(data["tasks"][i]);
				mc.settings[s.taskID] = s;
			}
			mc.sortMissionGuide();
		}
		if (d.Contains("limitedTimeTasks"))
		{
			limitedTimeTaskSettings.Clear();
			for (int i = 0; i < data["limitedTimeTasks"].Count; i++)
				limitedTimeTaskSettings.Add(new LimitedTimeTaskSetting(data["limitedTimeTasks"][i]));
		}
		if (d.Contains("rankRewards"))
			setRankRewards(allRankRewards, data["rankRewards"]);
		if (d.Contains("countryRankRewards"))
			setRankRewards(countryRankRewards, data["countryRankRewards"]);
		if (d.Contains("pvpChestCount"))
			setPvpChestCountInfo(data["pvpChestCount"]);
	}

	/// <summary>
	/// Places each entry at its id (gaps filled with empty entries) and collects the node counts.
	/// </summary>
	public void setPvpChestCountInfo(JsonData list)
	{
		pvpChestCountInfo.Clear();
		pvpChestNode.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			PvpChestCountInfo info = new PvpChestCountInfo(list[i]);
			if (info.id < 0)
				continue;
			while (pvpChestCountInfo.Count <= info.id)
				pvpChestCountInfo.Add(new PvpChestCountInfo(pvpChestCountInfo.Count, false, 0, 0));
			pvpChestCountInfo[info.id] = info;
		}
		foreach (PvpChestCountInfo info in pvpChestCountInfo)
		{
			if (info.isNode)
				pvpChestNode.Add(info.id);
		}
	}

	/// <summary>Groups reward tiers by their rankGroup, keeping the order they came in.</summary>
	static void setRankRewards(Dictionary<int, List<RankRewardInfoObject>> target, JsonData list)
	{
		target.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			RankRewardInfoObject r = new RankRewardInfoObject(list[i]);
			if (!target.ContainsKey(r.rankGroup))
				target.Add(r.rankGroup, new List<RankRewardInfoObject>());
			target[r.rankGroup].Add(r);
		}
	}

	/// <summary>Replaces the leaderboard of a ranking type (1: all players, otherwise the country).</summary>
	public void setRankingList(int rankingType, JsonData rows)
	{
		List<RankingInfoObjectBase> list = rankingType == 1 ? allPlayerRankingList : countryRankingList;
		list.Clear();
		for (int i = 0; i < rows.Count; i++)
			list.Add(new RankingInfoObject(rows[i]));
	}

	/// <summary>
	/// Whether the tribe already holds as much of a reward's resource as its level allows, so a
	/// claim would waste some. Only the stored resources (meat to honey) have a limit.
	/// </summary>
	public bool isItemAmountReachMax(ItemInfoObject item)
	{
		int cap = resourceCap();
		if (cap <= 0)
			return false;
		int have;
		switch ((ItemType)item.type)
		{
			case ItemType.meat: have = tribeInfo.meat; break;
			case ItemType.grass: have = tribeInfo.grass; break;
			case ItemType.fish: have = tribeInfo.fish; break;
			case ItemType.shell: have = tribeInfo.shell; break;
			case ItemType.wood: have = tribeInfo.wood; break;
			case ItemType.stone: have = tribeInfo.stone; break;
			case ItemType.honey: have = tribeInfo.honey; break;
			default: return false;
		}
		return have >= cap;
	}

	/// <summary>
	/// Replaces the mission rows with the reply's "tasks". With newbieOnly, only the newbie rows
	/// are replaced and the others kept. Rows whose taskID has no setting are dropped, since every
	/// row needs one. The rows are then evaluated against the tribe.
	/// </summary>
	public void setMissions(MissionCenter mc, JsonData rows, bool newbieOnly)
	{
		if (newbieOnly)
			mc.missions.RemoveAll(x => mc.isNewbieMission(x));
		else
			mc.missions.Clear();
		for (int i = 0; i < rows.Count; i++)
		{
			MissionDynamicInfoObject m = new MissionDynamicInfoObject(rows[i]);
			if (!mc.settings.ContainsKey(m.taskID))
			{
				Debug.LogWarning("DatabaseManager: task " + m.taskID + " has no setting");
				continue;
			}
			if (newbieOnly && mc.missions.Exists(x => x.taskID == m.taskID))
				continue;
			mc.missions.Add(m);
		}
		mc.updateMissionProgress();
	}
}
