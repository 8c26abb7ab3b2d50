/// <summary>
/// Target selectors of the buff system; the soldier kinds double as soldier type ids.
/// </summary>
public enum enumTarget
{
	None,
	BuffMaster,
	BuffOrigin,
	EventSender,
	EventCurrent,
	Current,
	Dino,
	House,
	AllHouse,
	AllSoldier,
	Armor,
	Bomb,
	Shark
}
