using UnityEngine;

/// <summary>A small bubble with a text (an ability or profession name) shown next to what was pressed.</summary>
public class AbilityInfo : UIIcon
{
	public TextMeshEx label;

	public void initialize()
	{
		if (label == null)
			label = GetComponentInChildren<TextMeshEx>();
		hide();
	}

	public void show(string text, Vector3 position)
	{
		if (label != null)
			label.setText(text);
		transform.position = new Vector3(position.x, position.y, transform.position.z);
		show();
	}
}
