using System;
using LitJson;

/// <summary>
/// The player's state of one store event (a "deposit" entry): when it was activated for the
/// player, the amount deposited toward it and how often it was bought, by the player and by
/// everyone. Missing keys give -1 for the id and 0 for the rest.
/// </summary>
[Serializable]
public class StoreEventDynamicInfoObejct
{
	public int id;
	/// <summary>When the event started for this player, in ms since 1970; 0 when it has no own start.</summary>
	public long activeTime;
	public int amount;
	public int personalFinishCount;
	public int serverFinishCount;

	public StoreEventDynamicInfoObejct()
	{
	}

	public StoreEventDynamicInfoObejct(int id, long activeTime, int amount, int personalFinishCount, int serverFinishCount)
	{
		init(id, activeTime, amount, personalFinishCount, serverFinishCount);
	}

	public StoreEventDynamicInfoObejct(JsonData json)
	{
		init(
			JsonToValue.Int(json, "id", -1),
			JsonToValue.Long(json, "activeTime", 0L),
			JsonToValue.Int(json, "amount", 0),
			JsonToValue.Int(json, "personalFinishCount", 0),
			JsonToValue.Int(json, "serverFinishCount", 0)
		);
	}

	private void init(int id, long activeTime, int amount, int personalFinishCount, int serverFinishCount)
	{
		this.id = id;
		this.activeTime = activeTime;
		this.amount = amount;
		this.personalFinishCount = personalFinishCount;
		this.serverFinishCount = serverFinishCount;
	}
}
