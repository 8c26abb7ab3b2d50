using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One soldier's icon in the battle's HP bar. It holds sixteen sprites, index = color × 4 + size
/// (colors green, yellow, orange, red by HP left; sizes xs, s, m, l), shows the one matching the
/// soldier's HP share and the size its creator gives it, and tells the creator when it is
/// destroyed.
/// </summary>
public class SoldierHPIcon : MonoBehaviour
{
	public int soldierID;
	/// <summary>
	/// 0 xs, 1 s, 2 m, 3 l.
	/// </summary>
	public int iconSize = 0;
	public VoidDelegate destroyDelegate;

	private List<Sprite> sprites = new List<Sprite>();
	private SpriteRenderer spriteRenderer;
	private float _soldierHp = 1f;

	/// <summary>
	/// Share of HP left, 0..1; setting it updates the sprite.
	/// </summary>
	public float soldierHp {
		get { return _soldierHp; }
		set {
			if (_soldierHp != value) {
				_soldierHp = value;
				setSoldierIcon();
			}
		}
	}

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void OnDestroy()
	{
		if (destroyDelegate != null) {
			destroyDelegate(gameObject);
		}
	}

	public void setSoldierHPIcons(List<Sprite> list)
	{
		sprites = new List<Sprite>(list);
	}

	public void setHP(float hp)
	{
		soldierHp = hp;
	}

	/// <summary>
	/// Green above 75 %, yellow above 50 %, orange above 25 %, red below.
	/// </summary>
	private int getColorIndex()
	{
		if (_soldierHp > 0.75f) {
			return 0;
		} else if (_soldierHp > 0.5f) {
			return 1;
		} else if (_soldierHp > 0.25f) {
			return 2;
		}
		return 3;
	}

	public void setSoldierIcon()
	{
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		int index = getColorIndex() * 4 + Mathf.Clamp(iconSize, 0, 3);
		if (spriteRenderer != null && index < sprites.Count) {
			spriteRenderer.sprite = sprites[index];
		}
	}

	public void show()
	{
		if (spriteRenderer != null) {
			spriteRenderer.enabled = true;
		}
		gameObject.SetActive(true);
	}

	public void hide()
	{
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		if (spriteRenderer != null) {
			spriteRenderer.enabled = false;
		}
	}
}
