using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The store's data, held by DatabaseManager.shop: the store events of the static data
/// (storeEventData, by id), the player's state of each (storeEvents, from readDeposits), the ones
/// that get a store tab now (validStoreEvents), the monthly pass tiers (dailyIncomeEvents), the
/// cash items of the platform's store (cashItemList by product id, cashToSoulGemItemList for the
/// soul gem page) and how often the player bought each cash item.
/// </summary>
public class Shop
{
	/// <summary>The store platform a cash item list is read for; sent as its number.</summary>
	public enum GroupId
	{
		google = 1,
		ios = 2
	}

	/// <summary>The store page kinds by StoreEventStaticInfoObject.groupId.</summary>
	public const int soulGemGroup = 1;
	public const int coinGroup = 2;
	public const int levelPackageGroup = 7;
	public const int monthlyGroup = 8;

	public Dictionary<int, StoreEventStaticInfoObject> storeEventData = new Dictionary<int, StoreEventStaticInfoObject>();
	public List<StoreEventDynamicInfoObejct> storeEvents = new List<StoreEventDynamicInfoObejct>();
	public List<StoreEventDynamicInfoObejct> validStoreEvents = new List<StoreEventDynamicInfoObejct>();
	public List<StoreEventDynamicInfoObejct> dailyIncomeEvents = new List<StoreEventDynamicInfoObejct>();

	public Dictionary<string, CashItemInfoObject> cashItemList = new Dictionary<string, CashItemInfoObject>();
	public List<CashItemInfoObject> cashToSoulGemItemList = new List<CashItemInfoObject>();
	/// <summary>The coin offers, bought with soul gems (the item's amount).</summary>
	public List<CashItemInfoObject> soulGemToCoinItemList = new List<CashItemInfoObject>();
	/// <summary>The platform the cash item list was last read for.</summary>
	public GroupId platform = GroupId.google;

	public List<MemberCashInfoObject> memberCashInfo = new List<MemberCashInfoObject>();

	/// <summary>Takes the store events of the static data: an array of events.</summary>
	public void parseStoreEventData(JsonData events)
	{
		storeEventData.Clear();
		if (events == null || !events.IsArray) {
			return;
		}
		for (int i = 0; i < events.Count; i++) {
			StoreEventStaticInfoObject e = new StoreEventStaticInfoObject(events[i]);
			storeEventData[e.id] = e;
		}
		refreshValidEventInfo();
	}

	/// <summary>
	/// Takes the cash items of a platform: data["items"] is an array of cash items. Every item is
	/// listed by its product id; those with a soul gem gift (type 2) are the soul gem page's, those with
	/// a coin gift (type 1) the coin page's.
	/// </summary>
	public void parseCashItemList(JsonData data, GroupId platform)
	{
		this.platform = platform;
		cashItemList.Clear();
		cashToSoulGemItemList.Clear();
		soulGemToCoinItemList.Clear();
		JsonData items = getArray(data, "items");
		if (items == null) {
			return;
		}
		for (int i = 0; i < items.Count; i++) {
			CashItemInfoObject item = new CashItemInfoObject(items[i]);
			if (string.IsNullOrEmpty(item.itemId)) {
				continue;
			}
			cashItemList[item.itemId] = item;
			if (item.gifts.Count > 0 && item.gifts[0].type == (int)DatabaseManager.ItemType.soulGem) {
				cashToSoulGemItemList.Add(item);
			} else if (item.gifts.Count > 0 && item.gifts[0].type == (int)DatabaseManager.ItemType.coin) {
				soulGemToCoinItemList.Add(item);
			}
		}
		cashToSoulGemItemList.Sort((x, y) => x.amount.CompareTo(y.amount));
		soulGemToCoinItemList.Sort((x, y) => x.amount.CompareTo(y.amount));
	}

	/// <summary>Takes how often each cash item was bought: data["memberCash"], an array of {itemId, num}.</summary>
	public void parseMemberCashInfo(JsonData data)
	{
		JsonData list = getArray(data, "memberCash");
		if (list == null) {
			return;
		}
		memberCashInfo.Clear();
		for (int i = 0; i < list.Count; i++) {
			memberCashInfo.Add(new MemberCashInfoObject(list[i]));
		}
	}

	static JsonData getArray(JsonData data, string key)
	{
		if (data == null || !data.IsObject || !((IDictionary)data).Contains(key)) {
			return null;
		}
		JsonData v = data[key];
		return (v != null && v.IsArray) ? v : null;
	}

	/// <summary>True when the player never bought this cash item, so its first-buy gift applies.</summary>
	public bool checkFirstBuy(CashItemInfoObject info)
	{
		MemberCashInfoObject record = memberCashInfo.Find(x => x.itemId == info.itemId);
		return record == null || record.num <= 0;
	}

	public void addMemberCashInfoCount(string itemId, int count)
	{
		MemberCashInfoObject record = memberCashInfo.Find(x => x.itemId == itemId);
		if (record == null) {
			memberCashInfo.Add(new MemberCashInfoObject(itemId, count));
		} else {
			record.num = Mathf.Max(record.num, 0) + count;
		}
	}

	/// <summary>
	/// The time until which an event is open for the player: a start of its own opens holdingTime
	/// minutes (no limit for -1), never past endTime; otherwise endTime.
	/// </summary>
	public static long getEventEndTime(StoreEventStaticInfoObject staticInfo, StoreEventDynamicInfoObejct dynamicInfo)
	{
		if (dynamicInfo != null && dynamicInfo.activeTime > 0 && staticInfo.holdingTime >= 0) {
			return Math.Min(staticInfo.endTime, dynamicInfo.activeTime + staticInfo.holdingTime * 60L * 1000L);
		}
		return staticInfo.endTime;
	}

	/// <summary>
	/// Rebuilds validStoreEvents: the events with a store page (groupId above 0) that are open now,
	/// in the order of storeEvents. The monthly pass tiers all go to dailyIncomeEvents (by id) and
	/// get one tab, the first one's.
	/// </summary>
	public void refreshValidEventInfo()
	{
		validStoreEvents.Clear();
		dailyIncomeEvents.Clear();
		long now = DatabaseManager.now;
		foreach (StoreEventDynamicInfoObejct e in storeEvents) {
			StoreEventStaticInfoObject s;
			if (!storeEventData.TryGetValue(e.id, out s) || s.groupId <= 0) {
				continue;
			}
			if (s.groupId == monthlyGroup) {
				dailyIncomeEvents.Add(e);
				continue;
			}
			long start = e.activeTime > 0 ? e.activeTime : s.startTime;
			if (start <= now && now < getEventEndTime(s, e)) {
				validStoreEvents.Add(e);
			}
		}
		dailyIncomeEvents.Sort((x, y) => x.id.CompareTo(y.id));
		if (dailyIncomeEvents.Count > 0) {
			validStoreEvents.Add(dailyIncomeEvents[0]);
		}
	}

	/// <summary>Lengthens the house of chiefs pass by days: from now when it has run out, else from its end.</summary>
	public void expandHOCpass(int days)
	{
		if (days <= 0) {
			return;
		}
		DatabaseManager dbm = DatabaseManager.getRuntime();
		HouseOfChiefsMemberInfoObject hoc = dbm.tribeInfo.hocMemberInfo;
		long from = Math.Max(hoc.endTime, DatabaseManager.now);
		hoc.endTime = from + days * DatabaseManager.millisecondsPerDay;
	}
}
