/*
 * Sets up a three-button combat bar with localized titles. Each button is wired by giving it this
 * transform and a method name to call. The caller's "from" value picks which ranking dialog the
 * ranking button opens. show and hide toggle all six elements together, and every handler only
 * asks the window manager to open a dialog at a given entry.
 */
using UnityEngine;

public class CombatNaviBar : MonoBehaviour {

	private DatabaseManager			dbManager;

	private WindowManager windowManager;

	// ------------------------------------------------------------
	public UIScreenButton			combatBtn;
	public UIScreenButton			recordBtn;
	public UIScreenButton			rankingBtn;
	public UILabel					combatTitle;
	public UILabel					recordTitle;
	public UILabel					rankingTitle;

	public void initialize(string from="") {

		windowManager = WindowManager.getRuntime();
		dbManager = DatabaseManager.getRuntime();
		
		combatBtn.target = transform;
		combatBtn.methodName = "startCombat";

		recordBtn.target = transform;
		recordBtn.methodName = "openRecordDialog";

		rankingBtn.target = transform;
		// With any value other than "Tribal" or "Guild", the ranking button's method name is not
		// set here.
		if(from == "Tribal")
			rankingBtn.methodName = "openRankingDialog";
		else if(from == "Guild")
			rankingBtn.methodName = "openGuildRankingDialog";

		// The labels are set once here, so a later locale change is not picked up until initialize
		// runs again.
		combatTitle.GetComponent<TextMeshEx>().setText(dbManager.localeString("icons", "combat"));
		recordTitle.GetComponent<TextMeshEx>().setText(dbManager.localeString("icons", "record"));
		rankingTitle.GetComponent<TextMeshEx>().setText(dbManager.localeString("icons", "ranking"));
	}
	
	public void show() {
		combatBtn.show();
		recordBtn.show();
		rankingBtn.show();

		combatTitle.show();
		recordTitle.show();
		rankingTitle.show();
	}

	public void hide() {
		combatBtn.hide();
		recordBtn.hide();
		rankingBtn.hide();

		combatTitle.hide();
		recordTitle.hide();
		rankingTitle.hide();
	}

	public void startCombat(float isPvP) {
		windowManager.open("pvpDialogs", PvPDialogs.PvPDialogEntry.selectMode);
	}

	public void openRecordDialog() {
		windowManager.open("pvpDialogs", PvPDialogs.PvPDialogEntry.record);
	}

	public void openRankingDialog() {
		windowManager.open("menuDialogs", MenuDialogs.MenuDialogEntry.ranking);
	}

	public void openGuildRankingDialog() {
		windowManager.open("guildDialogs", GuildDialogs.GuildDialogEntry.ranking);
	}
}
