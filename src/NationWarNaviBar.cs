/*
 * Sets up and toggles the nation war screen's navigation chrome. initialize reparents the status
 * bar, chat bar, buttons and time bar onto the window manager's screen anchors at fixed offsets,
 * wires their actions and labels, and initializes the chat and time bars. show and hide then
 * switch all eight elements together.
 */
using UnityEngine;

public class NationWarNaviBar : MonoBehaviour {
	private DatabaseManager dbManager;
	private WindowManager windowManager;

	public UIIcon statusNaviBar;
	public ChatNaviBar chatNaviBar;

	public UIScreenButton returnBtn;
	public UIScreenButton checkWinBattleRewardBtn;

	public UILabel returnTitle;
	public UILabel checkWinBattleRewardTitle;

	public UIButton infoBtn;

	public NationWarTimeNaviBar timebar;


	public void initialize (WindowManager windowManager) {
		this.dbManager = DatabaseManager.getRuntime ();
		this.windowManager = windowManager;

		// Reparenting happens before localPosition is set, so each offset is measured from its
		// anchor.
		this.statusNaviBar.transform.parent = windowManager.top;
		this.statusNaviBar.transform.localPosition = new Vector3(0.0f, -0.54f, -0.1f);

		this.chatNaviBar.transform.parent = windowManager.bottomLeft;
		this.chatNaviBar.transform.localPosition = Vector3.back * 0.1f + Vector3.left * 0.9f;
		this.chatNaviBar.initialize ();

		this.returnBtn.transform.parent = windowManager.bottomRight;
		this.returnBtn.transform.localPosition = new Vector3(-0.45f, 0.45f, -0.1f);
		// The return button targets leave on the scene manager, which is named by a string rather
		// than a delegate.
		this.returnBtn.target = NationWarSceneManager.getRuntime ().transform;
		this.returnBtn.methodName = "leave";

		this.checkWinBattleRewardBtn.transform.parent = windowManager.bottomRight;
		this.checkWinBattleRewardBtn.transform.localPosition = new Vector3(-1.35f, 0.45f, -0.1f);
		// checkWinBattleReward is named by a string here, so renaming that method means updating
		// this string too.
		this.checkWinBattleRewardBtn.target = transform;
		this.checkWinBattleRewardBtn.methodName = "checkWinBattleReward";

		this.returnTitle.GetComponent<TextMeshEx> ().setText (this.dbManager.localeString ("icons" , "back"));
		this.checkWinBattleRewardTitle.GetComponent<TextMeshEx> ().setText (this.dbManager.localeString ("icons" , "selfreward"));

		this.infoBtn.transform.parent = windowManager.topLeft;
		this.infoBtn.transform.localPosition = new Vector3(0.28f, -0.27f, -0.1f);
		UIEventListener listener = this.infoBtn.GetComponent<UIEventListener> ();
		// The info button uses listener delegates instead, which pass the pressed GameObject, and
		// checkNationWarInfo ignores it.
		listener.OnTapDelegateList += checkNationWarInfo;
		listener.OnPressEndDelegateList += checkNationWarInfo;

		this.timebar.transform.parent = windowManager.bottom;
		this.timebar.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
		this.timebar.initialize ();
	}
	
	public void show () {
		this.statusNaviBar.show ();
		this.chatNaviBar.show ();
		this.returnBtn.show ();
		this.checkWinBattleRewardBtn.show ();
		this.infoBtn.show ();
		this.timebar.show ();
		this.returnTitle.show ();
		this.checkWinBattleRewardTitle.show ();
	}

	public void hide () {
		this.statusNaviBar.hide ();
		this.chatNaviBar.hide ();
		this.returnBtn.hide ();
		this.checkWinBattleRewardBtn.hide ();
		this.infoBtn.hide ();
		this.timebar.hide ();
		this.returnTitle.hide ();
		this.checkWinBattleRewardTitle.hide ();
	}

	/// <summary>
	/// This method takes no argument, to match the string-named button call set up in initialize.
	/// </summary>
	public void checkWinBattleReward () {
		windowManager.open ("nationWarDialogs", NationWarDialogs.NationWarDialogEntry.winBattleReward);
	}

	public void checkNationWarInfo (GameObject go) {
		this.windowManager.open ("nationWarDialogs", NationWarDialogs.NationWarDialogEntry.info);
	}
}
