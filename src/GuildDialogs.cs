using System.Collections;
using UnityEngine;

/// <summary>
/// The guild scene's dialogs: the guild hall, the recruit center, the skill buildings, the temple's
/// altar and the guild ranking. Each runs as a flow that ends on next, back, exit or leaveGuild; endControlFlow then
/// moves the window stack the way the other dialog groups do. Only one flow runs at a time.
/// </summary>
public class GuildDialogs : DialogEntries
{
	/// <summary>
	/// The guild buildings come first, in the order of the scene from left to right, so that an
	/// entry's value is also its place for the building navigation bar.
	/// </summary>
	public enum GuildDialogEntry
	{
		recruit = 0,
		guildSkill = 1,
		altar = 2,
		ranking = 3,
		hall = 4
	}

	private GuildHallDialog _guildHallDialog;
	private GuildRecruitDialog _guildRecruitDialog;
	private GuildRankDialog _guildRankDialog;
	private GuildSkillDialog _guildSkillDialog;
	private GuildAltarDialog _guildAltarDialog;

	/// <summary>Dialogs are created under this object on first use and reused afterwards.</summary>
	public GuildHallDialog guildHallDialog {
		get {
			if (_guildHallDialog == null) {
				_guildHallDialog = UIDialog.create("UI/GuildDialog/GuildHallDialog", this, new Vector3(0f, -0.2f, -0.1f)) as GuildHallDialog;
			}
			return _guildHallDialog;
		}
	}

	public GuildRecruitDialog guildRecruitDialog {
		get {
			if (_guildRecruitDialog == null) {
				_guildRecruitDialog = UIDialog.create("UI/GuildDialog/GuildRecruitDialog", this, new Vector3(0f, -0.2f, -0.1f)) as GuildRecruitDialog;
			}
			return _guildRecruitDialog;
		}
	}

	public GuildRankDialog guildRankDialog {
		get {
			if (_guildRankDialog == null) {
				_guildRankDialog = UIDialog.create("UI/GuildDialog/GuildRankDialog", this, new Vector3(0f, -0.2f, -0.1f)) as GuildRankDialog;
			}
			return _guildRankDialog;
		}
	}

	public GuildSkillDialog guildSkillDialog {
		get {
			if (_guildSkillDialog == null) {
				_guildSkillDialog = UIDialog.create("UI/GuildDialog/GuildSkillDialog", this, new Vector3(0f, -0.2f, -0.1f)) as GuildSkillDialog;
			}
			return _guildSkillDialog;
		}
	}

	public GuildAltarDialog guildAltarDialog {
		get {
			if (_guildAltarDialog == null) {
				_guildAltarDialog = UIDialog.create("UI/GuildDialog/GuildAltarDialog", this, new Vector3(0f, -0.2f, -0.1f)) as GuildAltarDialog;
			}
			return _guildAltarDialog;
		}
	}

	/// <summary>Steps between the guild buildings while one of their dialogs is open.</summary>
	public GuildHouseNaviBar houseNaviBar;

	private WindowManager windowManager;
	private CameraControl cameraCtrl;

	private bool flowControlInAction;

	public Collider2D collider2D { get; private set; }

	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	/// <summary>Turned on by the hall when the player has left the guild: the scene is left too.</summary>
	public CoroutineUtility.Trigger leaveGuild = new CoroutineUtility.Trigger();

	public void initialize()
	{
		windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();

		// A full-screen collider behind the dialogs turns a tap outside them into exit. It is off
		// outside a flow so it does not catch the scene's taps.
		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
		collider2D = GetComponent<Collider2D>();
		collider2D.enabled = false;
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += exit.turnOn;
		listener.OnPressEndDelegateList += exit.turnOn;

		if (houseNaviBar != null) {
			houseNaviBar.initialize(this, windowManager);
		}
	}

	/// <summary>
	/// param[0] is the GuildDialogEntry. A building passes its transform next, for the camera to
	/// move to it, and may pass false after it to keep the camera where it is.
	/// </summary>
	public override void open(params object[] param)
	{
		if (flowControlInAction) {
			return;
		}
		if (param == null || param.Length == 0) {
			return;
		}

		Transform building = param.Length > 1 ? param[1] as Transform : null;
		bool moveCamera = param.Length > 2 && param[2] is bool ? (bool)param[2] : true;
		if (building != null && moveCamera) {
			cameraCtrl.moveTo(building.position, false);
		}

		GuildDialogEntry entry = (GuildDialogEntry)param[0];
		switch (entry) {
		case GuildDialogEntry.hall:
			StartCoroutine(dialogFlowControl(entry, guildHallDialog));
			break;
		case GuildDialogEntry.recruit:
			StartCoroutine(dialogFlowControl(entry, guildRecruitDialog));
			break;
		case GuildDialogEntry.ranking:
			StartCoroutine(dialogFlowControl(entry, guildRankDialog));
			break;
		case GuildDialogEntry.guildSkill:
			StartCoroutine(guildSkillDialogFlowControl(skillGroupOf(building)));
			break;
		case GuildDialogEntry.altar:
			StartCoroutine(guildAltarDialogFlowControl());
			break;
		}
	}

	private void startControlFlow()
	{
		// Triggers left on by the previous flow must not end this one on its first frame.
		next.reset();
		back.reset();
		exit.reset();
		leaveGuild.reset();
		flowControlInAction = true;

		collider2D.enabled = true;
		windowManager.hideNaviBars();
		cameraCtrl.showFilter(-5f);
	}

	/// <summary>
	/// True once leaveGuild, next, exit or back is on. leaveGuild, next and back are set again before
	/// leaving, for endControlFlow to see.
	/// </summary>
	private bool leaving()
	{
		if (leaveGuild.isOn()) {
			leaveGuild.turnOn();
			return true;
		}
		if (next.isOn()) {
			next.turnOn();
			return true;
		}
		if (exit.isOn()) {
			return true;
		}
		if (back.isOn()) {
			back.turnOn();
			return true;
		}
		return false;
	}

	/// <summary>
	/// next opens the entry the flow added, back pops this one and reopens the one before, exit
	/// clears the stack. Leaving the guild clears the stack and leaves the guild scene.
	/// </summary>
	private void endControlFlow()
	{
		flowControlInAction = false;

		collider2D.enabled = false;
		cameraCtrl.hideFilter();
		if (houseNaviBar != null) {
			houseNaviBar.hide();
		}

		if (leaveGuild.isOn()) {
			windowManager.clearStack();
			GuildSceneManager guildSceneManager = GuildSceneManager.getRuntime();
			if (guildSceneManager != null) {
				guildSceneManager.leave();
			}
		} else if (next.isOn()) {
			windowManager.openLastDialog();
		} else if (back.isOn()) {
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		} else {
			windowManager.clearStack();
			if (windowManager.isShowing()) {
				windowManager.openLastDialog();
			}
		}

		if (!windowManager.isShowing()) {
			windowManager.showNaviBars();
		}
	}

	/// <summary>
	/// The three dialogs share one flow: open, wait for a trigger, close. Buildings (the hall and the
	/// recruit center) also show the navigation bar to their neighbours.
	/// </summary>
	private IEnumerator dialogFlowControl(GuildDialogEntry entry, UIDialog dialog)
	{
		startControlFlow();

		bool animated = windowManager.animationTrigger.isOn();
		if (dialog is GuildHallDialog) {
			(dialog as GuildHallDialog).open(animated);
		} else if (dialog is GuildRecruitDialog) {
			(dialog as GuildRecruitDialog).open(animated);
		} else if (dialog is GuildRankDialog) {
			(dialog as GuildRankDialog).open(animated);
		}
		if (houseNaviBar != null && entry != GuildDialogEntry.ranking) {
			houseNaviBar.show((int)entry);
		}

		while (!leaving()) {
			yield return null;
		}

		dialog.hide();
		endControlFlow();
	}

	/// <summary>
	/// The skill group trained in a building: the rally building knows which of its houses holds
	/// which group. Any other building (or none) opens the guild skills.
	/// </summary>
	private int skillGroupOf(Transform building)
	{
		GuildRallyBuilding rally = FindObjectOfType<GuildRallyBuilding>();
		if (rally != null && building != null) {
			if (rally.dinoCombat != null && rally.dinoCombat.transform == building) {
				return (int)GuildBuildingClassify.DinoCombatSkill;
			}
			if (rally.tribalCombat != null && rally.tribalCombat.transform == building) {
				return (int)GuildBuildingClassify.TribalCombatSkill;
			}
			if (rally.tribalSkill != null && rally.tribalSkill.transform == building) {
				return (int)GuildBuildingClassify.TribalSkill;
			}
		}
		return (int)GuildBuildingClassify.GuildSkill;
	}

	private IEnumerator guildSkillDialogFlowControl(int groupId)
	{
		startControlFlow();
		yield return StartCoroutine(guildSkillDialog.open(windowManager.animationTrigger.isOn(), groupId));
		if (houseNaviBar != null) {
			houseNaviBar.show((int)GuildDialogEntry.guildSkill);
		}

		while (!leaving()) {
			yield return null;
		}

		guildSkillDialog.close();
		endControlFlow();
	}

	private IEnumerator guildAltarDialogFlowControl()
	{
		startControlFlow();
		yield return StartCoroutine(guildAltarDialog.open(windowManager.animationTrigger.isOn()));
		if (houseNaviBar != null) {
			houseNaviBar.show((int)GuildDialogEntry.altar);
		}

		while (!leaving()) {
			yield return null;
		}

		guildAltarDialog.close();
		endControlFlow();
	}
}
