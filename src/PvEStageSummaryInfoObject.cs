/*
 * Holds a stage name with two reward lists, firstTimeGiftList and giftList, read from JSON or
 * passed in as arrays.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 各關卡的獎勵資訊
/// </summary>
[Serializable]
public class PvEStageSummaryInfoObject {
	public string stage;
	/// <summary>
	/// The lists are created at declaration, so the parameterless constructor leaves them empty and
	/// init appends to them rather than replacing them.
	/// </summary>
	public List<ItemInfoObject> firstTimeGiftList = new List<ItemInfoObject>();
	public List<ItemInfoObject> giftList = new List<ItemInfoObject>();
	public PvEStageSummaryInfoObject() { }
	public PvEStageSummaryInfoObject(string stage, ItemInfoObject[] firstTimeGiftList, ItemInfoObject[] giftList) {
		init(stage, firstTimeGiftList, giftList);
	}
	public PvEStageSummaryInfoObject(JsonData json) {
		ItemInfoObject[] firstGifts;
		// Each entry of firstGiftList and passGiftList becomes an ItemInfoObject from its type and
		// amount, with 1 as the third argument; an absent key gives an empty array.
		if(((IDictionary)json).Contains("firstGiftList")) {
			firstGifts = new ItemInfoObject[json["firstGiftList"].Count];
			for(int i=0; i<json["firstGiftList"].Count; i++) {
				firstGifts[i] = new ItemInfoObject(JsonToValue.Int(json["firstGiftList"][i], "type", -1), JsonToValue.Int(json["firstGiftList"][i], "amount", -1), 1);
			}
		} else {
			firstGifts = new ItemInfoObject[0];
		}
		ItemInfoObject[] gifts;
		if(((IDictionary)json).Contains("passGiftList")) {
			gifts = new ItemInfoObject[json["passGiftList"].Count];
			for(int i=0; i<json["passGiftList"].Count; i++) {
				gifts[i] = new ItemInfoObject(JsonToValue.Int(json["passGiftList"][i], "type", -1), JsonToValue.Int(json["passGiftList"][i], "amount", -1), 1);
			}
		} else {
			gifts = new ItemInfoObject[0];
		}
		init(JsonToValue.String(json, "stage", string.Empty), firstGifts, gifts);
	}
	void init(string stage, ItemInfoObject[] firstTimeGiftList, ItemInfoObject[] giftList) {
		this.stage = stage;
		this.firstTimeGiftList.AddRange(firstTimeGiftList);
		this.giftList.AddRange(giftList);
	}
}
