using UnityEngine;

/// <summary>
/// Lets the player pick a villager up and drop it on a house to move it in. While held, the figure
/// follows the pointer along the ground and the house under it glows; dropping it on a house asks
/// SLGHouseManager to move the villager there. dragLock keeps a villager from being picked up.
/// </summary>
public class SLGdrager : MonoBehaviour
{
	public bool dragLock;
	SLGpeople people;
	bool dragging;
	Vector3 startPosition;

	public bool isDragging
	{
		get { return dragging; }
	}

	public void initialize(SLGpeople people)
	{
		this.people = people;
		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null)
			listener.OnDragStartDelegateList += onDragStart;
	}

	void onDragStart(GameObject go, Vector2 delta)
	{
		if (dragLock || people == null || people.tribalManager == null)
			return;
		dragging = true;
		startPosition = people.villager.transform.position;
		people.slgWalker.stop();
		// The camera stays still while a villager is carried.
		CameraControl.getRuntime().mouseLock = true;
	}

	float pointerX()
	{
		Camera cam = Camera.main;
		if (cam == null)
			return people.villager.transform.position.x;
		return cam.ScreenToWorldPoint(Input.mousePosition).x;
	}

	House houseAt(float x)
	{
		HouseManager houseManager = people.tribalManager.houseManager;
		House best = null;
		float bestDistance = HouseManager.landWidth * 0.5f;
		foreach (House house in houseManager.livingPlaces)
		{
			if (house == null)
				continue;
			float d = Mathf.Abs(house.getDoorPosition().x - x);
			if (d < bestDistance)
			{
				best = house;
				bestDistance = d;
			}
		}
		return best;
	}

	void Update()
	{
		if (!dragging)
			return;
		SLGHouseManager slgHouseManager = people.tribalManager.GetComponent<SLGHouseManager>();
		float x = pointerX();
		Transform body = people.villager.transform;
		body.position = new Vector3(x, startPosition.y + 0.3f, startPosition.z);
		House target = houseAt(x);
		if (slgHouseManager != null)
		{
			slgHouseManager.turnOffGlows();
			if (target != null)
				slgHouseManager.turnOnGlow(target.positionID);
		}
		if (!Input.GetMouseButton(0))
		{
			dragging = false;
			CameraControl.getRuntime().mouseLock = false;
			body.position = new Vector3(x, startPosition.y, startPosition.z);
			if (slgHouseManager != null)
			{
				slgHouseManager.turnOffGlows();
				if (target != null)
					dropInto(slgHouseManager, target);
			}
		}
	}

	/// <summary>
	/// A villager moves only into a house of its kind. A newcomer dropped on such a house joins the
	/// tribe when there is room; when the house is full the comparison dialog opens so another
	/// villager can make room.
	/// </summary>
	void dropInto(SLGHouseManager slgHouseManager, House target)
	{
		People data = people.villager.data;
		if (target.type != (int)data.livesIn)
			return;
		SLGpeopleManager slgPeopleManager = people.tribalManager.GetComponent<SLGpeopleManager>();
		bool isNewcomer = slgPeopleManager != null && slgPeopleManager.newPeople == people.villager;
		if (!isNewcomer)
		{
			slgHouseManager.movePeople(data, target);
			return;
		}
		if (target.isInConstruction || target.peopleInHouse.Count >= target.maxCapacity)
		{
			WindowManager.getRuntime().open("houseDialogs", people.villager);
			return;
		}
		slgPeopleManager.addPeople(data);
		// From now on the newcomer is one of the villagers walking the village.
		slgPeopleManager.peopleInTribe.Add(people.villager);
		slgHouseManager.movePeople(data, target, true);
		DatabaseManager dbm = DatabaseManager.getRuntime();
		StartCoroutine(dbm.peopleChangeHouse(data, target.id, null));
		slgPeopleManager.moveInPeopleDone.turnOn();
	}
}
