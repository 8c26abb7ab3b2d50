/*
 * Records one production run, built from JSON, where missing keys become -1, or from explicit
 * values: its produce entry, its person and its start time.
 */
using UnityEngine;
using LitJson;

public class ProduceData {
	public int produceID;
	public int peopleID;
	public long startProduceTime;

	public ProduceData(JsonData json) {
		init(JsonToValue.Int(json, "produceId", -1), JsonToValue.Int(json, "peopleId", -1), JsonToValue.Long(json, "startProduceTime", -1));
	}
	
	public ProduceData(int produceID, int peopleID, long startProduceTime) {
		init(produceID, peopleID, startProduceTime);
	}
	
	void init(int produceID, int peopleID, long startProduceTime) {
		this.produceID = produceID;
		this.peopleID = peopleID;
		this.startProduceTime = startProduceTime;
	}
}
