/*
 * A scrollable message dialog. open sets the text, sizes the scroll area, shows itself and can add
 * a bounce with a sound, and the close button hides it.
 */
using UnityEngine;

public class TextInfoDialog : UIDialog
{
	// UI
	public TextMeshEx		textField;
	public UIEventListener	closeBtn;
	public UIScrollField	scrollField;
	
	public TextInfoDialog()
	{
	}
	
	public override void initialize()
	{
		closeBtn.OnTapDelegateList 		+= close;
		closeBtn.OnPressEndDelegateList	+= close;

		hide();
	}

	public void open(bool animated, string message)
	{
		// UI
		textField.setText(message);
		// The content height is the text height plus 0.2, but never less than the visible field
		// height.
		scrollField.scrollContent.height = Mathf.Max(textField.GetComponent<Renderer>().bounds.size.y + 0.2f, scrollField.height);

		show();

		// animation
		if (animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	private void close(GameObject obj)
	{
		close ();
	}

	public void close()
	{
		hide ();
	}
}
