using UnityEngine;

/// <summary>
/// A small ghost fire left where a raider fought. It floats in place; harvesting makes it fly up
/// to the collector and vanish (each one gives tribal experience, see SLGtribalManager).
/// </summary>
public class SLGghostfire : MonoBehaviour
{
	public float floatHeight = 0.15f;
	public float flyTime = 0.8f;
	protected Vector3 basePosition;
	protected bool harvesting;
	float timer;
	Vector3 flyFrom;

	public virtual void initialize()
	{
		basePosition = transform.position;
		timer = Random.Range(0f, Mathf.PI * 2f);
	}

	public virtual void harvest(GameObject collector)
	{
		if (harvesting)
			return;
		harvesting = true;
		flyFrom = transform.position;
		timer = 0f;
		SFXspeaker.play(gameObject, "ghostfire_harvest", 0.5f);
	}

	/// <summary>A tap on a fire harvests them all, the nearest to it first (SLGtribalManager pays them out).</summary>
	void OnMouseUp()
	{
		SLGgameManager game = SLGgameManager.getRuntime();
		SLGtribalManager tribal = game == null ? null : game.GetComponent<SLGtribalManager>();
		if (tribal != null && !harvesting)
			tribal.harvestAllGhostfire(transform.position.x);
	}

	protected virtual void Update()
	{
		timer += Time.deltaTime;
		if (!harvesting)
		{
			transform.position = basePosition + Vector3.up * Mathf.Sin(timer * 2f) * floatHeight;
			return;
		}
		Camera cam = Camera.main;
		// Flies up to the top of the view, where the status bar is.
		Vector3 to = cam != null ? new Vector3(cam.transform.position.x, cam.transform.position.y + cam.orthographicSize, flyFrom.z) : flyFrom + Vector3.up * 6f;
		transform.position = Vector3.Lerp(flyFrom, to, timer / flyTime);
		if (timer >= flyTime)
			Destroy(gameObject);
	}
}
