using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using LitJson;

/// <summary>
/// One store event of the static data: a store page (groupId picks the page kind: 1 soul gems,
/// 2 coins, 7 level packages, 8 monthly pass, others packages) or a deposit promotion (type 1
/// accumulated refill, 2 and 3 single refill, 4 accumulated spending). condictions holds the
/// amounts a promotion's rewards need, and gifts[i] the items of reward i (packages use gifts[0]).
/// Times are ms since 1970; holdingTime is in minutes, -1 for no limit.
/// </summary>
[Serializable]
public class StoreEventStaticInfoObject
{
	public int id;
	public int groupId;
	public int type;
	public string title;
	public string subtitle;
	public string desc;
	public int iconId;
	/// <summary>The store product bought for this event; empty when none.</summary>
	public string itemId;
	public int requiredLevel;
	public long startTime;
	public long endTime;
	public long holdingTime;
	public int personalFinishLimit;
	public int serverFinishLimit;
	public int[] condictions = new int[0];
	public ItemInfoObject[][] gifts = new ItemInfoObject[0][];
	/// <summary>Address of the banner picture; relative to DBCommandBase.resourceURL unless it starts with http.</summary>
	public string bannerURL;

	static readonly HttpClient http = new HttpClient();
	static readonly Dictionary<string, Sprite> bannerCache = new Dictionary<string, Sprite>();

	public StoreEventStaticInfoObject()
	{
		title = subtitle = desc = itemId = bannerURL = string.Empty;
	}

	public StoreEventStaticInfoObject(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		groupId = JsonToValue.Int(json, "groupId", -1);
		type = JsonToValue.Int(json, "type", -1);
		title = JsonToValue.String(json, "title", string.Empty);
		subtitle = JsonToValue.String(json, "subtitle", string.Empty);
		desc = JsonToValue.String(json, "desc", string.Empty);
		iconId = JsonToValue.Int(json, "iconId", 0);
		itemId = JsonToValue.String(json, "itemId", string.Empty);
		requiredLevel = JsonToValue.Int(json, "requiredLevel", 0);
		startTime = JsonToValue.Long(json, "startTime", 0L);
		endTime = JsonToValue.Long(json, "endTime", 0L);
		holdingTime = JsonToValue.Long(json, "holdingTime", -1L);
		personalFinishLimit = JsonToValue.Int(json, "personalFinishLimit", -1);
		serverFinishLimit = JsonToValue.Int(json, "serverFinishLimit", -1);
		condictions = JsonToValue.IntArray(json, "conditions", new int[0]);
		bannerURL = JsonToValue.String(json, "banner", string.Empty);

		// "gifts" is an array of rewards, each an array of items; a flat array of items is read as
		// a single reward.
		if (json != null && json.IsObject && ((IDictionary)json).Contains("gifts") && json["gifts"] != null && json["gifts"].IsArray) {
			JsonData g = json["gifts"];
			if (g.Count > 0 && g[0] != null && g[0].IsObject) {
				gifts = new ItemInfoObject[1][];
				gifts[0] = readItems(g);
			} else {
				gifts = new ItemInfoObject[g.Count][];
				for (int i = 0; i < g.Count; i++) {
					gifts[i] = readItems(g[i]);
				}
			}
		}
		if (gifts.Length == 0) {
			gifts = new ItemInfoObject[][] { new ItemInfoObject[0] };
		}
	}

	static ItemInfoObject[] readItems(JsonData array)
	{
		if (array == null || !array.IsArray) {
			return new ItemInfoObject[0];
		}
		ItemInfoObject[] items = new ItemInfoObject[array.Count];
		for (int i = 0; i < array.Count; i++) {
			items[i] = new ItemInfoObject(array[i]);
		}
		return items;
	}

	/// <summary>
	/// Fetches the banner picture and gives it to setSprite, from the cache when it was fetched
	/// before; gives nothing when the event has no banner or it can't be fetched.
	/// </summary>
	public IEnumerator fetchBannerImageToSprite(Action<Sprite> setSprite)
	{
		if (string.IsNullOrEmpty(bannerURL)) {
			yield break;
		}
		string url = bannerURL.StartsWith("http") ? bannerURL : DBCommandBase.resourceURL + bannerURL;
		Sprite cached;
		if (bannerCache.TryGetValue(url, out cached)) {
			setSprite(cached);
			yield break;
		}
		Task<byte[]> task;
		try {
			task = http.GetByteArrayAsync(url);
		} catch (Exception e) when (e is InvalidOperationException || e is UriFormatException || e is ArgumentException) {
			Debug.LogWarning("store banner " + url + ": " + e.Message);
			yield break;
		}
		while (!task.IsCompleted) {
			yield return null;
		}
		if (task.IsFaulted || task.IsCanceled || task.Result == null || task.Result.Length == 0) {
			yield break;
		}
		Texture2D texture = new Texture2D(512, 256);
		texture.name = url;
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		bannerCache[url] = sprite;
		setSprite(sprite);
	}
}
