using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The store, market and summon part of the game's data: the shop (store events, cash items), the
/// pending store deposit, the monthly pass's daily soul gems, the market slots, the summon offers
/// and the pieces a dino takes.
/// </summary>
public partial class DatabaseManager
{
	public Shop shop = new Shop();
	/// <summary>The store event a purchase is pending for; -1 for none. Kept in the member data.</summary>
	public int currentDepositId = -1;
	/// <summary>Soul gems the monthly pass gives each day.</summary>
	public int dailyIncomeSoulgem;
	/// <summary>Pieces of a dino it takes to get the dino at the market.</summary>
	public int dinoPiecesToDinoRate = 20;
	/// <summary>The market's slots, by fieldID.</summary>
	public List<MarketItemInfoObject> marketItems = new List<MarketItemInfoObject>();
	/// <summary>The summon offers by id.</summary>
	public Dictionary<int, DrawData> drawSettings = new Dictionary<int, DrawData>();

	/// <summary>
	/// Takes the store parts of the static data, each only when its key is there: "storeEvents",
	/// "draws", "dailyIncomeSoulgem" and "dinoPiecesToDinoRate".
	/// </summary>
	public void setStoreStaticData(JsonData data)
	{
		if (data == null || !data.IsObject) {
			return;
		}
		IDictionary keys = (IDictionary)data;
		if (keys.Contains("storeEvents")) {
			shop.parseStoreEventData(data["storeEvents"]);
		}
		if (keys.Contains("draws") && data["draws"] != null && data["draws"].IsArray) {
			drawSettings.Clear();
			for (int i = 0; i < data["draws"].Count; i++) {
				DrawData d = new DrawData(data["draws"][i]);
				drawSettings[d.id] = d;
			}
		}
		dailyIncomeSoulgem = JsonToValue.Int(data, "dailyIncomeSoulgem", dailyIncomeSoulgem);
		dinoPiecesToDinoRate = JsonToValue.Int(data, "dinoPiecesToDinoRate", dinoPiecesToDinoRate);
	}

	/// <summary>An item's name in the locale texts: items.&lt;ItemType name, or the number where it has none&gt;.name.</summary>
	public string getItemName(int type)
	{
		return localeString("items", ((ItemType)type).ToString(), "name");
	}

	/// <summary>Replaces the market slots with a JSON array of slots.</summary>
	public void setMarketItems(JsonData items)
	{
		marketItems.Clear();
		if (items == null || !items.IsArray) {
			return;
		}
		for (int i = 0; i < items.Count; i++) {
			marketItems.Add(new MarketItemInfoObject(items[i]));
		}
	}
}
