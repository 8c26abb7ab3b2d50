using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The guild and nation war part of the game's data: the player's guild (summary, detail,
/// applicants, altar records and rewards), the guild lists (leaderboard, recommended, searched),
/// the guild and nation war settings of the static data and the nation war status and rankings.
/// </summary>
public partial class DatabaseManager
{
	// ---- the player's guild ----------------------------------------------
	/// <summary>The player's guild; id -1 while the player has none.</summary>
	public GuildSummaryInfoObject guildSummary = new GuildSummaryInfoObject();
	public GuildDetailInfoObject guildDetail = new GuildDetailInfoObject();
	/// <summary>Players asking to join the guild.</summary>
	public List<GuildMemberInfoObject> guildCandidates = new List<GuildMemberInfoObject>();
	/// <summary>Contribution rewards not yet received.</summary>
	public List<GuildReceiveRewardInfoObject> guildReceiveRewardList = new List<GuildReceiveRewardInfoObject>();
	/// <summary>Dinos waiting in the altar's reward box.</summary>
	public List<GuildCloseBoxItemInfoObjec> guildCloseBoxItemList = new List<GuildCloseBoxItemInfoObjec>();
	/// <summary>What the members and the guild have given to the altar this round.</summary>
	public GuildDynamicAltarDevoteRecordList guildAltarCurRecordList;
	/// <summary>The name of the guild the player was last in.</summary>
	public string prvGuildName = string.Empty;

	// ---- guild lists -------------------------------------------------------
	public List<GuildSummaryInfoObject> leaderBoardGuildList = new List<GuildSummaryInfoObject>();
	public List<GuildSummaryInfoObject> recommendGuildList = new List<GuildSummaryInfoObject>();
	public List<GuildSummaryInfoObject> searchGuildList = new List<GuildSummaryInfoObject>();

	// ---- guild settings (static data) ---------------------------------------
	public GuildSetting guildSettings = new GuildSetting();
	/// <summary>Exp a guild needs to leave each level, indexed by level; negative past the last level.</summary>
	public int[] guildExpLimit = new int[] { -1 };
	/// <summary>How many members of each position a guild of each level may have.</summary>
	public List<GuildStaticMemberTypeInfoObject> guildStaticMemberType = new List<GuildStaticMemberTypeInfoObject>();
	public GuildStaticAltarDevoteInfoObject guildStaticAltarDevoteInfo = new GuildStaticAltarDevoteInfoObject();
	/// <summary>The tribal level from which a player may join or create a guild.</summary>
	public int allowAddBandLevel;

	// ---- nation war ----------------------------------------------------------
	public NationWarStaticInfoObject nationWarSettings = new NationWarStaticInfoObject();
	/// <summary>The current scores; an empty status ranks no nation until the first read.</summary>
	public NationWarDymanicInfoObject nationWarStatus = new NationWarDymanicInfoObject(new int[][] { new int[0] }, 0, 0, 0, 0);
	/// <summary>The opponents last read for a battle point.</summary>
	public List<NationWarOpponentInfoObject> nationWarOpponents = new List<NationWarOpponentInfoObject>();
	/// <summary>The player ranking of each nation, by zero-based nation id.</summary>
	public List<RankingInfoObject>[] nationWarRankingList = new List<RankingInfoObject>[] {
		new List<RankingInfoObject>(), new List<RankingInfoObject>(), new List<RankingInfoObject>()
	};
	/// <summary>The production bonus of a nation by its standing (1 to 3); 0 means none.</summary>
	public float[] nationWarBuff = new float[4];

	/// <summary>Replaces a guild list with the summaries of a JSON array.</summary>
	static void fillGuildList(List<GuildSummaryInfoObject> list, JsonData bands)
	{
		list.Clear();
		if (bands == null || !bands.IsArray)
		{
			return;
		}
		for (int i = 0; i < bands.Count; i++)
		{
			list.Add(new GuildSummaryInfoObject(bands[i]));
		}
	}

	public void setLeaderBoardGuildList(JsonData bands)
	{
		fillGuildList(leaderBoardGuildList, bands);
	}

	public void setRecommendGuildList(JsonData bands)
	{
		fillGuildList(recommendGuildList, bands);
	}

	public void setSearchGuildList(JsonData bands)
	{
		fillGuildList(searchGuildList, bands);
	}

	/// <summary>
	/// Takes the guild and nation war parts of the static data, each only when its key is there:
	/// "bandSkills" (skill levels), "bandExpLimits" ([{lv, requireExp}]), "bandMemberTypes"
	/// ([{level, type, amount}]), "altarDevote", "allowAddBandLevel", "nationWar" and
	/// "nationWarBuff" (bonus by standing, first entry for the first place).
	/// </summary>
	public void setGuildStaticData(JsonData data)
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		IDictionary keys = (IDictionary)data;
		if (keys.Contains("bandSkills"))
		{
			guildSettings = new GuildSetting(data["bandSkills"]);
		}
		if (keys.Contains("bandExpLimits"))
		{
			JsonData limits = data["bandExpLimits"];
			List<GuildExpLimit> list = new List<GuildExpLimit>();
			int maxLv = 0;
			for (int i = 0; i < limits.Count; i++)
			{
				GuildExpLimit limit = new GuildExpLimit(limits[i]);
				list.Add(limit);
				maxLv = Mathf.Max(maxLv, limit.lv);
			}
			// One more than the last level, which reads -1: no next level.
			guildExpLimit = new int[maxLv + 2];
			for (int i = 0; i < guildExpLimit.Length; i++)
			{
				guildExpLimit[i] = -1;
			}
			foreach (GuildExpLimit limit in list)
			{
				if (limit.lv >= 0)
				{
					guildExpLimit[limit.lv] = limit.requireExp;
				}
			}
		}
		if (keys.Contains("bandMemberTypes"))
		{
			guildStaticMemberType.Clear();
			for (int i = 0; i < data["bandMemberTypes"].Count; i++)
			{
				guildStaticMemberType.Add(new GuildStaticMemberTypeInfoObject(data["bandMemberTypes"][i]));
			}
		}
		if (keys.Contains("altarDevote"))
		{
			guildStaticAltarDevoteInfo = new GuildStaticAltarDevoteInfoObject(data["altarDevote"]);
		}
		allowAddBandLevel = JsonToValue.Int(data, "allowAddBandLevel", allowAddBandLevel);
		if (keys.Contains("nationWar"))
		{
			nationWarSettings = new NationWarStaticInfoObject(data["nationWar"]);
		}
		if (keys.Contains("nationWarBuff"))
		{
			JsonData buff = data["nationWarBuff"];
			nationWarBuff = new float[Mathf.Max(4, buff.Count + 1)];
			for (int i = 0; i < buff.Count; i++)
			{
				nationWarBuff[i + 1] = buff[i].IsDouble ? (float)(double)buff[i] : buff[i].IsInt ? (int)buff[i] : 0f;
			}
		}
	}
}
