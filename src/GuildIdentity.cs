/// <summary>
/// A member's position in the guild, as the server's "type" value of a clansMan. The names are the
/// locale keys under dialogs/guildPosition. Lower values rank higher: 1 is the leader.
/// </summary>
public enum GuildIdentity
{
	Leader = 1,
	RightHand = 2,
	Elder = 3,
	Member = 4
}
