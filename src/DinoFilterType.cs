/// <summary>The conditions a DinoFilter can ask of a dino.</summary>
public enum DinoFilterType
{
	inZoo,
	notInZoo,
	notLocked,
	notInHOC,
	notNomal,
	notExpAndSoulDino,
	undiscoverying,
	unequipped,
	notArena
}
