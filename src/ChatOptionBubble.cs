/*
 * A popup over the chat window with four switches that flip ChatRoom's silent, join/leave,
 * new-dino and hoc-enhance hide flags, each with a check icon mirroring its flag. ChatDialog calls
 * initialize once and runs open as a coroutine when its option button is pressed. open shows the
 * bubble and waits, frame by frame, for the cancel button. Changes go straight to ChatRoom, and
 * ChatDialog.close later copies them to DatabaseManager.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChatOptionBubble : UIIcon
{
	// -------- Utility Instances ---------------------------------------------------

	private DatabaseManager dbManager;
	private CameraControl cameraCtrl;
	private ChatRoom chatRoom;

	// -------- Components ---------------------------------------------------

	[Header ("---- Components -----------------------------------")]
	public UIIcon silentSwitch;
	public UIIcon silentCheck;
	public UIIcon hideJoinLeaveMsgSwitch;
	public UIIcon hideJoinLeaveMsgCheck;
	public UIIcon hideNewDinoMsgSwitch;
	public UIIcon hideNewDinoMsgCheck;
	public UIIcon hideHocEnhanceMsgSwitch;
	public UIIcon hideHocEnhanceMsgCheck;

	// -------- Run time variables ---------------------------------------------------

	private CoroutineUtility.Trigger cancel = new CoroutineUtility.Trigger ();

	// -------------------------------------------------------------------------
	
	public void initialize ()
	{
		dbManager = DatabaseManager.getRuntime ();
		cameraCtrl = CameraControl.getRuntime ();
		chatRoom = dbManager.chatRoom;
		
		// --------    Runtime variables by configs ------- //

		transform.Find ("Title").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "option"}));
		
		silentSwitch.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "silent"}));
		hideJoinLeaveMsgSwitch.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "hideJoinLeaveMessage"}));
		hideNewDinoMsgSwitch.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "hideNewDinoMessage"}));
		hideHocEnhanceMsgSwitch.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[] {"dialogs", "chat", "hideHocEnhanceMessage"}));

		// --------    Action Events ---------------------------------------------------

		var btnCancel = transform.Find ("CancelBtn").GetComponent<UIEventListener> ();
		btnCancel.OnTapDelegateList += cancel.turnOn;
		btnCancel.OnPressEndDelegateList += cancel.turnOn;

		var btnSilent = silentSwitch.GetComponent<UIEventListener> ();
		btnSilent.OnTapDelegateList += toggleSilent;
		btnSilent.OnPressEndDelegateList += toggleSilent;

		var btnJoinLeave = hideJoinLeaveMsgSwitch.GetComponent<UIEventListener> ();
		btnJoinLeave.OnTapDelegateList += toggleHideJoinLeave;
		btnJoinLeave.OnPressEndDelegateList += toggleHideJoinLeave;

		var btnNewDino = hideNewDinoMsgSwitch.GetComponent<UIEventListener> ();
		btnNewDino.OnTapDelegateList += toggleHideNewDino;
		btnNewDino.OnPressEndDelegateList += toggleHideNewDino;

		var btnHocEnhance = hideHocEnhanceMsgSwitch.GetComponent<UIEventListener> ();
		btnHocEnhance.OnTapDelegateList += toggleHideHocEnhance;
		btnHocEnhance.OnPressEndDelegateList += toggleHideHocEnhance;

		// Registers the block handlers for each gesture on the bubble's own listener; the switches
		// and the cancel button have listeners of their own.
		var uiEvent = GetComponent<UIEventListener> ();
		uiEvent.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uiEvent.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uiEvent.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uiEvent.OnTapDelegateList += UIEventListener.blockTapEvent;
		uiEvent.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		uiEvent.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

		// Starts hidden until open is run.
		hide ();
	}

	// -------------------------------------------------------------------------

	void updateInfo ()
	{
		// Reads every flag from chatRoom on each call instead of caching, so the icons always
		// match the room's current values.
		if (chatRoom.silent) {
			silentCheck.show ();
		} else {
			silentCheck.hide ();
		}
		if (chatRoom.hideJoinLeaveMessage) {
			hideJoinLeaveMsgCheck.show ();
		} else {
			hideJoinLeaveMsgCheck.hide ();
		}
		if (chatRoom.hideNewDinoMessage) {
			hideNewDinoMsgCheck.show ();
		} else {
			hideNewDinoMsgCheck.hide ();
		}
		if (chatRoom.hideHocEnhanceMessage) {
			hideHocEnhanceMsgCheck.show ();
		} else {
			hideHocEnhanceMsgCheck.hide ();
		}
	}
	
	// -------------------------------------------------------------------------

	public IEnumerator open ()
	{
		// The trigger stays on after the last close, so it is reset first; otherwise open would
		// return at once.
		cancel.reset ();

		// The filter moves to -6 while the bubble is open and back to -5 afterwards, the value
		// ChatDialogs.startControlFlow sets for the chat window.
		cameraCtrl.showFilter (-6f);

		show ();

		while (true) {
			if (cancel.isOn()) {
				break;
			}
			yield return null;
		}

		hide ();

		cameraCtrl.showFilter (-5f);
	}

	// -------------------------------------------------------------------------

	public override void show ()
	{
		updateInfo ();
		base.show ();
	}

	// -------------------------------------------------------------------------
	
	public override void hide ()
	{
		// The check icons are hidden explicitly before the base hide, and show brings back only
		// those whose flag is set.
		silentCheck.hide ();
		hideJoinLeaveMsgCheck.hide ();
		hideNewDinoMsgCheck.hide ();
		hideHocEnhanceMsgCheck.hide ();
		
		base.hide ();
	}
	
	// -------------------------------------------------------------------------
	
	public void toggleSilent (GameObject go)
	{
		// Each toggle changes its ChatRoom flag at once and redraws the icons; nothing is saved
		// here.
		chatRoom.silent = !chatRoom.silent;
		updateInfo ();
	}

	// -------------------------------------------------------------------------
	
	public void toggleHideJoinLeave (GameObject go)
	{
		chatRoom.hideJoinLeaveMessage = !chatRoom.hideJoinLeaveMessage;
		updateInfo ();
	}

	// -------------------------------------------------------------------------
	
	public void toggleHideNewDino (GameObject go)
	{
		chatRoom.hideNewDinoMessage = !chatRoom.hideNewDinoMessage;
		updateInfo ();
	}

	// -------------------------------------------------------------------------

	public void toggleHideHocEnhance (GameObject go)
	{
		chatRoom.hideHocEnhanceMessage = !chatRoom.hideHocEnhanceMessage;
		updateInfo ();
	}
}
