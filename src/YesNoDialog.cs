/*
 * Shows a question with two buttons and keeps the answer in result. show(text, yes, no) sets the
 * three labels, puts result back to -1 and displays the dialog at the main camera, and Update
 * keeps it there while it is visible. A tap or press end on either button stores 1 or 0 and hides
 * it.
 */
using UnityEngine;

/// <summary>
/// Two-way dialog. result is -1 while open, then yes (1) or no (0).
/// </summary>
public class YesNoDialog: UIDialog
{
	private TextMeshEx label;
	private UIButton yesBtn;
	private UIButton noBtn;

	public const int yes = 1;
	public const int no = 0;

	public int result = -1;

	public override void initialize()
	{
		label = transform.Find("Label").GetComponent<TextMeshEx>();
		yesBtn = transform.Find("YesButton").GetComponent<UIButton>();
		yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += onYes;
		yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onYes;
		noBtn = transform.Find("NoButton").GetComponent<UIButton>();
		noBtn.GetComponent<UIEventListener>().OnTapDelegateList += onNo;
		noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onNo;

		// Starts hidden, so it appears only through show.
		hide();
	}

	private void Update()
	{
		if (!isHiding()) {
			trackCamera();
		}
	}

	private void trackCamera()
	{
		Vector3 pos = Camera.main.transform.position;
		// Keeps the camera's x and y, one unit further along z.
		pos.z++;
		transform.position = pos;
	}

	public void show(string text, string yesBtnText, string noBtnText)
	{
		trackCamera();
		label.setText(text);
		yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(yesBtnText);
		noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(noBtnText);

		// Clears the last answer so it is not read as this question's.
		result = -1;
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
}
