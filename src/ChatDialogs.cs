/*
 * Runs the chat window as a modal flow. open with ChatDialogEntry.chat starts a coroutine that
 * sets up the screen and opens ChatDialog, then polls the back and exit triggers every frame. When
 * either is on, it closes the dialog and restores the screen. The triggers are turned on by
 * ChatDialog's back and cancel buttons and by a tap on this object's full-screen collider, which
 * is enabled only during the flow. endControlFlow then reads the triggers to choose what happens
 * to the window stack.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChatDialogs : DialogEntries
{
	// -------- Enum ---------------------------------------------------

	public enum ChatDialogEntry
	{
		chat
	}

	public ChatDialog chatDialog;
	private WindowManager windowManager;
	private CameraControl cameraCtrl;
	
	public Collider2D collider2D { get; private set; }

	/// <summary>
	/// Stays set for the whole flow, so a second open call while it runs is ignored.
	/// </summary>
	private bool flowControlInAction;

	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger ();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger ();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger ();

	// -------------------------------------------------------------------------
	
	public void initialize ()
	{
		windowManager = WindowManager.getRuntime ();
		cameraCtrl = CameraControl.getRuntime ();

		//============   Layout Size   ============
		UIEventListener.setToFullScreen (GetComponent<BoxCollider2D> ());
		collider2D = GetComponent<Collider2D> ();
		collider2D.enabled = false;

		//============   Action Events      ============
		var mainUIEvent = GetComponent<UIEventListener> ();
		mainUIEvent.OnTapDelegateList += exit.turnOn;
		mainUIEvent.OnPressEndDelegateList += exit.turnOn;

		chatDialog.initialize ();
	}

	// -------------------------------------------------------------------------

	public override void open (params object[] param)
	{
		if (flowControlInAction) {
			return;
		}

		// A null or empty param does nothing.
		if (param != null && param.Length > 0) {
			var entry = (ChatDialogEntry)param [0];
			switch (entry) {
			case ChatDialogEntry.chat:
				StartCoroutine (chatDialogFlowControl ());
				break;
			}
		}
	}

	// -------------------------------------------------------------------------

	void startControlFlow ()
	{
		// Triggers stay on after the previous flow, so they are reset first; endControlFlow relies
		// on them to pick the stack action.
		next.reset ();
		back.reset ();
		exit.reset ();
		flowControlInAction = true;

		collider2D.enabled = true;
		windowManager.hideNaviBars ();
		cameraCtrl.showFilter (-5f);
	}

	// -------------------------------------------------------------------------

	void endControlFlow ()
	{
		flowControlInAction = false;

		collider2D.enabled = false;
		cameraCtrl.hideFilter ();
		windowManager.showNaviBars ();

		// next reopens the last dialog, back pops one entry before reopening, and anything else,
		// exit or a tap outside, clears the stack.
		if (next.isOn ()) {
			windowManager.openLastDialog ();
		} else if (back.isOn ()) {
			windowManager.popLastDialog ();
			windowManager.openLastDialog ();
		} else {
			// Exit the flow completely
			windowManager.clearStack ();
		}
	}

	// -------------------------------------------------------------------------

	IEnumerator chatDialogFlowControl ()
	{
		startControlFlow ();

		chatDialog.open (windowManager.animationTrigger.isOn());

		while (true) {
			if (back.isOn()) {
				back.turnOn ();
				break;
			}
			if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		chatDialog.close ();

		endControlFlow ();
	}
}
