using UnityEngine;

/// <summary>
/// One picture on the raid mini map (a house slot, the dino or a cap of the strip). It slides to
/// targetX; once deleteSelf is set it shrinks away, tells the creator (houseIconDeleteDeleget) and
/// is removed.
/// </summary>
public class HouseMiniMapIcon : MonoBehaviour
{
	public float slideSpeed = 4f;
	public float shrinkTime = 0.25f;
	public HouseType hoseType;
	public int houseID = -1;
	public float targetX;
	public bool deleteSelf;
	SpriteRenderer spriteRenderer;
	float shrinkTimer;

	SpriteRenderer sr
	{
		get
		{
			if (spriteRenderer == null)
				spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			return spriteRenderer;
		}
	}

	/// <summary>The icon's width in its parent's units.</summary>
	public float width
	{
		get
		{
			if (sr == null || sr.sprite == null)
				return 0f;
			return sr.sprite.bounds.size.x * Mathf.Abs(sr.transform.localScale.x);
		}
	}

	public void setHouseIcon(Sprite sprite, Color color)
	{
		if (sr == null)
			return;
		sr.sprite = sprite;
		sr.color = color;
	}

	void Start()
	{
		targetX = transform.localPosition.x;
	}

	void Update()
	{
		Vector3 p = transform.localPosition;
		if (!Mathf.Approximately(p.x, targetX))
		{
			p.x = Mathf.MoveTowards(p.x, targetX, slideSpeed * Time.deltaTime);
			transform.localPosition = p;
		}
		if (!deleteSelf)
			return;
		shrinkTimer += Time.deltaTime;
		float s = Mathf.Clamp01(1f - shrinkTimer / shrinkTime);
		transform.localScale = new Vector3(s, s, 1f);
		if (shrinkTimer >= shrinkTime)
		{
			deleteSelf = false;
			if (transform.parent != null)
				transform.parent.SendMessage("houseIconDeleteDeleget", gameObject, SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}
}
