using UnityEngine;

/// <summary>
/// The big ghost fire of a raid: it carries the raider's picture (a social network image or the
/// raiding dino's icon) and its kind (1 for a raid the tribe lost, 2 otherwise). Harvesting it
/// also gives the sky back its colours.
/// </summary>
public class SLGBigGhostFire : SLGghostfire
{
	public SpriteRenderer imageRenderer;
	public int kind { get; private set; }
	public Vector3 fbImageScale = new Vector3(0.6f, 0.6f, 1f);
	public Vector3 iconScale = Vector3.one;

	public void initialize(int kind)
	{
		base.initialize();
		this.kind = kind;
		if (imageRenderer == null && transform.Find("Image") != null)
			imageRenderer = transform.Find("Image").GetComponent<SpriteRenderer>();
		Transform lost = transform.Find("Lost");
		if (lost != null)
			lost.gameObject.SetActive(kind == 1);
	}

	public void setImageSizeHaveFBImage(bool isFBImage)
	{
		if (imageRenderer != null)
			imageRenderer.transform.localScale = isFBImage ? fbImageScale : iconScale;
	}

	public void setFBImage(Sprite sprite)
	{
		if (imageRenderer != null)
			imageRenderer.sprite = sprite;
	}

	public override void harvest(GameObject collector)
	{
		if (harvesting)
			return;
		TribalManager tm = collector != null ? collector.GetComponent<TribalManager>() : null;
		if (tm != null && tm.background != null && tm.background.GetComponent<DayNight>() != null)
			tm.background.GetComponent<DayNight>().resetBloodySkyAnim();
		base.harvest(collector);
	}
}
