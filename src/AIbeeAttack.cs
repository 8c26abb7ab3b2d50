using UnityEngine;

/// <summary>
/// Tribal event "beeAttack": a bee chases a villager. The bee reports its arrival (beeArrive); the
/// player's first tap on it accepts the mission (acceptMission), the second drives it off
/// (beeLeave), which completes the event. See AItribalEvent.
/// </summary>
public class AIbeeAttack : AItribalEvent
{
	public CoroutineUtility.Trigger beeArrive = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger acceptMission = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger beeLeave = new CoroutineUtility.Trigger();
	bool panicking;

	public static SLGpeople startEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward)
	{
		return issue<AIbeeAttack>(slgTribalManager, slgPeopleManager, reward);
	}

	protected override SLGtribalManager.TribalEventType eventType
	{
		get { return SLGtribalManager.TribalEventType.beeAttack; }
	}

	public override void begin()
	{
		base.begin();
		people.slgTalker.clear();
		Transform beePrefab = Resources.Load<Transform>("Tribe/Bee");
		if (beePrefab == null)
		{
			Debug.LogWarning("AIbeeAttack: no Tribe/Bee");
			return;
		}
		Vector3 from = CameraControl.nearestOffscreenPosition(people.transform.position + Vector3.up * 2f, 1f);
		Transform bee = Instantiate(beePrefab, from, Quaternion.identity);
		bee.GetComponent<Bee>().initialize(people);
	}

	/// <summary>Taps on the villager do nothing here; the bee takes them.</summary>
	protected override void onTap(GameObject go)
	{
	}

	public override void proceedAI()
	{
		DatabaseManager dbm = DatabaseManager.getRuntime();
		if (!panicking && beeArrive.isOn())
		{
			panicking = true;
			people.slgTalker.say("say:" + dbm.localeString("tribalEvent", eventType.ToString(), "ask"), -1f);
		}
		if (!accepted && beeLeave.isOn())
		{
			accepted = true;
			complete();
		}
	}
}
