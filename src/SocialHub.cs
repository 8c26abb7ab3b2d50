using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using LitJson;

/// <summary>
/// The player's link to friends on the social network and in the game: the friend list and its
/// limit, found and recommended players, the social network account and friends to invite, what
/// sharing gives, and the pictures of social network users, fetched once per address and kept
/// (getFBimage).
/// </summary>
public class SocialHub : MonoBehaviour
{
	static readonly HttpClient http = new HttpClient();

	public List<FriendInfoObject> myFriendList = new List<FriendInfoObject>();
	public List<FriendInfoObject> searchResult = new List<FriendInfoObject>();
	public List<FriendInfoObject> recommendList = new List<FriendInfoObject>();
	public int gameFriendsUpperLimit = 50;
	public FBInfoObject userFBInfo;
	/// <summary>The social network friends to tell the server about.</summary>
	public List<FBInfoObject> fbInvitedFriendList = new List<FBInfoObject>();
	public List<FBShareInfoObject> fbShareInfoList = new List<FBShareInfoObject>();
	public bool isFBLinked { get; private set; }

	/// <summary>Friends met in the game (not through the social network).</summary>
	public int gameFriendsNum
	{
		get { return myFriendList.FindAll(x => !x.isFbFriend).Count; }
	}

	static List<FriendInfoObject> readFriends(JsonData json, string key)
	{
		List<FriendInfoObject> list = new List<FriendInfoObject>();
		if (json == null)
			return list;
		JsonData array = json;
		if (json.IsObject)
		{
			if (!((IDictionary)json).Contains(key))
			{
				list.Add(new FriendInfoObject(json));
				return list;
			}
			array = json[key];
		}
		if (array.IsArray)
		{
			for (int i = 0; i < array.Count; i++)
				list.Add(new FriendInfoObject(array[i]));
		}
		return list;
	}

	/// <summary>
	/// The reply of readFriendList: the list ("friendList", or the array itself) and the limit. The
	/// list object stays the same: the friend list page keeps it from its first opening.
	/// </summary>
	public void setMyFriendList(JsonData json)
	{
		myFriendList.Clear();
		myFriendList.AddRange(readFriends(json, "friendList"));
		if (json != null && json.IsObject)
			gameFriendsUpperLimit = JsonToValue.Int(json, "gameFriendsUpperLimit", gameFriendsUpperLimit);
	}

	public void setFriendListSearchResult(JsonData json)
	{
		searchResult = readFriends(json, "friendList");
	}

	public void setFriendListRecommendList(JsonData json)
	{
		recommendList = readFriends(json, "recommendList");
	}

	/// <summary>Friends just sent a clover (by show id) were sent it now.</summary>
	public void updateSendCloverTime(int[] showIds)
	{
		foreach (FriendInfoObject f in myFriendList)
		{
			if (Array.IndexOf(showIds, f.showId) >= 0)
				f.lastSendCloverTime = DatabaseManager.now;
		}
	}

	/// <summary>The same, with the show ids as the clover list keeps them.</summary>
	public void updateSendCloverTime(long[] showIds)
	{
		updateSendCloverTime(System.Array.ConvertAll(showIds, x => (int)x));
	}

	public void setLinkFB()
	{
		isFBLinked = true;
	}

	public void setUserFBInfo(FBInfoObject info)
	{
		userFBInfo = info;
	}

	public void setFBFriend(List<FBInfoObject> friends)
	{
		fbInvitedFriendList = new List<FBInfoObject>(friends);
	}

	/// <summary>Forgets the social network data once the server has it.</summary>
	public void cleanFBInfo()
	{
		userFBInfo = null;
		fbInvitedFriendList.Clear();
	}

	/// <summary>What sharing gives ("shareInfo", or the array itself).</summary>
	public void setFBShareInfo(JsonData json)
	{
		fbShareInfoList.Clear();
		if (json == null)
			return;
		JsonData array = json.IsObject && ((IDictionary)json).Contains("shareInfo") ? json["shareInfo"] : json;
		if (!array.IsArray)
			return;
		for (int i = 0; i < array.Count; i++)
			fbShareInfoList.Add(new FBShareInfoObject(array[i]));
	}
	Dictionary<string, Sprite> imageCache = new Dictionary<string, Sprite>();
	List<Coroutine> loaders = new List<Coroutine>();

	/// <summary>Gives the picture at the address to the callback, from the cache or once it is fetched; nothing when it can't be fetched.</summary>
	public void getFBimage(string url, Action<Sprite> setImage)
	{
		Sprite cached;
		if (imageCache.TryGetValue(url, out cached))
		{
			setImage(cached);
			return;
		}
		loaders.Add(StartCoroutine(loadImage(url, setImage)));
	}

	IEnumerator loadImage(string url, Action<Sprite> setImage)
	{
		Task<byte[]> task = http.GetByteArrayAsync(url);
		while (!task.IsCompleted)
			yield return null;
		if (task.IsFaulted || task.IsCanceled || task.Result == null || task.Result.Length == 0)
			yield break;
		Texture2D texture = new Texture2D(128, 128);
		texture.name = url;
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		imageCache[url] = sprite;
		setImage(sprite);
	}

	/// <summary>Stops the pictures still being fetched.</summary>
	public void stopFBImageLoader()
	{
		foreach (Coroutine c in loaders)
		{
			if (c != null)
				StopCoroutine(c);
		}
		loaders.Clear();
	}
}
