using UnityEngine;

/// <summary>
/// A villager's stamina at a production slot: a bar and the figures "now/max". stamina is the
/// animated number of the figure.
/// </summary>
public class StaminaDisplay : UIIcon
{
	public NumberAddAnimation stamina;
	public UIProgressBar bar;
	public TextMeshEx maxLabel;

	public void initialize()
	{
		if (stamina == null)
			stamina = GetComponentInChildren<NumberAddAnimation>();
		if (bar == null)
			bar = GetComponentInChildren<UIProgressBar>();
	}

	public void setStamina(int current, int max)
	{
		show();
		if (stamina != null)
			stamina.init(current);
		if (maxLabel != null)
			maxLabel.setText("/" + max);
		if (bar != null)
			bar.percent = max > 0 ? (float)current / max : 0f;
	}
}
