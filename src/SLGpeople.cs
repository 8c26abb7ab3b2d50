using UnityEngine;

/// <summary>
/// The village behaviour of a villager figure: it rides on the Villager, walks (SLGwalker), talks
/// (SLGtalker), can be dragged to a house (SLGdrager) and follows its AI behaviours (AIcontroller).
/// Tapping it makes it gossip.
/// </summary>
public class SLGpeople : MonoBehaviour
{
	public Villager villager;
	public AIcontroller aiCtrl;
	public SLGwalker slgWalker;
	public SLGtalker slgTalker;
	public SLGdrager slgDrager;
	public TribalManager tribalManager;
	int gossipCounter;

	public void initialize(Villager villager, TribalManager tribalManager)
	{
		this.villager = villager;
		this.tribalManager = tribalManager;
		villager.slgPeople = this;
		if (transform.parent != villager.transform)
		{
			transform.parent = villager.transform;
			transform.localPosition = Vector3.zero;
		}

		aiCtrl = getOrAdd<AIcontroller>();
		slgWalker = getOrAdd<SLGwalker>();
		slgTalker = getOrAdd<SLGtalker>();
		slgDrager = getOrAdd<SLGdrager>();
		aiCtrl.initialize(this);
		slgWalker.initialize(villager);
		slgDrager.initialize(this);

		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null)
			listener.OnTapDelegateList += startGossiping;
	}

	T getOrAdd<T>() where T : Component
	{
		T c = GetComponent<T>();
		return c != null ? c : gameObject.AddComponent<T>();
	}

	/// <summary>Says the next line of the gossip for what the villager is doing.</summary>
	public void startGossiping(GameObject go)
	{
		DatabaseManager dbm = DatabaseManager.getRuntime();
		gossipCounter += Random.Range(1, 3);
		string[] lines = dbm.getGossipingGroup("AIhint(" + aiCtrl.getCurrentAIname() + ")", gossipCounter);
		if (lines == null || lines.Length == 0)
			return;
		SLGpeopleManager manager = tribalManager != null ? tribalManager.GetComponent<SLGpeopleManager>() : null;
		if (manager != null)
			manager.startGossiping(this, lines[0]);
		else
			slgTalker.say("say:" + lines[0], 2.5f);
	}

	public void destroy()
	{
		slgTalker.clear();
		Destroy(gameObject);
	}
}
