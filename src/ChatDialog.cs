/*
 * Drives the chat window. It shows one of three tabs (normal, country, band), each reading its log
 * text from the shared ChatRoom. From here the player can type and send to the active tab, switch
 * the numbered normal channel, and open the option bubble. ChatDialogs calls initialize once, then
 * open when its flow starts and close when the flow ends, and show and hide wrap UIDialog's
 * versions so each display passes through updateInfo. Each frame, Update turns ChatRoom's
 * notification triggers into per-tab badges and keeps the send button and length counter current.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChatDialog : UIDialog
{
	// -------- Utility Instances ---------------------------------------------------

	private DatabaseManager dbManager;
	private ChatRoom chatRoom;
	/// <summary>
	/// Found on the parent object; its back and exit triggers end the flow that owns this dialog.
	/// </summary>
	private ChatDialogs chatDialogs;

	// -------- UIComponents ---------------------------------------------------

	public UILabel channelLabel;
	public UIButton channelBtn;
	public TextMeshEx channelText;
	public UIInputBox inputbox;
	public UILabel lengthLabel;
	public UIButton scrolldownBtn;
	public UIButton sendBtn;
	public ChatScrollAdder chatScrollAdder;

	public UIButton[] channelOptionBtns;
	public UIIcon[] channelNotifications;
	public UIButton showChatOptionBtn;
	public ChatOptionBubble chatOptionBubble;

	// -------- Run time variables ---------------------------------------------------

	private bool inputed;
	/// <summary>
	/// Index of the active tab, a ChatRoom.GroupType value. It indexes channelOptionBtns,
	/// notifications and chatRoom.chatLog, and keeps its value between opens, so the dialog reopens
	/// on the last tab.
	/// </summary>
	private int activatedTag;
	/// <summary>
	/// One unseen-message flag per tab. Update sets a flag from ChatRoom's triggers, and updateInfo
	/// clears the flag of the active tab.
	/// </summary>
	private bool[] notifications = new bool[3];

	// -------------------------------------------------------------------------

	public override void initialize ()
	{
		dbManager = DatabaseManager.getRuntime ();
		chatRoom = dbManager.chatRoom;
		chatDialogs = transform.parent.GetComponent<ChatDialogs> ();
		
		inputbox.maxLength = 80;
		inputbox.keyBoardType = TouchScreenKeyboardType.Default;

		chatScrollAdder.initializingAdder ();
		chatOptionBubble.initialize ();
		
		// --------    Runtime variables by configs ------- //

		transform.Find ("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString (new object[] {"dialogs", "chat", "title"}));
		transform.Find ("ChannelLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString (new object[] {"dialogs", "chat", "channelLabel"}));
		
		channelOptionBtns [(int)ChatRoom.GroupType.normal].transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "normalTag"}));
		channelOptionBtns [(int)ChatRoom.GroupType.country].transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "countryTag"}));
		channelOptionBtns [(int)ChatRoom.GroupType.band].transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "bandTag"}));
		
		sendBtn.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "sendLabel"}));

		// --------    Action Events ---------------------------------------------------

		var btnExit = transform.Find ("ButtonCancel").GetComponent<UIEventListener> ();
		// Each handler in this method is registered for both tap and press-end, so every button
		// answers either gesture.
		btnExit.OnTapDelegateList += chatDialogs.exit.turnOn;
		btnExit.OnPressEndDelegateList += chatDialogs.exit.turnOn;

		var btnBack = transform.Find ("ButtonBack").GetComponent<UIEventListener> ();
		btnBack.OnTapDelegateList += chatDialogs.back.turnOn;
		btnBack.OnPressEndDelegateList += chatDialogs.back.turnOn;

		var btnChangeRoom = channelBtn.GetComponent<UIEventListener> ();
		btnChangeRoom.OnTapDelegateList += this.switchChannel;
		btnChangeRoom.OnPressEndDelegateList += this.switchChannel;

		var btnSend = transform.Find ("Confirm").GetComponent<UIEventListener> ();
		btnSend.OnTapDelegateList += this.onSendBtnPressed;
		btnSend.OnPressEndDelegateList += this.onSendBtnPressed;

		var btnInput = inputbox.GetComponent<UIEventListener> ();
		// Inserted at index 0, unlike the other handlers, so onStartInput clears the placeholder
		// before anything already on the input box's lists runs.
		btnInput.OnTapDelegateList.Insert (0, this.onStartInput);
		btnInput.OnPressEndDelegateList.Insert (0, this.onStartInput);

		var btnDown = scrolldownBtn.GetComponent<UIEventListener> ();
		btnDown.OnTapDelegateList += this.scrollToBottom;
		btnDown.OnPressEndDelegateList += this.scrollToBottom;

		var btnShowChatOption = showChatOptionBtn.GetComponent<UIEventListener> ();
		btnShowChatOption.OnTapDelegateList += this.onOption;
		btnShowChatOption.OnPressEndDelegateList += this.onOption;

		// Every tab button shares one handler, which reads the tab from the pressed button's
		// UIButton.id.
		foreach (var btn in channelOptionBtns) {
			var btnTag = btn.GetComponent<UIEventListener> ();
			btnTag.OnTapDelegateList += this.onTagBtnPressed;
			btnTag.OnPressEndDelegateList += this.onTagBtnPressed;
		}

		// Starts hidden; open is what shows it.
		hide();
	}

	// -------------------------------------------------------------------------
	
	void Update ()
	{
		// Nothing runs before initialize sets chatRoom or while the dialog is hidden, so badge
		// flags are only collected while it is visible.
		if (chatRoom == null || isHiding()) {
			return;
		}
		
		// -------- Change channel & chat notification ---------------------------------------------------
	
		bool isNotified = false;
		if (chatRoom.generalMessageNotification.isOn ()) {
			notifications [(int)ChatRoom.GroupType.normal] = true;
			isNotified = true;
		}
		if (chatRoom.countryMessageNotification.isOn ()) {
			notifications [(int)ChatRoom.GroupType.country] = true;
			isNotified = true;
		}
		// The band badge is only raised when the player has a guild with a positive id.
		if (dbManager.guildSummary != null && dbManager.guildSummary.id > 0 && chatRoom.guildMessageNotification.isOn ()) {
			notifications [(int)ChatRoom.GroupType.band] = true;
			isNotified = true;
		}		
		// updateInfo clears the active tab's flag again, so only the other tabs keep a badge,
		// while the active tab just gets its log redrawn.
		if (isNotified) {
			updateInfo ();
		}

		// -------- Chat scroller ---------------------------------------------------

		if (chatScrollAdder.isBottom) {
			scrolldownBtn.hide ();
		}

		// -------- Length label ---------------------------------------------------

		enableSendBtn ();
		// Both sides are halved and rounded up. With maxLength 80 the limit reads 40, and a
		// content byte length of 7 shows as ceil(3.5) = 4, giving "4/40".
		lengthLabel.text = Mathf.CeilToInt (UIInputBox.getByteLength (inputbox.content) / 2f).ToString () + "/" + Mathf.CeilToInt (inputbox.maxLength / 2f);
	}

	// -------------------------------------------------------------------------
	
	void updateInfo ()
	{
		// The band tab appears only when there is a guild summary with an id of zero or more.
		if (dbManager.guildSummary == null || dbManager.guildSummary.id < 0) {
			channelOptionBtns [(int)ChatRoom.GroupType.band].hide ();
		} else {
			channelOptionBtns [(int)ChatRoom.GroupType.band].show ();
		}
		
		// Only the normal tab has numbered channels, so the channel label and button show just
		// there. Substring(3) drops the first three characters, which for names built by
		// switchChannelAnim is the "#CH" prefix ("#CH007" shows as "007"). A name shorter than
		// three characters would throw.
		if (activatedTag == (int)ChatRoom.GroupType.normal) {
			channelText.setText (chatRoom.currentChannel.Substring (3));

			channelLabel.show ();
			channelBtn.show ();
		} else {
			channelLabel.hide ();
			channelBtn.hide ();
		}
		
		// Replaces the whole scroller text with the active tab's joined log instead of appending
		// to it.
		chatScrollAdder.setText (chatRoom.chatLog [activatedTag].text);
		notifications [activatedTag] = false;

		// Channel tag notification
		for (int i = 0; i < channelNotifications.Length; i++) {
			if (notifications [i]) {
				channelNotifications [i].show ();
			} else {
				channelNotifications [i].hide ();
			}
		}

		if (!chatScrollAdder.isBottom) {
			scrolldownBtn.show ();
		}
	}

	// -------------------------------------------------------------------------
	
	public void open (bool animated)
	{
		// Reset on each open. The box shows the localized placeholder until the first tap, and
		// enableSendBtn will not enable the button before inputed is set.
		inputed = false;
		inputbox.content = dbManager.localeString (new object[] {"dialogs", "chat", "defaultInput"});
		
		disableSendBtn ();
		// Each open starts pinned to the bottom, so updateInfo leaves the scroll-down button
		// hidden.
		chatScrollAdder.isBottom = true;
		
		// Replays a press on the last active tab. This refreshes the tab states and falls back
		// from band to normal if the guild is gone; show then runs updateInfo a second time.
		onTagBtnPressed (channelOptionBtns [activatedTag].gameObject);
		show ();

		if (animated) {
			gameObject.AddComponent<BouncyEffect> ().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (gameObject, "SE_Fuse", 0.5f);
		}
	}

	// -------------------------------------------------------------------------

	public void close ()
	{
		// The five settings are written back, and updateMemberData is called, only when at least
		// one differs from dbManager's copy. An unchanged session makes no update.
		if (dbManager.preferredChannelName != chatRoom.currentChannel
		    || dbManager.silentChat != chatRoom.silent
		    || dbManager.hideJoinLeaveMessage != chatRoom.hideJoinLeaveMessage
		    || dbManager.hideNewDinoMessage != chatRoom.hideNewDinoMessage
		    || dbManager.hideHocEnhanceMessage != chatRoom.hideHocEnhanceMessage) {			
			dbManager.preferredChannelName = chatRoom.currentChannel;
			dbManager.silentChat = chatRoom.silent;
			dbManager.hideJoinLeaveMessage = chatRoom.hideJoinLeaveMessage;
			dbManager.hideNewDinoMessage = chatRoom.hideNewDinoMessage;
			dbManager.hideHocEnhanceMessage = chatRoom.hideHocEnhanceMessage;
			dbManager.updateMemberData ();
		}

		hide();
	}
	
	// -------------------------------------------------------------------------
	
	public override void show ()
	{
		// Refreshes tabs, badges and log before the base class makes the dialog visible.
		updateInfo ();
		base.show ();
	}
	
	// -------------------------------------------------------------------------
	
	public override void hide ()
	{
		channelLabel.hide ();
		channelBtn.hide ();

		scrolldownBtn.hide ();

		// The band tab is hidden with the rest; updateInfo decides again on the next show whether
		// a guild allows it.
		channelOptionBtns [(int)ChatRoom.GroupType.band].hide ();
		foreach (var icon in channelNotifications) {
			icon.hide ();
		}
		
		base.hide ();
	}

	// -------------------------------------------------------------------------
	
	void disableTagButton (UIButton btn)
	{
		btn.enabled = false;
		// The active tab is disabled and given a pale green label, while enableTagButton gives the
		// others white labels.
		btn.transform.Find ("Label").GetComponent<TextMesh> ().color = new Color (0.56f, 1f, 0.71f);
	}

	// -------------------------------------------------------------------------

	void enableTagButton (UIButton btn)
	{
		btn.enabled = true;
		btn.transform.Find ("Label").GetComponent<TextMesh> ().color = new Color (1, 1, 1);
	}

	// -------------------------------------------------------------------------

	void disableSendBtn ()
	{
		sendBtn.enabled = false;
		sendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.5f, 0.5f, 0.5f, 1);
	}
	
	// -------------------------------------------------------------------------
	
	void enableSendBtn ()
	{
		// Switches on only after the first tap has set inputed and while content is non-empty. It
		// never disables; disableSendBtn does that on open and after a send.
		if (sendBtn.enabled == false && inputed && !string.IsNullOrEmpty (inputbox.content)) {
			sendBtn.enabled = true;
			sendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1f, 1f, 1f, 1);
		}
	}
	
	// -------------------------------------------------------------------------
	
	public void onTagBtnPressed (GameObject go)
	{
		var sender = go.GetComponent<UIButton>();

		// Pressing the band tab with no guild summary, or an id below zero, selects the normal tab
		// instead, and that tab is the one drawn as active.
		activatedTag = sender.id;
		if (activatedTag == (int)ChatRoom.GroupType.band) {
			if (dbManager.guildSummary == null || dbManager.guildSummary.id < 0) {
				activatedTag = (int)ChatRoom.GroupType.normal;
			}
		}
		for (int i = 0; i < channelOptionBtns.Length; i++) {
			if (i == activatedTag) {
				disableTagButton (channelOptionBtns [i]);
			} else {
				enableTagButton (channelOptionBtns [i]);
			}
		}
		updateInfo ();
	}

	// -------------------------------------------------------------------------

	public void switchChannel (GameObject go)
	{
		StartCoroutine (switchChannelAnim());
	}

	// -------------------------------------------------------------------------

	IEnumerator switchChannelAnim ()
	{
		// An empty result leaves the channel as it is.
		string res = string.Empty;
		// Offers the current channel's digits as the default text, with a number pad.
		yield return StartCoroutine (SystemDialog.inputDialog (dbManager.localeString (new object[] {"dialogs", "chat", "newChannel" }),
		                                                       chatRoom.currentChannel.Substring (3), 
		                                                       TouchScreenKeyboardType.NumberPad,
		                                                       3,  
		                                                       input => {
			res = input;
		}));

		int ch = 0;
		string newChannel = string.Empty;
		bool ok = !string.IsNullOrEmpty (res);
		if (ok) {
			// Non-numeric input fails TryParse and is ignored. A number is zero-padded to three
			// digits, so "7" becomes "#CH007" and "12" becomes "#CH012".
			ok = int.TryParse (res, out ch);
			newChannel = "#CH" + ch.ToString ("000");
		}
		
		if (ok) {
			// Asking for the channel already joined does nothing.
			if (newChannel != chatRoom.currentChannel) {
				var oldChannel = chatRoom.currentChannel;
				// Joins the new channel before leaving the old one, and leaves only if joinChannel
				// returns true, so a failed join keeps the current channel.
				var result = chatRoom.joinChannel (newChannel);
				if (result) {
					chatRoom.leaveChannel (oldChannel);
					updateInfo();
				}
			}
		}
	}

	// -------------------------------------------------------------------------

	public void onSendBtnPressed (GameObject go)
	{
		string input = inputbox.content;
		if (string.IsNullOrEmpty (input)) {
			return;
		}

		// Sends to the active tab alone, as a one-element group array.
		var group = new int[] { activatedTag };
		chatRoom.sendMessage (group, input);
		// inputed stays true after this clear, so the button comes back from Update as soon as new
		// text is typed.
		inputbox.content = string.Empty;

		disableSendBtn ();
		scrollToBottom (go);
		// Redraws the active tab's log and its badges.
		updateInfo ();
	}

	// -------------------------------------------------------------------------
	
	public void onStartInput (GameObject go)
	{
		// Acts once per open: the first tap on the box wipes the placeholder and marks input as
		// started.
		if (!inputed) {
			inputed = true;
			inputbox.content = string.Empty;
			enableSendBtn ();
		}
	}

	// -------------------------------------------------------------------------
	
	public void scrollToBottom (GameObject go)
	{
		// Sets the scroller's bottom flag, and Update keeps the button hidden while that flag is
		// set.
		chatScrollAdder.isBottom = true;
		scrolldownBtn.hide ();
	}

	// -------------------------------------------------------------------------

	public void onOption (GameObject go)
	{
		// Runs the bubble's open coroutine on this dialog until the bubble's cancel button is
		// pressed.
		StartCoroutine (chatOptionBubble.open());
	}
}
