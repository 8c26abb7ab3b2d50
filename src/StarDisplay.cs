using UnityEngine;

/// <summary>
/// A row of star icons: the dino's own stars lit, then the stars its evolution can still reach
/// greyed. Children named Star0, Star1 ... are the icons, left to right.
/// </summary>
public class StarDisplay : UIComponent
{
	public Color litColor = Color.white;
	public Color unlitColor = new Color(0.3f, 0.3f, 0.3f, 1f);

	private SpriteRenderer[] stars;

	void findStars()
	{
		if (stars != null)
			return;
		int count = 0;
		while (transform.Find("Star" + count) != null)
			count++;
		stars = new SpriteRenderer[count];
		for (int i = 0; i < count; i++)
			stars[i] = transform.Find("Star" + i).GetComponent<SpriteRenderer>();
	}

	/// <summary>Lights the first star icons and greys the next evolvable ones; the rest are hidden.</summary>
	public void show(int star, int evolvable)
	{
		findStars();
		for (int i = 0; i < stars.Length; i++)
		{
			if (i < star)
			{
				stars[i].enabled = true;
				stars[i].color = litColor;
			}
			else if (i < star + evolvable)
			{
				stars[i].enabled = true;
				stars[i].color = unlitColor;
			}
			else
			{
				stars[i].enabled = false;
			}
		}
		base.show();
	}

	public override void hide()
	{
		findStars();
		foreach (SpriteRenderer s in stars)
			s.enabled = false;
		base.hide();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea = new Vector4())
	{
		findStars();
		foreach (SpriteRenderer s in stars)
		{
			UIComponent c = s.GetComponent<UIComponent>();
			if (c != null)
				c.setCutoff(_cutoff, _cutoffArea);
		}
		base.setCutoff(_cutoff, _cutoffArea);
	}
}
