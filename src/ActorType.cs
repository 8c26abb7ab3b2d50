/// <summary>
/// What kind of unit a PVPActor is.
/// </summary>
public enum ActorType
{
	Soldier,
	Dino,
	House,
	Projectile,
	EnemyPeople
}
