using UnityEngine;

/// <summary>
/// A villager figure working inside a UI window (a production slot, the avatar test): the figure
/// dressed for UI, clipped to the window and hidden with it.
/// </summary>
public class UIWorker : UIComponent
{
	public const string prefabPath = "People/UIWorker";

	public Villager villager { get; private set; }

	/// <summary>Makes a worker for a villager of a country from the prefab.</summary>
	public static UIWorker create(People people, int country)
	{
		GameObject go = Instantiate(Resources.Load<GameObject>(prefabPath));
		UIWorker worker = go.GetComponent<UIWorker>();
		if (worker == null)
			worker = go.AddComponent<UIWorker>();
		worker.villager = go.GetComponentInChildren<Villager>();
		if (worker.villager == null)
			worker.villager = go.AddComponent<Villager>();
		worker.villager.initialize(people, country, true);
		return worker;
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea = new Vector4())
	{
		base.setCutoff(_cutoff, _cutoffArea);
		if (villager != null)
			villager.setCutoff(_cutoff, _cutoffArea);
	}

	public override void show()
	{
		base.show();
		if (villager != null && villager.sAnim != null)
			villager.sAnim.GetComponent<Renderer>().enabled = true;
	}

	public override void hide()
	{
		base.hide();
		if (villager != null && villager.sAnim != null)
			villager.sAnim.GetComponent<Renderer>().enabled = false;
	}
}
