/// <summary>The slot a soul bone fits: 0 is random, 1 to 6 the six slots of a set, None unset.</summary>
public enum SoulBonePosition
{
	None = -1,
	random = 0,
	slot1 = 1,
	slot2 = 2,
	slot3 = 3,
	slot4 = 4,
	slot5 = 5,
	slot6 = 6
}
