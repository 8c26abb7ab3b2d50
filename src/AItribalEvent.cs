using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A random village event a villager asks the player's help with (a lost dog, a thief, a fight
/// ...). The issuer stops, shows the event's request over its head and waits; when the player taps
/// it, the event is done: SLGtribalManager.completeEvent reports it and the reward is given.
/// Each event is a subclass named after it; startEvent picks the issuer and gives it the behaviour.
/// Arguments: the SLGtribalManager, the offered reward.
/// </summary>
public abstract class AItribalEvent : AIcontroller.AI
{
	protected SLGtribalManager slgTribalManager;
	protected OneShotMerchant reward;
	protected bool accepted;

	/// <summary>An event can start when there is a reward to give and a villager free to ask.</summary>
	public static bool isBootable(OneShotMerchant reward, SLGpeopleManager slgPeopleManager, SocialHub socialHub)
	{
		return reward != null && pickIssuer(slgPeopleManager) != null;
	}

	/// <summary>A villager walking in the village who is not arriving, leaving or queuing.</summary>
	protected static SLGpeople pickIssuer(SLGpeopleManager slgPeopleManager)
	{
		List<SLGpeople> candidates = new List<SLGpeople>();
		foreach (Villager v in slgPeopleManager.peopleInTribe)
		{
			if (v == null || v.slgPeople == null)
				continue;
			string ai = v.slgPeople.aiCtrl.getCurrentAIname();
			if (ai == "AIfadein" || ai == "AIfadeout" || ai == "AIbackpacker" || ai.StartsWith("AI") && v.slgPeople.aiCtrl.getCurrentAI() is AItribalEvent)
				continue;
			candidates.Add(v.slgPeople);
		}
		if (candidates.Count == 0)
			return null;
		return candidates[Random.Range(0, candidates.Count)];
	}

	/// <summary>Gives the event behaviour T to a free villager; null when there is none.</summary>
	protected static SLGpeople issue<T>(SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward) where T : AItribalEvent
	{
		SLGpeople issuer = pickIssuer(slgPeopleManager);
		if (issuer == null)
			return null;
		issuer.aiCtrl.setAI(typeof(T).Name, -1f, slgTribalManager, reward);
		return issuer;
	}

	/// <summary>The event's name as the locale and the server know it.</summary>
	protected abstract SLGtribalManager.TribalEventType eventType { get; }

	public override void begin()
	{
		slgTribalManager = arg<SLGtribalManager>(0, null);
		reward = arg<OneShotMerchant>(1, null);
		people.slgWalker.stop();
		DatabaseManager dbm = DatabaseManager.getRuntime();
		people.slgTalker.say("say:" + dbm.localeString("tribalEvent", eventType.ToString(), "ask"), -1f);
		UIEventListener listener = people.GetComponent<UIEventListener>();
		if (listener != null)
			listener.OnTapDelegateList += onTap;
	}

	protected virtual void onTap(GameObject go)
	{
		if (accepted)
			return;
		accepted = true;
		complete();
	}

	/// <summary>Reports the event done, thanks the player and ends the behaviour.</summary>
	protected void complete()
	{
		DatabaseManager dbm = DatabaseManager.getRuntime();
		if (slgTribalManager != null && slgTribalManager.currentEventReward != null)
			slgTribalManager.completeEvent(-1, true, reward != null ? reward.itemID : -1);
		people.slgTalker.say("say:" + dbm.localeString("tribalEvent", eventType.ToString(), "thanks"), 2.5f);
		finish();
	}

	public override void end()
	{
		UIEventListener listener = people.GetComponent<UIEventListener>();
		if (listener != null)
			listener.OnTapDelegateList -= onTap;
	}
}
