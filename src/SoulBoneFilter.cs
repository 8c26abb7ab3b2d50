using System.Collections.Generic;

/*
 * Tests soul bones against the chosen kinds, the chosen slot and the equipped and locked states;
 * a bone passes when it meets all of them. No kinds (or the All kind) and slot 0 pass every bone.
 * The states take 0 for either, 1 for only equipped (locked) bones and 2 for only free ones.
 */
public class SoulBoneFilter
{
	private List<SoulBoneName> names = new List<SoulBoneName>();
	private int position;
	private int equipped;
	private int locked;

	public SoulBoneFilter()
	{
		resetFilter();
	}

	public void add(params SoulBoneName[] names)
	{
		this.names.AddRange(names);
	}

	/// <summary>Sets the slot the bones must fit; 0 lets every slot through.</summary>
	public void add(int position)
	{
		this.position = position;
	}

	public void addEquipped(int equipped)
	{
		this.equipped = equipped;
	}

	public void addLocked(int locked)
	{
		this.locked = locked;
	}

	public void resetNameFilter()
	{
		names.Clear();
	}

	public void resetFilter()
	{
		names.Clear();
		position = 0;
		equipped = 0;
		locked = 0;
	}

	public bool test(SoulBoneInfoObject bone)
	{
		if (bone == null || bone.soulBoneID < 0)
			return false;
		if (names.Count > 0 && !names.Contains(SoulBoneName.All) && !names.Contains(bone.name))
			return false;
		if (position > 0 && bone.slotID != position)
			return false;
		if (!testState(equipped, bone.isEquipped))
			return false;
		if (!testState(locked, bone.isLocked))
			return false;
		return true;
	}

	static bool testState(int wanted, bool state)
	{
		switch (wanted)
		{
		case 1:
			return state;
		case 2:
			return !state;
		default:
			return true;
		}
	}
}
