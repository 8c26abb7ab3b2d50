using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A guild as others see it: the server's "bandSummary" (also a row of the guild leaderboard, the
/// recommended and the searched guilds, and a side of a replay). id -1 means no guild; the
/// parameterless constructor gives that empty summary.
/// </summary>
[System.Serializable]
public class GuildSummaryInfoObject
{
	/// <summary>
	/// Level of each guild skill by skill id. A skill the guild has not trained reads level 0, so
	/// guildSettings.skillInfo[id][level] is valid for a guild without that skill or without a guild.
	/// </summary>
	[System.Serializable]
	public class SkillLevels : Dictionary<int, int>
	{
		public new int this[int skillId]
		{
			get
			{
				int level;
				return TryGetValue(skillId, out level) && level > 0 ? level : 0;
			}
			set { base[skillId] = value; }
		}
	}

	public int id = -1;
	public string name = string.Empty;
	/// <summary>The short name (tag) shown on the guild sign.</summary>
	public string initials = string.Empty;
	public int level;
	public int exp;
	public int population;
	public string outerBulletin = string.Empty;
	public SkillLevels skillInfo = new SkillLevels();

	public GuildSummaryInfoObject()
	{
	}

	/// <summary>
	/// Reads "id", "name", "shortName", "level", "exp", "population", "outerBulletin" and the skill
	/// levels from "bandSkillList" ([{id, level}]). A missing id gives -1.
	/// </summary>
	public GuildSummaryInfoObject(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		if (id < 0)
		{
			id = JsonToValue.Int(json, "bandId", -1);
		}
		name = JsonToValue.String(json, "name", string.Empty);
		initials = JsonToValue.String(json, "shortName", string.Empty);
		level = JsonToValue.Int(json, "level", 0);
		exp = JsonToValue.Int(json, "exp", 0);
		population = JsonToValue.Int(json, "population", 0);
		outerBulletin = JsonToValue.String(json, "outerBulletin", string.Empty);
		if (json != null && json.IsObject && ((IDictionary)json).Contains("bandSkillList"))
		{
			JsonData skills = json["bandSkillList"];
			for (int i = 0; i < skills.Count; i++)
			{
				int skillId = JsonToValue.Int(skills[i], "id", -1);
				if (skillId >= 0)
				{
					skillInfo[skillId] = JsonToValue.Int(skills[i], "level", 0);
				}
			}
		}
	}

	/// <summary>
	/// A copy that later changes to the source do not reach (a battle keeps the guilds as they were
	/// when it started). A null source gives the empty summary.
	/// </summary>
	public GuildSummaryInfoObject(GuildSummaryInfoObject source)
	{
		if (source == null)
		{
			return;
		}
		id = source.id;
		name = source.name;
		initials = source.initials;
		level = source.level;
		exp = source.exp;
		population = source.population;
		outerBulletin = source.outerBulletin;
		foreach (KeyValuePair<int, int> skill in source.skillInfo)
		{
			skillInfo[skill.Key] = skill.Value;
		}
	}

	/// <summary>The sum of the guild's skill levels, shown on the leaderboard.</summary>
	public int totalSkillLv
	{
		get
		{
			int total = 0;
			foreach (KeyValuePair<int, int> skill in skillInfo)
			{
				if (skill.Value > 0)
				{
					total += skill.Value;
				}
			}
			return total;
		}
	}
}
