using UnityEngine;
using System;
/// <summary>
/// 生產設置
/// </summary> 
[Serializable]
public class ProductionRateSetting {
	public int staminaCost; //體力消耗量
	public float rate; //Raw/sec 生產產出
	/// <summary>
	/// Filled by ProduceSetting from each products entry, with rate taken from the "resourceRate"
	/// key.
	/// </summary>
	public ProductionRateSetting(int staminaCost, float rate) {
		this.staminaCost = staminaCost;
		this.rate = rate;
	}
}
