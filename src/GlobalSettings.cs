using UnityEngine;
using LitJson;

/// <summary>
/// Settings of this build, read from Resources/Settings/GlobalSettings. A value stored in PlayerPrefs
/// under the same key (the server's address, say) takes precedence over the file.
/// </summary>
public static class GlobalSettings
{
	static JsonData settings;

	static JsonData file
	{
		get
		{
			if (settings == null)
			{
				TextAsset text = Resources.Load<TextAsset>("Settings/GlobalSettings");
				settings = text == null ? new JsonData() : JsonMapper.ToObject(text.text);
			}
			return settings;
		}
	}

	static string get(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, JsonToValue.String(file, key, defaultValue));
	}

	public static string version
	{
		get { return get("version", "1.0.0"); }
	}

	public static bool debug
	{
		get { return get("debug", "False").ToLower() == "true"; }
	}

	/// <summary>The game server's address, a URL ending in '/'.</summary>
	public static string proxy
	{
		get { return get("proxy", string.Empty); }
	}

	/// <summary>The battle whose replay the PvP bench's Read Replay plays.</summary>
	public static long benchReplayID
	{
		get { return long.Parse(get("benchReplayID", "-1")); }
	}

	public static string chatServer
	{
		get { return get("chatServer", string.Empty); }
	}

	public static int chatPort
	{
		get { return int.Parse(get("chatPort", "6667")); }
	}
}
