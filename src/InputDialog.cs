/*
 * A modal text-entry dialog that stays in front of the main camera and shows a prompt, an input
 * box and confirm and cancel buttons. show(desc, ...) fills the box, sets the limit and keyboard
 * type, and resets result to -1. Confirming stores the typed text in content with result 1.
 * Cancelling stores the earlier default text with result 0. Both hide the dialog, and a caller
 * polls result until it leaves -1. While visible, Update follows the camera and refreshes a length
 * counter when a limit is set.
 */
using UnityEngine;

public class InputDialog: UIDialog
{
	public TextMeshEx label;
	public UILabel lengthLabel;
	public UIInputBox inputBox;
	public UIButton yesBtn;
	public UIButton noBtn;
	/// <summary>
	/// Text given to the last show call. no() returns it as content, so cancelling discards any
	/// edits.
	/// </summary>
	private string defaultText = string.Empty;
	
	/// <summary>
	/// -1 while waiting, 1 after confirm, 0 after cancel.
	/// </summary>
	public int result = -1;
	public string content = string.Empty;

	public InputDialog()
	{
	}

	public override void initialize()
	{
		// A scene object named "Database" with a DatabaseManager must exist here, because the
		// button labels are localized from it.
		DatabaseManager db = GameObject.Find("Database").GetComponent<DatabaseManager>();
		
		label = transform.Find("Label").GetComponent<TextMeshEx>();
		lengthLabel = transform.Find("Length").GetComponent<UILabel>();
		inputBox = transform.Find("InputBox").GetComponent<UIInputBox>();
		
		yesBtn = transform.Find("YesButton").GetComponent<UIButton>();
		// Tap and press-end are both hooked, so either event from the listener confirms.
		yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += yes;
		yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += yes;
		noBtn = transform.Find("NoButton").GetComponent<UIButton>();
		noBtn.GetComponent<UIEventListener>().OnTapDelegateList += no;
		noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += no;

		yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(db.localeString("dialogs","confirm"));
		noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(db.localeString("dialogs","cancel"));

		// The dialog starts hidden until show(desc, ...) is called.
		hide();
	}

	private void Update()
	{
		if (!isHiding()) {
			trackCamera();
			//inputBoxの上に入力文字数の表示
			if (inputBox.maxLength > 0) {
				// The counter shows byte length and limit halved and rounded up. For example, byte
				// length 5 and maxLength 20 give ceil(2.5)=3 and ceil(10)=10, so "3/10".
				lengthLabel.text = Mathf.CeilToInt(UIInputBox.getByteLength(inputBox.content) / 2.0f).ToString() 
					+ "/" + Mathf.CeilToInt(inputBox.maxLength / 2.0f).ToString();
			} else {
				lengthLabel.hide();
			}
		}
	}
	
	private void trackCamera()
	{
		Vector3 pos = Camera.main.transform.position;
		// Puts the dialog one unit further along z than the camera, at the camera's x and y.
		pos.z++;
		transform.position = pos;
	}
	
	/// <summary>
	/// The default maxLength of -1, or any value of 0 or less, means no counter is shown.
	/// </summary>
	public void show(string desc, string defaultText, TouchScreenKeyboardType keyBoardType, int maxLength = -1)
	{
		trackCamera();
		label.setText(desc);
		inputBox.content = defaultText;
		inputBox.maxLength = maxLength;
		inputBox.keyBoardType = keyBoardType;
		this.defaultText = defaultText;
		// Resetting result is what makes a reused dialog block its poller again.
		result = -1;
		
		//文字数制限なしなら長さ表示しない
		if (maxLength > 0) {
			lengthLabel.text = Mathf.CeilToInt(UIInputBox.getByteLength(inputBox.content) / 2.0f).ToString() 
				+ "/" + Mathf.CeilToInt(inputBox.maxLength / 2.0f).ToString();
			lengthLabel.show();
		} else {
			lengthLabel.hide();
		}
		show();
	}

	public override void show()
	{
		label.renderer.enabled = true;
		base.show();
	}
	
	public override void hide()
	{
		label.renderer.enabled = false;
		lengthLabel.hide();
		base.hide();
	}
	
	public void yes(GameObject go)
	{
		result = 1;
		content = inputBox.content;
		hide();
	}
	
	public void no(GameObject go)
	{
		result = 0;
		content = defaultText;
		hide();
	}
}
