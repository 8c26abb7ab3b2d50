using System;
using UnityEngine;
using yIRC;

/// <summary>
/// The chat, on the "Database" object (DatabaseManager.chatRoom): an IRC connection to the chat
/// server of the settings (GlobalSettings.chatServer, chatPort) with three groups of channels: the
/// chosen public channel ("#CH001" …), the player's nation and the player's guild. Each group keeps
/// a log of its newest lines. Messages are sent as "[name] text". Channel notices are broadcasts;
/// a broadcast starting with "[newDino]" or "[hocEnhance]" and the join and leave lines can be
/// hidden by the player's options. The notification triggers are pulses: on for the frame after
/// a line came, for the dialogs' and bars' Updates to see.
/// </summary>
public class ChatRoom : MonoBehaviour
{
	public enum GroupType
	{
		normal = 0,
		country = 1,
		band = 2
	}

	public const string defaultChannel = "#CH001";
	public const string newDinoTag = "[newDino]";
	public const string hocEnhanceTag = "[hocEnhance]";
	/// <summary>Seconds (real time) before trying again after the connection failed or dropped.</summary>
	public float reconnectDelay = 10f;

	public ChatLog[] chatLog = new ChatLog[] { new ChatLog(), new ChatLog(), new ChatLog() };

	public CoroutineUtility.Trigger newMessageArrived = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger generalMessageNotification = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger countryMessageNotification = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger guildMessageNotification = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger broadcastMessageNotification = new CoroutineUtility.Trigger();

	public string currentChannel = defaultChannel;
	public string lastMessage = string.Empty;

	public bool silent;
	public bool hideJoinLeaveMessage;
	public bool hideNewDinoMessage;
	public bool hideHocEnhanceMessage;

	private DatabaseManager dbManager;
	private IrcClient client;
	private bool preferencesLoaded;
	/// <summary>When to try connecting again; the network runs on real time, not game time.</summary>
	private DateTime retryAt = DateTime.MinValue;
	private string countryChannel = string.Empty;
	private string guildChannel = string.Empty;

	public bool isConnected {
		get { return client != null && client.IsRegistered; }
	}

	void Awake()
	{
		dbManager = GetComponent<DatabaseManager>();
	}

	/// <summary>
	/// Connects to the chat server of the settings; nothing when no chat server is set. The
	/// player's chat options are taken from the member data the first time.
	/// </summary>
	public void connect()
	{
		if (dbManager == null) {
			dbManager = DatabaseManager.getRuntime();
		}
		loadPreferences();
		string host = GlobalSettings.chatServer;
		if (string.IsNullOrEmpty(host)) {
			return;
		}
		if (client == null) {
			client = new IrcClient();
			client.OnRegistered += onRegistered;
			client.OnChannelMessage += onChannelMessage;
			client.OnChannelNotice += onChannelNotice;
			client.OnJoin += onJoin;
			client.OnPart += onPart;
			client.OnDisconnected += onDisconnected;
			client.OnError += onError;
		}
		client.Connect(host, GlobalSettings.chatPort, "p" + (dbManager.id >= 0 ? dbManager.id.ToString() : "guest"));
	}

	void loadPreferences()
	{
		if (preferencesLoaded) {
			return;
		}
		preferencesLoaded = true;
		if (!string.IsNullOrEmpty(dbManager.preferredChannelName) && dbManager.preferredChannelName.StartsWith("#CH")) {
			currentChannel = dbManager.preferredChannelName;
		}
		silent = dbManager.silentChat;
		hideJoinLeaveMessage = dbManager.hideJoinLeaveMessage;
		hideNewDinoMessage = dbManager.hideNewDinoMessage;
		hideHocEnhanceMessage = dbManager.hideHocEnhanceMessage;
	}

	/// <summary>
	/// Turns last frame's pulses off, then takes what the server sent. It connects once the member
	/// is logged in (has a login hash), and again after a lost connection; it follows a change of the player's guild.
	/// </summary>
	void LateUpdate()
	{
		newMessageArrived.reset();
		generalMessageNotification.reset();
		countryMessageNotification.reset();
		guildMessageNotification.reset();
		broadcastMessageNotification.reset();

		if (dbManager == null || dbManager.id < 0 || string.IsNullOrEmpty(dbManager.loginHash)) {
			return;
		}
		// The options come with the member data, so they are taken once the member is logged in.
		loadPreferences();
		if (string.IsNullOrEmpty(GlobalSettings.chatServer)) {
			return;
		}
		if (client == null || (!client.IsConnected && !client.IsRegistered)) {
			if (client != null) {
				// Takes the news of a failed attempt, so it does not reach the next connection.
				client.Poll();
			}
			if (DateTime.UtcNow >= retryAt) {
				retryAt = DateTime.UtcNow.AddSeconds(reconnectDelay);
				connect();
			}
			return;
		}
		client.Poll();
		if (client.IsRegistered) {
			string wanted = guildChannelName();
			if (wanted != guildChannel) {
				if (!string.IsNullOrEmpty(guildChannel)) {
					client.Part(guildChannel);
				}
				guildChannel = wanted;
				chatLog[(int)GroupType.band].clear();
				if (!string.IsNullOrEmpty(guildChannel)) {
					client.Join(guildChannel);
				}
			}
		}
	}

	string guildChannelName()
	{
		if (dbManager.guildSummary == null || dbManager.guildSummary.id <= 0) {
			return string.Empty;
		}
		return "#BAND" + dbManager.guildSummary.id;
	}

	void onRegistered(string info)
	{
		client.Join(currentChannel);
		countryChannel = "#NATION" + dbManager.tribeInfo.country;
		client.Join(countryChannel);
		guildChannel = guildChannelName();
		if (!string.IsNullOrEmpty(guildChannel)) {
			client.Join(guildChannel);
		}
	}

	void onDisconnected(string reason)
	{
		Debug.LogWarning("chat disconnected: " + reason);
		retryAt = DateTime.UtcNow.AddSeconds(reconnectDelay);
	}

	void onError(string error)
	{
		Debug.LogWarning("chat: " + error);
	}

	/// <summary>The group a channel belongs to; -1 for a channel the chat is not in.</summary>
	int groupOf(string channel)
	{
		if (string.Equals(channel, currentChannel, StringComparison.OrdinalIgnoreCase)) {
			return (int)GroupType.normal;
		}
		if (string.Equals(channel, countryChannel, StringComparison.OrdinalIgnoreCase)) {
			return (int)GroupType.country;
		}
		if (!string.IsNullOrEmpty(guildChannel) && string.Equals(channel, guildChannel, StringComparison.OrdinalIgnoreCase)) {
			return (int)GroupType.band;
		}
		return -1;
	}

	void onChannelMessage(string channel, string nick, string text)
	{
		int group = groupOf(channel);
		if (group >= 0) {
			addLine(group, text, false);
		}
	}

	void onChannelNotice(string channel, string nick, string text)
	{
		int group = groupOf(channel);
		if (group < 0) {
			return;
		}
		if (hideNewDinoMessage && text.StartsWith(newDinoTag)) {
			return;
		}
		if (hideHocEnhanceMessage && text.StartsWith(hocEnhanceTag)) {
			return;
		}
		addLine(group, text, true);
	}

	void onJoin(string channel, string nick)
	{
		if (client != null && string.Equals(nick, client.Nick, StringComparison.OrdinalIgnoreCase)) {
			return;
		}
		int group = groupOf(channel);
		if (group >= 0 && !hideJoinLeaveMessage) {
			addLine(group, string.Format(dbManager.localeString("dialogs", "chat", "joined"), nick), false);
		}
	}

	void onPart(string channel, string nick, string reason)
	{
		if (client != null && string.Equals(nick, client.Nick, StringComparison.OrdinalIgnoreCase)) {
			return;
		}
		int group = groupOf(channel);
		if (group >= 0 && !hideJoinLeaveMessage) {
			addLine(group, string.Format(dbManager.localeString("dialogs", "chat", "left"), nick), false);
		}
	}

	void addLine(int group, string line, bool broadcast)
	{
		chatLog[group].add(line);
		lastMessage = line;
		newMessageArrived.turnOn();
		if (broadcast) {
			broadcastMessageNotification.turnOn();
		}
		switch ((GroupType)group) {
		case GroupType.normal:
			generalMessageNotification.turnOn();
			break;
		case GroupType.country:
			countryMessageNotification.turnOn();
			break;
		case GroupType.band:
			guildMessageNotification.turnOn();
			break;
		}
	}

	/// <summary>Joins another public channel; false when the request could not be sent. The old one is left by leaveChannel.</summary>
	public bool joinChannel(string channel)
	{
		if (string.IsNullOrEmpty(channel) || client == null || !client.IsRegistered) {
			return false;
		}
		if (!client.Join(channel)) {
			return false;
		}
		currentChannel = channel;
		chatLog[(int)GroupType.normal].clear();
		return true;
	}

	public void leaveChannel(string channel)
	{
		if (client != null && !string.IsNullOrEmpty(channel) && channel != currentChannel) {
			client.Part(channel);
		}
	}

	/// <summary>Sends the text to the channels of the groups, as "[name] text", and logs it at once.</summary>
	public void sendMessage(int[] groups, string text)
	{
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		string line = "[" + dbManager.userInfo.name + "] " + text;
		foreach (int group in groups) {
			string channel = group == (int)GroupType.normal ? currentChannel
				: group == (int)GroupType.country ? countryChannel
				: guildChannel;
			if (string.IsNullOrEmpty(channel)) {
				continue;
			}
			if (client != null && client.IsRegistered) {
				client.SendMessage(channel, line);
			}
			// The server does not echo one's own messages.
			chatLog[group].add(line);
			lastMessage = line;
		}
	}

	/// <summary>Leaves the guild's channel and forgets its log, when the player leaves the guild.</summary>
	public void quitGuild()
	{
		if (client != null && !string.IsNullOrEmpty(guildChannel)) {
			client.Part(guildChannel);
		}
		guildChannel = string.Empty;
		chatLog[(int)GroupType.band].clear();
	}

	void OnDestroy()
	{
		if (client != null) {
			client.Disconnect();
		}
	}
}
