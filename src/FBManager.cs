using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The social network sign-in and sharing. Here no social network SDK is present, so the player is
/// never signed in: linkFB reports an error through linkFBEvent and the invite is not sent.
/// </summary>
public class FBManager
{
	public delegate void LinkFBDelegate(string error, FBInfoObject fbInfo, List<FBInfoObject> fbInfoList);

	/// <summary>Raised once per linkFB with an error, or with the player's and the friends' data.</summary>
	public event LinkFBDelegate linkFBEvent;

	private static FBManager _instance;
	public static FBManager instance {
		get {
			if (_instance == null) {
				_instance = new FBManager();
			}
			return _instance;
		}
	}

	public bool isLoggedIn { get; private set; }

	public void linkFB()
	{
		isLoggedIn = false;
		string error = "social network sign-in is not available";
		Debug.LogWarning("FBManager: " + error);
		if (linkFBEvent != null) {
			linkFBEvent(error, null, null);
		}
	}

	/// <summary>Opens the invite for contacts; without a sign-in nothing is sent.</summary>
	public void openFBInvite(string title, string message)
	{
		Debug.LogWarning("FBManager: invite not sent (not signed in): " + title);
	}
}
