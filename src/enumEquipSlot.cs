/// <summary>
/// An equipment slot of a villager by its number: 0 head, 1 body, 2 feet. It compares equal to
/// the equipment part of the same number.
/// </summary>
public struct enumEquipSlot
{
	public static readonly enumEquipSlot head = new enumEquipSlot(0);
	public static readonly enumEquipSlot body = new enumEquipSlot(1);
	public static readonly enumEquipSlot foot = new enumEquipSlot(2);

	private readonly int value;

	private enumEquipSlot(int value)
	{
		this.value = value;
	}

	public static explicit operator enumEquipSlot(int value)
	{
		return new enumEquipSlot(value);
	}

	public static explicit operator int(enumEquipSlot slot)
	{
		return slot.value;
	}

	public static bool operator ==(PeopleEquipmentSetting.Parts part, enumEquipSlot slot)
	{
		return (int)part == slot.value;
	}

	public static bool operator !=(PeopleEquipmentSetting.Parts part, enumEquipSlot slot)
	{
		return (int)part != slot.value;
	}

	public override bool Equals(object obj)
	{
		return obj is enumEquipSlot && ((enumEquipSlot)obj).value == value;
	}

	public override int GetHashCode()
	{
		return value;
	}

	public override string ToString()
	{
		return value == 0 ? "head" : value == 1 ? "body" : value == 2 ? "foot" : value.ToString();
	}
}
