/// <summary>
/// The steps of the opening tutorial as MissionCenter.getTutorialStage counts them; the village's
/// production houses and post office open at tabHouse, after the first stage battle.
/// </summary>
public enum TutorialMissionIDs
{
	naming = 1001,
	buildArrowTower = 1002,
	moveInFirstDefender = 1003,
	setTowerAbility = 1004,
	collectCoins = 1005,
	purchaseGacha = 1006,
	putFirstDinoIntoZoo = 1007,
	levelingDino = 1008,
	gotoPvE1_1 = 1009,
	tabHouse = 1010,
	ended = 1111
}
