/*
 * Builds an arena set from a JSON object: a member-info object, eight rank and experience values
 * for attack and defence wins and losses, and four reward lists. The JSON constructor reads each
 * part and passes everything to init, which only assigns fields. The reward lists come from
 * createRewardsList. Missing keys fall back to a default member-info object, 0 for numbers and
 * empty lists, so a partial object still fills every field that init sets. arenaMode is not
 * assigned by either constructor.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class ArenaSetInfoObject
{
    public ArenaSetInfoObject() {
	}
	
	public ArenaSetInfoObject(JsonData data) {
		// memberInfo is optional. When it is absent, a default-constructed ArenaMemberInfoObject
		// is used, so the memberInfo field is not left null.
		var memberInfoData = data.Keys.Contains("memberInfo") ? data["memberInfo"] : null;
		var memberInfo = memberInfoData != null ? new ArenaMemberInfoObject(memberInfoData) : new ArenaMemberInfoObject();
		init(
			memberInfo,
			
			JsonToValue.Int(data, "atkWinRank", 0),
			JsonToValue.Int(data, "atkLoseRank", 0),
			JsonToValue.Int(data, "atkWinExp", 0),
			JsonToValue.Int(data, "atkLoseExp", 0),
			JsonToValue.Int(data, "defWinRank", 0),
			JsonToValue.Int(data, "defLoseRank", 0),
			JsonToValue.Int(data, "defWinExp", 0),
			JsonToValue.Int(data, "defLoseExp", 0),
			
			(data.Keys.Contains("normalWinReward") ? createRewardsList(data["normalWinReward"])	: new List<ItemInfoObject>()),
			(data.Keys.Contains("normalLoseReward") ? createRewardsList(data["normalLoseReward"])	: new List<ItemInfoObject>()),
			(data.Keys.Contains("plusWinReward") ? createRewardsList(data["plusWinReward"])		: new List<ItemInfoObject>()),
			(data.Keys.Contains("plusLoseReward") ? createRewardsList(data["plusLoseReward"])		: new List<ItemInfoObject>())
		);
	}
	
	private void init(ArenaMemberInfoObject memberInfo, int atkWinRank, int atkLoseRank, int atkWinExp, int atkLoseExp, int defWinRank, int defLoseRank, int defWinExp, int defLoseExp,
		List<ItemInfoObject> normalWinReward, List<ItemInfoObject> normalLoseReward, List<ItemInfoObject> plusWinReward, List<ItemInfoObject> plusLoseReward) {
		this.memberInfo = memberInfo;
		
		this.atkWinRank = atkWinRank;
		this.atkLoseRank = atkLoseRank;
		this.atkWinExp = atkWinExp;
		this.atkLoseExp = atkLoseExp;
		this.defWinRank = defWinRank;
		this.defLoseRank = defLoseRank;
		this.defWinExp = defWinExp;
		this.defLoseExp = defLoseExp;
		
		this.normalWinReward = normalWinReward;
		this.normalLoseReward = normalLoseReward;
		this.plusWinReward = plusWinReward;
		this.plusLoseReward = plusLoseReward;
	}
	
	/// <summary>
	/// Turns a JSON array into items in array order, reading type and amount from each element with
	/// 0 passed as the default. The third ItemInfoObject argument is always 1. An empty array gives
	/// an empty list. Example: [{"type":5,"amount":20}] gives one item built from 5, 20 and 1.
	/// </summary>
	private List<ItemInfoObject> createRewardsList(JsonData rewadsData) {
		var list = new List<ItemInfoObject>();
		for (int i = 0; i < rewadsData.Count; i++)
		{
			list.Add(new ItemInfoObject(JsonToValue.Int(rewadsData[i], "type", 0),JsonToValue.Int(rewadsData[i], "amount", 0),1));
		}
		return list;
	}

	    public ArenaMemberInfoObject memberInfo;


		public ArenaModeSet arenaMode;



		public int atkWinRank;
		public int atkLoseRank;
		public int atkWinExp;
		public int atkLoseExp;
		public int defWinRank;
		public int defLoseRank;
		public int defWinExp;
		public int defLoseExp;

		/// <summary>
		/// These initial empty lists are kept only by the parameterless constructor; the JSON
		/// constructor replaces them in init.
		/// </summary>
		public List<ItemInfoObject> normalWinReward = new List<ItemInfoObject> ();
		public List<ItemInfoObject> normalLoseReward = new List<ItemInfoObject> ();
		public List<ItemInfoObject> plusWinReward = new List<ItemInfoObject> ();
		public List<ItemInfoObject> plusLoseReward = new List<ItemInfoObject> ();
}
