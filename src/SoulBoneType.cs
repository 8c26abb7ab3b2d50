/// <summary>The stat a soul-bone effect raises: flat or percent attack, HP and defence, critical rate and damage, and the two special effects.</summary>
public enum SoulBoneType
{
	none = 0,
	stableATk = 1,
	percentATK = 2,
	stableHP = 3,
	percentHP = 4,
	stableDefend = 5,
	percentDefend = 6,
	criticalHit = 7,
	critivalHitDamage = 8,
	cure = 9,
	focusEnergy = 10
}
