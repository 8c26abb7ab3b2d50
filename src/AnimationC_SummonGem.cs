using UnityEngine;

/// <summary>
/// A summon gem dropped in battle; its type picks the gem's look (gemSprites[type - 1]).
/// </summary>
public class AnimationC_SummonGem : MonoBehaviour
{
	public Sprite[] gemSprites = new Sprite[0];
	public int summonGemType { get; private set; }

	public void setSummonGemType(int type)
	{
		summonGemType = type;
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null && type >= 1 && type <= gemSprites.Length) {
			spriteRenderer.sprite = gemSprites[type - 1];
		}
	}
}
