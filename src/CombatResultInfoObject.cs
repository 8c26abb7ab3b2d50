/*
 * Holds the outcome of one combat: match id, result code, dino id, quick-rematch flag, star level,
 * pass gifts and battle item use count. It has no JSON constructor, so values come only from the
 * parameter list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class CombatResultInfoObject
{
    public CombatResultInfoObject() {
	}
	
	/// <summary>
	/// pveStarLevel defaults to -1 when it is omitted.
	/// </summary>
	public CombatResultInfoObject(long pvpID, int result, int dinoID, bool quickRematch, List<ItemInfoObject> passGifts, int useBattleItemTimes, int pveStarLevel = -1) {
		init(pvpID, result, dinoID, quickRematch, passGifts, useBattleItemTimes, pveStarLevel);
	}
	
	private void init(long pvpID, int result, int dinoID, bool quickRematch, List<ItemInfoObject> passGifts, int useBattleItemTimes, int pveStarLevel) {
		this.pvpID = pvpID;
		this.result = result;
		this.dinoID = dinoID;
		this.quickRematch =quickRematch;
		this.pveStarLevel = pveStarLevel;
		// The caller's list itself is stored, not a copy, so later changes to it show here.
		this.passGifts = passGifts;
		this.useBattleItemTimes = useBattleItemTimes;
	}
	
	public long pvpID;
	public int result;
	public int dinoID;
	public bool quickRematch = false;
	public int pveStarLevel;
	public List<ItemInfoObject> passGifts = new List<ItemInfoObject>();
	
	public int useBattleItemTimes;
	/// <summary>
	/// Not set by any constructor, so it starts empty.
	/// </summary>
	public List<SoulBoneInfoObject> soulBoneGift = new List<SoulBoneInfoObject>();
}
