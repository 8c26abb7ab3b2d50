/// <summary>
/// The kinds of building a tribe's slots hold, as the server numbers them. The names of the tower
/// kinds are also their avatar names ("arrowTower_003"). farmHouse, gatherCamp and zoo are other
/// names the code uses for farmhouse, gatheringCamp and dinoZoo.
/// </summary>
public enum HouseType
{
	empty = 0,
	voodooTower = 1,
	arrowTower = 2,
	eggTower = 3,
	wall = 4,
	space = 5,
	totem = 6,
	door = 7,
	dinoZoo = 8,
	dino = 9,
	barrack = 10,
	farmhouse = 11,
	gatheringCamp = 12,
	apiary = 13,
	HealingShrine = 14,

	zoo = dinoZoo,
	farmHouse = farmhouse,
	gatherCamp = gatheringCamp
}
