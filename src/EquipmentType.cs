/// <summary>
/// Item types of the things a dino carries: the attack and HP runes, and the first of the five
/// relics evolution asks for (Relic_1 + i is relic i).
/// </summary>
public enum EquipmentType
{
	DinoAtk = 100,
	DinoHp = 110,
	Relic_1 = 301
}
