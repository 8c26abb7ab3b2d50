using UnityEngine;

/// <summary>
/// Left and right buttons that step from the open guild building's dialog to its neighbour's,
/// among the buildings that have a dialog (the recruit center, the guild skills, the altar and the hall), as the village's
/// HouseNaviBar does for houses.
/// </summary>
public class GuildHouseNaviBar : MonoBehaviour
{
	private static readonly GuildDialogs.GuildDialogEntry[] buildings = {
		GuildDialogs.GuildDialogEntry.recruit,
		GuildDialogs.GuildDialogEntry.guildSkill,
		GuildDialogs.GuildDialogEntry.altar,
		GuildDialogs.GuildDialogEntry.hall
	};

	public UIScreenButton leftBtn;
	public UIScreenButton rightBtn;

	private GuildDialogs guildDialogs;
	private WindowManager windowManager;
	private int current = -1;

	public void initialize(GuildDialogs guildDialogs, WindowManager windowManager)
	{
		this.guildDialogs = guildDialogs;
		this.windowManager = windowManager;

		leftBtn.transform.position = windowManager.left.position + new Vector3(0, -1, -2);
		leftBtn.target = transform;
		leftBtn.methodName = "moveToLeft";

		rightBtn.transform.position = windowManager.right.position + new Vector3(0, -1, -2);
		rightBtn.target = transform;
		rightBtn.methodName = "moveToRight";

		hide();
	}

	/// <summary>Shows the buttons that have a building on their side of the given entry.</summary>
	public void show(int entry)
	{
		current = System.Array.IndexOf(buildings, (GuildDialogs.GuildDialogEntry)entry);
		if (current < 0) {
			hide();
			return;
		}
		if (current > 0) {
			leftBtn.show();
		} else {
			leftBtn.hide();
		}
		if (current < buildings.Length - 1) {
			rightBtn.show();
		} else {
			rightBtn.hide();
		}
	}

	public void hide()
	{
		leftBtn.hide();
		rightBtn.hide();
	}

	/// <summary>Puts the neighbour under the open dialog and goes back to it.</summary>
	public void moveToLeft()
	{
		if (current > 0) {
			windowManager.insert("guildDialogs", buildings[current - 1]);
			guildDialogs.back.turnOn();
		}
	}

	public void moveToRight()
	{
		if (current >= 0 && current < buildings.Length - 1) {
			windowManager.insert("guildDialogs", buildings[current + 1]);
			guildDialogs.back.turnOn();
		}
	}
}
