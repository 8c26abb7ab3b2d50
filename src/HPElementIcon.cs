/*
 * Shows the element's sprite, taken from elementSprites by the element's number or else loaded by
 * name from Resources, and hides the renderer for none.
 */
using UnityEngine;

namespace Entities
{
	/// <summary>The element mark beside a tower's health bar.</summary>
	public class HPElementIcon : MonoBehaviour
	{
		public Sprite[] elementSprites;

		public void init(Element element)
		{
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr == null)
				return;
			int i = (int)element;
			if (elementSprites != null && i < elementSprites.Length)
				sr.sprite = elementSprites[i];
			else
				sr.sprite = Resources.Load<Sprite>("PVP/Textures/Element_" + element);
			sr.enabled = element != Element.none;
		}
	}
}
