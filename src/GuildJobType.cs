/// <summary>
/// The same positions as GuildIdentity, named by what each may do in the guild hall: the Master
/// (leader) may promote and kick, the Manager (right hand) too but only below himself, the
/// ViceManager (elder) may only kick below himself.
/// </summary>
public enum GuildJobType
{
	Master = GuildIdentity.Leader,
	Manager = GuildIdentity.RightHand,
	ViceManager = GuildIdentity.Elder,
	Member = GuildIdentity.Member
}
