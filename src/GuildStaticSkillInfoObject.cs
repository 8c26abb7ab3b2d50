using System.Collections;
using LitJson;

/// <summary>
/// One level of one guild skill from the static data: its group (the building it is trained in),
/// the exp it needs and its effect (a member cap for the population skill, a rate for the others).
/// </summary>
[System.Serializable]
public class GuildStaticSkillInfoObject
{
	public int id;
	public int level;
	public int groupId;
	public int requireExp;
	public float effect;

	public GuildStaticSkillInfoObject(int id, int level, int groupId, int requireExp, float effect)
	{
		init(id, level, groupId, requireExp, effect);
	}

	/// <summary>Missing numbers become -1, a missing effect 0.</summary>
	public GuildStaticSkillInfoObject(JsonData json)
	{
		init(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "level", -1), JsonToValue.Int(json, "groupId", -1),
		     JsonToValue.Int(json, "requireExp", -1), JsonToValue.Float(json, "effect", 0f));
	}

	void init(int id, int level, int groupId, int requireExp, float effect)
	{
		this.id = id;
		this.level = level;
		this.groupId = groupId;
		this.requireExp = requireExp;
		this.effect = effect;
	}

	/// <summary>
	/// The setting of a skill at the level the given guild has in it. Levels past the last one in the
	/// settings read the last one; a skill without settings gives a zero effect.
	/// </summary>
	public static GuildStaticSkillInfoObject getGuildStaticSkillInfo(GuildSkillList skill, DatabaseManager dbm, GuildSummaryInfoObject guildSummary)
	{
		return dbm.guildSettings.getSkill((int)skill, guildSummary == null ? 0 : guildSummary.skillInfo[(int)skill]);
	}
}
