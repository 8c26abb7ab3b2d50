/*
 * Holds a blessing's id and end time, built directly, from JSON or by copying another instance.
 * ToObject writes the same two keys the JSON constructor reads, with id as an int, so a round trip
 * keeps both values. Missing keys give -1.
 */
using UnityEngine;
using LitJson;
using static DatabaseManager;

[System.Serializable]
public class BlessingDynamicInfoObject
{
    public BlessingDynamicInfoObject() {
	}
	
	public BlessingDynamicInfoObject(BlessingID id, long endTime) {
		init(id, endTime);
	}
	
	public BlessingDynamicInfoObject(JsonData json) {
		init(
			(BlessingID)JsonToValue.Int(json, "id", -1),
			JsonToValue.Long(json, "endTime", -1L)
		);
	}
	
	public BlessingDynamicInfoObject(BlessingDynamicInfoObject other) {
		init(other.id, other.endTime);
	}
	
	private void init(BlessingID id, long endTime) {
		this.id = id;
		this.endTime = endTime;
	}
	
	public JsonData ToObject() {
		JsonData json = new JsonData();
		json["id"] = (int)id;
		json["endTime"] = endTime;
		return json;
	}
	
	public BlessingID id;
	public long endTime;
}
