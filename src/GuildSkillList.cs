/// <summary>
/// The guild skills whose effect the game applies, by their id in the static data's guild skills
/// (guildSettings.skillInfo). Pop is the member cap (GuildSkillType.pop); the others are rates:
/// the bonus on dino attack and hp, and the discount on house upgrades.
/// </summary>
public enum GuildSkillList
{
	Pop = GuildSkillType.pop,
	DinoAtk = 2,
	DinoHp = 3,
	UpgradeHouseDiscount = 4
}
