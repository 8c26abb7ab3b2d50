using UnityEngine;

/// <summary>
/// One villager card in a production house's list: a PeopleInfoDisplay plus where the villager
/// works now. Dragging the villager out of the card starts a drag on the production page; a
/// villager already at work shows a "working" mark until switchToIdle.
/// </summary>
public class LaborInfoDisplay : UIIcon
{
	public PeopleInfoDisplay infoDisplay { get; private set; }
	public UIIcon workingMark;
	ProduceEditPage editPage;
	int workingArea = -1;

	public void initialize(ProduceEditPage editPage)
	{
		this.editPage = editPage;
		infoDisplay = PeopleInfoDisplay.Create(null, PeopleInfoDisplay.Type.Simple, PeopleInfoDisplay.DataType.People);
		infoDisplay.transform.parent = transform;
		infoDisplay.transform.localPosition = Vector3.zero;
		addChild(infoDisplay);
		if (infoDisplay.simpleVillagerEventListener != null)
			infoDisplay.simpleVillagerEventListener.OnDragStartDelegateList += startDrag;
		hide();
	}

	void startDrag(GameObject go, Vector2 delta)
	{
		People people = infoDisplay.getPeople();
		if (people == null || workingArea >= 0)
			return;
		editPage.startDraggingVillager(this);
		infoDisplay.hideVillager();
	}

	public People getPeople()
	{
		return infoDisplay.getPeople();
	}

	/// <summary>workingArea is the production the villager works at, -1 for none.</summary>
	public void setPeople(People people, int workingArea)
	{
		this.workingArea = workingArea;
		infoDisplay.setPeople(people);
		updateWorkingMark();
	}

	void updateWorkingMark()
	{
		if (workingMark == null)
			return;
		if (workingArea >= 0)
			workingMark.show();
		else
			workingMark.hide();
	}

	public void setDataType(PeopleInfoDisplay.DataType dataType)
	{
		infoDisplay.setDataType(dataType);
	}

	public void setDisplayType(PeopleInfoDisplay.Type type)
	{
		infoDisplay.setType(type);
	}

	public float getDisplayWidth()
	{
		return infoDisplay.getDisplayWidth();
	}

	public void setUnlockInfo(int requiredTribalLv, int wood, int requiredWood, int stone, int requiredStone, int soulgemCost)
	{
		infoDisplay.setUnlockInfo(requiredTribalLv, wood, requiredWood, stone, requiredStone, soulgemCost);
	}

	/// <summary>The villager is back in the list, free to work again.</summary>
	public void switchToIdle()
	{
		workingArea = -1;
		updateWorkingMark();
		infoDisplay.showVillager();
	}
}
