using UnityEngine;

/// <summary>Dirt on the ground or a fire on a house left by a raid; harvesting fades it out and removes it.</summary>
public class SLGfireAndDirt : MonoBehaviour
{
	public float fadeTime = 0.5f;
	bool harvesting;
	float timer;
	SpriteRenderer[] renderers;

	public void harvest(GameObject collector)
	{
		if (harvesting)
			return;
		harvesting = true;
		renderers = GetComponentsInChildren<SpriteRenderer>();
	}

	void Update()
	{
		if (!harvesting)
			return;
		timer += Time.deltaTime;
		float a = Mathf.Clamp01(1f - timer / fadeTime);
		foreach (SpriteRenderer sr in renderers)
		{
			Color c = sr.color;
			c.a = a;
			sr.color = c;
		}
		if (timer >= fadeTime)
			Destroy(gameObject);
	}
}
