/*
 * Shows a chat button plus a small speech box that briefly displays the latest chat room message
 * and then fades out. initialize must run first, and Update does nothing until show sets
 * isShowing. Each new message sets the text, resizes the box and restarts a hold timer. Broadcasts
 * stay up longer and keep ordinary messages from replacing them until fading begins. hide clears
 * the text and disables both renderers.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class ChatNaviBar : MonoBehaviour {

	private WindowManager windowManager;
	private ChatRoom chatRoom;

	[Header("---- Component handlers ---------------------------")]
	public UIScreenButton chatBtn;
	public SpriteRenderer msgbox;
	public TextMeshEx message;

	private bool isShowing	= false;
	/// <summary>
	/// Set by a broadcast and cleared only once fading starts, so ordinary messages cannot
	/// overwrite a broadcast during its hold time.
	/// </summary>
	private bool lastMessageIsBroadcasted = false;
	private float msgboxTimer = 0f;
	/// <summary>
	/// Matches opening and closing color tags such as "&lt;color=#abc&gt;" or "&lt;/color&gt;", so
	/// they can be stripped from ordinary messages.
	/// </summary>
	readonly Regex regex = new Regex(@"</*color[=#0-9a-fA-F]*>");

	[Header("---- Parameters -----------------------------------")]
	[SerializeField]
	private float messageDisplayTime	= 2.5f;
	[SerializeField]
	private float broadcastDisplayTime	= 5.0f;
	[SerializeField]
	private Color messageColor			= new Color(142/255f, 1, 182/255f);	// 8EFFB6
	[SerializeField]
	private Color broadcastColor		= new Color(1, 1, 1);	// FFFFFF

	public void initialize() {
		windowManager = WindowManager.getRuntime();
		chatRoom = DatabaseManager.getRuntime().chatRoom;

		chatBtn.target = transform;
		chatBtn.methodName = "chat";

		// Sizes the box and restores full alpha while it is still hidden, so the first show starts
		// from a known state.
		resetMsgbox(string.Empty, false, true);
		msgbox.enabled = false;
		message.renderer.enabled = false;
	}

	void Update() {
		
		if (!isShowing) {
			return;
		}

		if (chatRoom.newMessageArrived.isOn()) {

			// Broadcasts keep their color tags and full length; ordinary messages are stripped,
			// trimmed and skipped when the room is silent.
			if (chatRoom.broadcastMessageNotification.isOn()) {
				message.color = broadcastColor;
				resetMsgbox(chatRoom.lastMessage, true, false);
				lastMessageIsBroadcasted = true;

				msgbox.enabled = true;
				message.renderer.enabled = true;
				msgboxTimer = broadcastDisplayTime;
			} else if (!chatRoom.silent && !lastMessageIsBroadcasted) {
				message.color = messageColor;
				resetMsgbox(chatRoom.lastMessage, false, true);

				msgbox.enabled = true;
				message.renderer.enabled = true;
				msgboxTimer = messageDisplayTime;
			}
		}

		if (msgboxTimer > 0) {
			msgboxTimer -= Time.deltaTime;
		} else if (msgbox.color.a > 0f || message.color.a > 0f) {

			lastMessageIsBroadcasted = false;

			Color color = msgbox.color;
			color.a = Mathf.Clamp01(color.a - Time.deltaTime * 0.5f );
			msgbox.color = color;

			color = message.color;
			color.a = Mathf.Clamp01(color.a - Time.deltaTime);
			message.color = color;
		}
	}

	public void show() {
		isShowing = true;
		chatBtn.show();
	}

	public void hide() {
		isShowing = false;
		chatBtn.hide();

		resetMsgbox(string.Empty, false, true);
		msgboxTimer = 0f;
		msgbox.enabled = false;
		message.renderer.enabled = false;
	}

	// -- chat-------------------
	public void chat() {
		
		if (GuildSceneManager.getRuntime() != null) {
			StartCoroutine(GuildSceneManager.getRuntime().fetchGuildStatus(false));
		}

		windowManager.open("chatDialogs", ChatDialogs.ChatDialogEntry.chat);
	}

	private void resetMsgbox(string str = "", bool noTriming = false, bool decolorize = true) {

		if (!string.IsNullOrEmpty(str)) {

			if (decolorize) {
				str = regex.Replace(str, string.Empty);
			}

			// Cuts up to the first ']' and one more character, so "[Ann] hi" (index 4) becomes
			// "hi". A ']' at position 0 is kept. Text over 32 bytes is cut to 30 bytes plus "
			// ...".
			if (noTriming == false) {
				int index = str.IndexOf(']');
				if (index > 0) {
					str = str.Substring(Math.Min(index + 2, str.Length));
				}
				if (UIInputBox.getByteLength(str) > 32) {
					str = UIInputBox.trimToByte(str, 30) + " ...";
				}
			}
		}

		message.setText(str);

		Color color = message.color;
		color.a = 1;
		message.color = color;

		// The box is stretched to the rendered text width plus 0.3 and shifted by half that width,
		// so its left edge stays near the bar's origin.
		float length = message.GetComponent<Renderer>().bounds.size.x + 0.3f;
		msgbox.transform.localScale = new Vector3(length/3.84f, 0.9f, 1);
		msgbox.transform.localPosition = new Vector3((length/2f)-0.04f, 0, 0);
		msgbox.color = new Color(0f, 0f, 0f, 0.5f);
	}
}
