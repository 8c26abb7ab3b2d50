using UnityEngine;

/// <summary>
/// A newcomer: it rides in on the Maiasaura and waits at the stop sign with a bubble asking for a
/// home until the player drags it into a house (SLGdrager adds it to peopleInTribe). Argument: its
/// place in the VIP queue.
/// </summary>
public class AIenterTribe : AIcontroller.AI
{
	int vipSequenceSize;
	bool arrived;

	public override void begin()
	{
		vipSequenceSize = arg<int>(0, 0);
	}

	public override void proceedAI()
	{
		SLGpeopleManager manager = people.tribalManager.GetComponent<SLGpeopleManager>();
		if (!arrived)
		{
			Transform stopSign = people.tribalManager.houseManager.stopSign.transform;
			if (Mathf.Abs(people.villager.transform.position.x - (stopSign.position.x - 0.76f)) < 0.05f)
			{
				arrived = true;
				DatabaseManager dbm = DatabaseManager.getRuntime();
				string key = vipSequenceSize > 0 ? "newcomerVip" : "newcomer";
				people.slgTalker.say("say:" + dbm.localeString("gossip", key), -1f);
			}
		}
		// Moved in: SLGdrager adds it to the villagers walking the village. (moveInPeopleDone is
		// one-shot and the manager's moveInPeople waits on it, which may see it first.)
		if (manager != null && manager.peopleInTribe.Contains(people.villager))
			finish();
	}

	public override void end()
	{
		people.slgTalker.clear();
		if (people.aiCtrl.queuedCount == 0)
			people.aiCtrl.addAI("AIwander");
	}
}
