/*
 * Edits a text value through the platform touch keyboard. A tap or press-end on the box starts
 * input, and the next OnGUI pass opens the keyboard; later passes copy the keyboard's text into
 * content. Update redraws the text every frame and blinks a cursor after it while input is active.
 * Finishing keeps the typed text, while cancelling or losing the keyboard restores the text saved
 * when input began. Length limits use getByteLength, where each non-ASCII character counts as two.
 */
using UnityEngine;
using System.Text;

public class UIInputBox : UIComponent {
	protected TextMeshEx display;

	private TouchScreenKeyboard touchKeyboard;

	/// <summary>
	/// Limit in getByteLength units; zero or below means no limit, because OnGUI trims only when
	/// this is positive.
	/// </summary>
	public int maxLength = -1;// count of byte

	protected Transform cursor;
	private const float cursorBlinkPeriod = 1.4f;
	private float cursorTimer;

	public string content = string.Empty;
	private string defaultText = string.Empty;
	
	public bool inputing { get; private set; }
	public TouchScreenKeyboardType keyBoardType { get; set; }
	
	protected override void Awake (){
		inputing = false;
		display = transform.Find ("Content").GetComponent <TextMeshEx>();
		cursor = transform.Find ("Cursor").transform;

		UIEventListener ev = GetComponent <UIEventListener>();
		ev.OnTapDelegateList += startInput;
		ev.OnPressEndDelegateList += startInput;

		base.Awake();
	}
	
	private void Update (){
		if (isHiding()) {
			return;
		}
		
		updateInfo();

		if (inputing) {
			cursorTimer += Time.deltaTime;
			if (cursorTimer > cursorBlinkPeriod) {
				cursorTimer -= cursorBlinkPeriod;
			}
		
			// The cursor is visible for the first 0.7 s of each 1.4 s period, so it shows half the
			// time.
			if (cursorTimer < 0.7f) {
				cursor.GetComponent <Renderer>().enabled = true;
			} else {
				cursor.GetComponent <Renderer>().enabled = false;
			}
		} else {
			cursor.GetComponent <Renderer>().enabled = false;
		}
	}
	
	protected virtual void updateInfo (){
		display.setText (content);
		cursor.position = new Vector3(display.renderer.bounds.max.x + 0.05f, transform.position.y, transform.position.z - 0.1f);
	}
	
	private void OnGUI (){
		if (!inputing) {
			return;
		}
		
		// Clearing touchKeyboard when a session ends makes the next startInput open a fresh
		// keyboard with the current content.
		if (touchKeyboard == null) {
			TouchScreenKeyboard.hideInput = false;
			touchKeyboard = TouchScreenKeyboard.Open (content, keyBoardType);
		} else {
			if (maxLength > 0) {
				content = trimToByte (touchKeyboard.text, maxLength);
			} else {
				content = touchKeyboard.text;
			}
			
			if (touchKeyboard.done) {
				inputing = false;
				touchKeyboard = null;
			} else if (touchKeyboard.wasCanceled) {
				content = defaultText;
				inputing = false;
				touchKeyboard = null;
			} else if (!touchKeyboard.active) {
				content = defaultText;
				inputing = false;
				touchKeyboard = null;
			}
		}
	}
	
	public static int getByteLength (string input){
		if (string.IsNullOrEmpty (input)) {
			return 0;
		}
		
		int length = 0;
		for (int i = 0; i<input.Length; i++) {
			// Example: "a中" counts 1 + 2 = 3.
			if (Encoding.UTF8.GetBytes (input [i].ToString ()).Length != 1) {
				length += 2;
			} else {
				length ++;
			}
		}
		return length;
	}
	
	public static string trimToByte (string input, int length){
		if (string.IsNullOrEmpty (input) || length == 0) {
			return string.Empty;
		}
		if (length < 0) {
			return input;
		}

		string front = string.Empty;

		// Characters are added until the first one that no longer fits. "ab中" with length 3 stops
		// at 中 (4 > 3) and returns "ab".
		for (int i = 0; i<input.Length; i++) {
			if (getByteLength (front + input [i]) <= length) {
				front = front + input [i];
			} else {
				break;
			}
		}
		return front;
	}
	
	public void startInput (GameObject go){
		inputing = true;
		cursorTimer = 0f;
		// Saved so that a cancel or a lost keyboard can put it back.
		defaultText = content;
	}
	
	public override void show (){
		display.setText (content);
		base.show ();
	}

	public override void hide (){
		// Update returns early while hidden, so the cursor has to be switched off here.
		cursor.GetComponent <Renderer>().enabled = false;
		base.hide ();
	}
}
