/*
 * Holds the production settings for one element and tribal level: a coin cost, a produce time and
 * a list of production rate entries.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;

/// <summary>
/// 生產設置
/// </summary>
[System.Serializable]
public class ProduceSetting {
	public int element;
	public int tribalLv;
	public int coinCost;
	public long produceTime;
	public List<ProductionRateSetting> productRates;
	public ProduceSetting(JsonData json) {
		var pr = new List<ProductionRateSetting>();
		// Each products entry becomes one ProductionRateSetting from its staminaCost and
		// resourceRate, in JSON order; without the key the list is empty rather than null, and
		// missing scalar keys become -1.
		if(((IDictionary)json).Contains("products")) {
			for(int i=0; i<json["products"].Count; i++) {
				pr.Add(new ProductionRateSetting(JsonToValue.Int(json["products"][i], "staminaCost", -1), JsonToValue.Float(json["products"][i], "resourceRate", -1)));
			}	
		}
		init(JsonToValue.Int(json, "element", -1), JsonToValue.Int(json, "tribalLv", -1), 
		     JsonToValue.Int(json, "coinCost", -1), JsonToValue.Long(json, "produceTime", -1), pr);
	}
	void init(int element, int tribalLv, int coinCost, long produceTime, List<ProductionRateSetting> productRates) {
		this.element = element;
		this.tribalLv = tribalLv;
		this.coinCost = coinCost;
		this.produceTime = produceTime;
		this.productRates = productRates;
	}
}
