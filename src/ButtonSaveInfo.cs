using LitJson;

/// <summary>
/// One button press recorded during a PvP battle, so a replay can press it again at the same
/// game frame: which button, the frame it was pressed at, and its value (e.g. how many soldiers
/// were sent).
/// </summary>
public class ButtonSaveInfo
{
	public enum ButtonSaveType
	{
		None = 0,
		Soldier01 = 1,
		Soldier02 = 2,
		DinoSkill = 3,
		BattleItem = 4,
		AISwitch = 5,
		Retreat = 6
	}

	public ButtonSaveType buttonType;
	public int buttonPressTime;
	public int buttonValueCount;

	public ButtonSaveInfo(ButtonSaveType buttonType, int buttonPressTime, int buttonValueCount)
	{
		this.buttonType = buttonType;
		this.buttonPressTime = buttonPressTime;
		this.buttonValueCount = buttonValueCount;
	}

	/// <summary>
	/// The short-key form ReplayInfoObject also reads.
	/// </summary>
	public JsonData toJsonData()
	{
		JsonData json = new JsonData();
		json["bType"] = (int)buttonType;
		json["bPT"] = buttonPressTime;
		json["bV"] = buttonValueCount;
		return json;
	}
}
