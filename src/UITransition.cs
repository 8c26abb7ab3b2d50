/// <summary>What happens to a slot display that moves its state machine on (see UIDisplayState.addTransition).</summary>
public enum UITransition
{
	DragVillager,
	DropVillagerDone,
	DropVillagerFail,
	WorkDone,
	CollectingDone,
	ClearWorkArea,
	Unlock
}
