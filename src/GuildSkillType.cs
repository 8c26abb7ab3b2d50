/// <summary>
/// Guild skill ids that the guild screens read by name. pop is the population skill: its effect
/// at the guild's level is the member cap.
/// </summary>
public enum GuildSkillType
{
	pop = 1
}
