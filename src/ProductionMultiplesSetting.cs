/*
 * Holds a production rate multiplier for one produce id over a time window, built from JSON or as
 * a default window.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// 生產倍率道具
/// </summary>
[Serializable]
public class ProductionMultiplesSetting {
	public long startTime, endTime;
	public int produceId;
	public float rate;
	public ProductionMultiplesSetting(JsonData json) {
		// Missing keys fall back to working defaults rather than -1: both times to
		// DatabaseManager.now, produceId to 111 and rate to 1.5.
		init(JsonToValue.Long(json, "startTime", DatabaseManager.now), JsonToValue.Long(json, "endTime", DatabaseManager.now), 
		     JsonToValue.Int(json, "produceId", 111), JsonToValue.Float(json, "rate", 1.5f));
	}
	public ProductionMultiplesSetting(int produceId = 111) {
		// The window spans five hours, in milliseconds, on each side of DatabaseManager.now.
		long time = (long)TimeSpan.FromHours(5).TotalMilliseconds;
		init(DatabaseManager.now-time, DatabaseManager.now+time, produceId, 1.5f);
	}
	void init(long startTime, long endTime, int produceId, float rate) {
		this.startTime = startTime;
		this.endTime = endTime;
		this.produceId = produceId;
		this.rate = rate;
	}
}
