/// <summary>
/// Item types of the things a dino carries: the attack and HP runes, and the first of the five
/// relics evolution asks for (Relic_1 + i is relic i).
/// </summary>
public enum EquipmentType
{
	DinoAtk = 100,
	DinoHp = 110,
	/// <summary>Relics are the backpack items 11 to 15, as the evolution spends them.</summary>
	Relic_1 = 11
}
