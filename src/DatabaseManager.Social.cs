using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The friends and chat part of the game's data: the chat room and the player's chat options, which the member data stores.
/// </summary>
public partial class DatabaseManager
{
	// ---- chat options (member data) ----------------------------------------
	public string preferredChannelName = ChatRoom.defaultChannel;
	public bool silentChat;
	public bool hideJoinLeaveMessage;
	public bool hideNewDinoMessage;
	public bool hideHocEnhanceMessage;

	/// <summary>
	/// The next daily reset, in ms since 1970: the next midnight of server time, as for the house of
	/// chiefs. A friend can be sent a clover again once the day it was last sent in is over.
	/// </summary>
	public long dailyResetTime
	{
		get { return now - now % millisecondsPerDay + millisecondsPerDay; }
	}

	/// <summary>Name colours (hex RGBA) of plus members and of the ranking's rewarded standings; from the static data.</summary>
	public string plusMemberNameColor = "ff6b02ff";
	public string rankStandingRewardNameColor = "ffbb00ff";

	/// <summary>The chat, a component of this object.</summary>
	public ChatRoom chatRoom
	{
		get
		{
			ChatRoom room = GetComponent<ChatRoom>();
			return room != null ? room : gameObject.AddComponent<ChatRoom>();
		}
	}
}
