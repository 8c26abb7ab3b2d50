/*
 * A three-button modal dialog that stays in front of the main camera and reports the choice
 * through result. show(text, ...) sets the message and the yes and no labels, and resets result to
 * -1. Each button handler stores its constant and hides the dialog, and a poller such as
 * SystemDialog.yesNoCancelDialog waits for that.
 */
using UnityEngine;

public class YesNoCancelDialog: UIDialog
{
	private TextMeshEx label;
	private UIButton yesBtn;
	private UIButton noBtn;
	private UIButton cancelBtn;
	
	/// <summary>
	/// The values result takes after a press; cancel is bound to the child named "CloseButton".
	/// </summary>
	public const int yes = 1;
	public const int no = 0;
	public const int cancel = 2;

	/// <summary>
	/// -1 means no choice has been made since the last show(text, ...).
	/// </summary>
	public int result = -1;

	public YesNoCancelDialog()
	{
	}

	public override void initialize()
	{
		label = transform.Find("Label").GetComponent<TextMeshEx>();
		yesBtn = transform.Find("YesButton").GetComponent<UIButton>();
		// Tap and press-end are both hooked, so either event from a button picks it.
		yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += onYes;
		yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onYes;
		noBtn = transform.Find("NoButton").GetComponent<UIButton>();
		noBtn.GetComponent<UIEventListener>().OnTapDelegateList += onNo;
		noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onNo;
		cancelBtn = transform.Find("CloseButton").GetComponent<UIButton>();
		cancelBtn.GetComponent<UIEventListener>().OnTapDelegateList += onCancel;
		cancelBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onCancel;

		hide();
	}

	private void Update()
	{
		if (!isHiding()) {
			// Keeps the dialog one unit further along z than the camera, following it each frame
			// while visible.
			trackCamera();
		}
	}

	private void trackCamera()
	{
		Vector3 pos = Camera.main.transform.position;
		pos.z++;
		transform.position = pos;
	}

	public void show(string text, string yesBtnText, string noBtnText)
	{
		trackCamera();
		label.setText(text);
		yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(yesBtnText);
		noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(noBtnText);
		
		// Resetting result lets a reused dialog block its poller again.
		result = -1;
		show();
	}

	public override void show()
	{
		// The label renderer is switched together with the base show and hide.
		label.renderer.enabled = true;
		base.show();
	}
	
	public override void hide()
	{
		label.renderer.enabled = false;
		base.hide();
	}

	public void onYes(GameObject go)
	{
		result = yes;
		hide();
	}
	
	public void onNo(GameObject go)
	{
		result = no;
		hide();
	}

	public void onCancel(GameObject go)
	{
		result = cancel;
		hide();
	}
}
