using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sky of a background. After a raid the sky turns blood red (startBloodySkyAnim) and fades
/// back to its own colours when the ghost fires are gone (resetBloodySkyAnim).
/// </summary>
public class DayNight : MonoBehaviour
{
	public Color bloodyColor = new Color(0.8f, 0.25f, 0.2f, 1f);
	public float fadeTime = 1.5f;
	SpriteRenderer[] skies;
	Dictionary<SpriteRenderer, Color> normalColors = new Dictionary<SpriteRenderer, Color>();
	float blend;
	float target;

	void Awake()
	{
		skies = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sr in skies)
			normalColors[sr] = sr.color;
	}

	public void startBloodySkyAnim()
	{
		target = 1f;
	}

	public void resetBloodySkyAnim()
	{
		target = 0f;
	}

	public bool isBloody
	{
		get { return target > 0f; }
	}

	void Update()
	{
		if (Mathf.Approximately(blend, target))
			return;
		blend = Mathf.MoveTowards(blend, target, Time.deltaTime / fadeTime);
		foreach (SpriteRenderer sr in skies)
		{
			if (sr != null)
				sr.color = Color.Lerp(normalColors[sr], bloodyColor * normalColors[sr], blend);
		}
	}
}
