/*
 * Holds the fixed definition of a blessing read from JSON: id and effect type cast to their enums,
 * a float parameter array, a time value, a component string and a cost. The properties have
 * private setters, so outside code can only read them once init has run.
 */
using UnityEngine;
using LitJson;
using static DatabaseManager;

[System.Serializable]
public class BlessingStaticInfoObject
{
    public BlessingStaticInfoObject() {
	}
	
	public BlessingStaticInfoObject(int id, int type, float[] parameter, long time, string component, int cost) {
		init(id, type, parameter, time, component, cost);
	}
	
	/// <summary>
	/// The JSON key componentId fills component and soulGem fills cost. A missing parameter array
	/// becomes {-1, -1}.
	/// </summary>
	public BlessingStaticInfoObject(JsonData json) {
		init(
			JsonToValue.Int(json, "id", -1),
			JsonToValue.Int(json, "type", -1),
			JsonToValue.FloatArray(json, "parameter", new float[]{-1,-1}),
			JsonToValue.Long(json, "time", -1L),
			JsonToValue.String(json, "componentId", string.Empty),
			JsonToValue.Int(json, "soulGem", -1)
		);
	}
	
	private void init(int id, int type, float[] parameter, long time, string component, int cost) {
		this.id = (BlessingID)id;
		this.type = (BlessingEffect)type;
		this.parameter = parameter;
		this.time = time;
		this.component = component;
		this.cost = cost;
	}
	
	public BlessingID id {get; private set;}
	public BlessingEffect type {get; private set;}
	public float[] parameter {get; private set;}
	public long time {get; private set;}
	public string component {get; private set;}
	public int cost {get; private set;}
}
