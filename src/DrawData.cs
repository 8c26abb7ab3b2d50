using System;
using LitJson;

/// <summary>
/// One summon offer of the static data: its texts, the icon, the resource paid, the single and
/// batch costs and the time it runs (ms since 1970). A batchCost below 0 means no batch option.
/// </summary>
[Serializable]
public class DrawData
{
	public int id;
	public string title;
	public string subtitle;
	public string desc;
	public int iconID;
	public int resourceType;
	public int cost;
	public int batchAmount;
	public int batchCost;
	public long startTime;
	public long endTime;

	public DrawData()
	{
	}

	public DrawData(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		title = JsonToValue.String(json, "title", string.Empty);
		subtitle = JsonToValue.String(json, "subtitle", string.Empty);
		desc = JsonToValue.String(json, "desc", string.Empty);
		iconID = JsonToValue.Int(json, "iconId", 0);
		resourceType = JsonToValue.Int(json, "resourceType", -1);
		cost = JsonToValue.Int(json, "cost", 0);
		batchAmount = JsonToValue.Int(json, "batchAmount", 10);
		batchCost = JsonToValue.Int(json, "batchCost", -1);
		startTime = JsonToValue.Long(json, "startTime", 0L);
		endTime = JsonToValue.Long(json, "endTime", 0L);
	}
}
