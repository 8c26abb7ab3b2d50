/// <summary>
/// The skill groups of the guild settings (a skill level's "groupId"). Each group is trained in its
/// own building of the guild scene, where the rally bubble shows the recommended one.
/// </summary>
public enum GuildBuildingClassify
{
	GuildSkill = 1,
	DinoCombatSkill = 2,
	TribalCombatSkill = 3,
	TribalSkill = 4
}
