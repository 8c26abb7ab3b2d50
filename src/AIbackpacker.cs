using UnityEngine;

/// <summary>
/// A friend's villager who came through the back door because of a help mail: it queues at its
/// anchor of the back door, showing the event it came to help with. Each welcome (proceed) moves
/// the queue up one place; the one at the front walks into the village and is done.
/// Arguments: the Backdoor, its place in the queue, the sender's name, the tribal event type.
/// </summary>
public class AIbackpacker : AIcontroller.AI
{
	Backdoor backdoor;
	int place;
	string senderName;
	int eventType;
	bool leaving;

	public override void begin()
	{
		backdoor = arg<Backdoor>(0, null);
		place = arg<int>(1, 0);
		senderName = arg<string>(2, string.Empty);
		eventType = arg<int>(3, -1);
		people.villager.attachRandomBackpack();
		walkToPlace();
		DatabaseManager dbm = DatabaseManager.getRuntime();
		string line = string.Format(dbm.localeString("dialogs", "mail", "helpEvent", ((SLGtribalManager.TribalEventType)eventType).ToString()), senderName);
		people.slgTalker.say("say:" + line, -1f);
	}

	void walkToPlace()
	{
		if (backdoor != null && place < backdoor.anchors.Length)
			people.slgWalker.setTarget(backdoor.anchors[place].position.x);
	}

	/// <summary>True while walking to its place or into the village.</summary>
	public bool isAnimating()
	{
		return !people.slgWalker.isReachTarget;
	}

	/// <summary>Moves one place up; the front one is welcomed and walks into the village.</summary>
	public void proceed()
	{
		if (place == 0)
		{
			leaving = true;
			people.slgTalker.clear();
			float homeX = people.villager.transform.position.x - HouseManager.landWidth * 2f;
			House home = people.tribalManager.houseManager.getHouseByPeople(people.villager.data.id);
			if (home != null)
				homeX = home.getDoorPosition().x;
			people.slgWalker.setTarget(homeX);
			return;
		}
		place--;
		walkToPlace();
	}

	public override void proceedAI()
	{
		if (leaving && people.slgWalker.isReachTarget)
			finish();
	}

	public override void end()
	{
		people.slgTalker.clear();
		people.villager.detachAccessory("Backpack_01");
		people.villager.detachAccessory("Backpack_02");
	}
}
