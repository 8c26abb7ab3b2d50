using UnityEngine;

/// <summary>
/// The chat log: one text ("Content/Text") in a vertical scroll field, the content as tall as the
/// text. isBottom tells whether the newest line is in view; setting it true scrolls there, and
/// while it is true a new text keeps the view at the bottom.
/// </summary>
public class ChatScrollAdder : UIScrollFieldAdder
{
	private TextMeshEx text;
	private bool followBottom = true;

	public bool isBottom {
		get {
			if (content == null) {
				return true;
			}
			return content.transform.localPosition.y >= bottomOffset() - 0.05f;
		}
		set {
			followBottom = value;
			if (value && content != null) {
				scrollToBottom();
			}
		}
	}

	public override void initializingAdder()
	{
		base.initializingAdder();
		text = transform.Find("Content/Text").GetComponent<TextMeshEx>();
		text.setText(string.Empty);
		resize();
	}

	public void setText(string s)
	{
		// Keeps following the newest line only while the view was at the bottom.
		bool atBottom = followBottom || isBottom;
		text.setText(s);
		resize();
		if (atBottom) {
			scrollToBottom();
		}
		followBottom = false;
	}

	private float bottomOffset()
	{
		return Mathf.Max(0f, content.height - scrollField.height);
	}

	private void resize()
	{
		content.width = scrollField.width;
		Renderer r = text.GetComponent<Renderer>();
		float textHeight = r != null ? r.bounds.size.y : 0f;
		content.height = Mathf.Max(scrollField.height, padding.y + padding.w + textHeight);
	}

	private void scrollToBottom()
	{
		Vector3 p = content.transform.localPosition;
		p.y = bottomOffset();
		content.transform.localPosition = p;
	}
}
