using UnityEngine;

/// <summary>
/// The dialog of a tower: its title (the house's name and level), the number of people living
/// there and its defense page (towerEditPage). "ButtonCancel" leaves it through the parent
/// HouseDialogs; "ButtonUpgrade" asks it to raise the tower a level.
/// </summary>
public class TowerEditDialog : UIDialog
{
	private DatabaseManager dbManager;
	private HouseDialogs houseDialogs;

	public TowerEditPage towerEditPage;
	public TextMeshEx titleLabel;
	public TextMeshEx peopleCountLabel;

	public override void initialize()
	{
		base.initialize();
		dbManager = DatabaseManager.getRuntime();
		houseDialogs = transform.parent != null ? transform.parent.GetComponent<HouseDialogs>() : null;
		Transform cancel = transform.Find("ButtonCancel");
		if (cancel != null && houseDialogs != null)
		{
			UIEventListener el = cancel.GetComponent<UIEventListener>();
			el.OnTapDelegateList += houseDialogs.exit.turnOn;
			el.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		}
		Transform upgrade = transform.Find("ButtonUpgrade");
		if (upgrade != null && houseDialogs != null)
		{
			UIEventListener el = upgrade.GetComponent<UIEventListener>();
			el.OnTapDelegateList += houseDialogs.upgrade.turnOn;
			el.OnPressEndDelegateList += houseDialogs.upgrade.turnOn;
		}
		hide();
	}

	public override void show()
	{
		base.show();
		updateInfo();
	}

	/// <summary>Shows the tower's name, level and residents again and redraws the villager cards.</summary>
	public void updateInfo()
	{
		Tower tower = currentTower;
		if (tower == null)
			return;
		if (titleLabel != null)
			titleLabel.setText(dbManager.localeString("houses", tower.type, "name") + " Lv." + tower.level);
		if (peopleCountLabel != null)
			peopleCountLabel.setText(tower.peopleInHouse.Count + "/" + tower.maxCapacity);
		if (towerEditPage != null && !towerEditPage.isHiding())
			towerEditPage.peopleInTowerScrollAdder.updateInfo();
	}

	/// <summary>The tower the page was set to.</summary>
	Tower currentTower
	{
		get { return towerEditPage != null ? towerEditPage.currentTower : null; }
	}
}
