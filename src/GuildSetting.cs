using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The guild skills of the static data: skillInfo[skill id][level]. Level 0 is the untrained skill,
/// so skillInfo[id][0] is there for every skill.
/// </summary>
[System.Serializable]
public class GuildSetting
{
	public Dictionary<int, List<GuildStaticSkillInfoObject>> skillInfo = new Dictionary<int, List<GuildStaticSkillInfoObject>>();

	public GuildSetting()
	{
	}

	/// <summary>
	/// Takes an array of skill levels ({id, level, groupId, requireExp, effect}); each skill's list
	/// is sorted by level so that the index is the level.
	/// </summary>
	public GuildSetting(JsonData json)
	{
		if (json == null || !json.IsArray)
		{
			return;
		}
		for (int i = 0; i < json.Count; i++)
		{
			GuildStaticSkillInfoObject info = new GuildStaticSkillInfoObject(json[i]);
			List<GuildStaticSkillInfoObject> levels;
			if (!skillInfo.TryGetValue(info.id, out levels))
			{
				levels = new List<GuildStaticSkillInfoObject>();
				skillInfo[info.id] = levels;
			}
			levels.Add(info);
		}
		foreach (List<GuildStaticSkillInfoObject> levels in skillInfo.Values)
		{
			levels.Sort((x, y) => x.level.CompareTo(y.level));
		}
	}

	/// <summary>A skill's setting at a level, clamped to the levels the settings hold.</summary>
	public GuildStaticSkillInfoObject getSkill(int skillId, int level)
	{
		List<GuildStaticSkillInfoObject> levels;
		if (!skillInfo.TryGetValue(skillId, out levels) || levels.Count == 0)
		{
			return new GuildStaticSkillInfoObject(skillId, level, -1, -1, 0f);
		}
		if (level < 0)
		{
			level = 0;
		}
		return levels[level < levels.Count ? level : levels.Count - 1];
	}
}
