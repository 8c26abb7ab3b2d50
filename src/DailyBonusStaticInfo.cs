/*
 * Holds one daily bonus entry: month, number and an optional reward item built from the gift
 * object's type and amount, with 1 as the third argument.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class DailyBonusStaticInfo
{
    public DailyBonusStaticInfo() {
	}
	
	public DailyBonusStaticInfo(int month, int num, ItemInfoObject reward) {
		init(month, num, reward);
	}
	
	//{"month":1,"num":1,"gift":{"type":1020,"amount":10}}
	public DailyBonusStaticInfo(JsonData json) {
		//get reward object
		if (((IDictionary)json).Contains("gift")) {
			// Without a gift key, bonus stays null. It is assigned before init because init takes
			// bonus as its argument and writes it back.
			bonus = new ItemInfoObject(
				JsonToValue.Int(json["gift"], "type", -1),
				JsonToValue.Int(json["gift"], "amount", -1),
				1
			);
		}
		
		init(
			JsonToValue.Int(json, "month", -1),
			JsonToValue.Int(json, "num", -1),
			bonus
		);
	}
	
	private void init(int month, int num, ItemInfoObject reward) {
		this.month = month;
		this.num = num;
		bonus = reward;
	}
	
	public int month;
	public int num;
	public ItemInfoObject bonus;
}
