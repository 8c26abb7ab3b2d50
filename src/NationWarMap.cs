/*
 * Map screen that holds the battle points. initialize titles the map and passes itself and the map
 * ID to each point, updateInfo refreshes all of them, and attack requests from the points come
 * back here.
 */
using UnityEngine;

public class NationWarMap : MonoBehaviour {
	private WindowManager windowManager;
	private DatabaseManager dbManager;
	private TextMeshEx title;
	public NationWarBattlePoint[] nationWarBattlePoint;

	public void initialize () {
		this.windowManager = WindowManager.getRuntime ();
		this.dbManager = DatabaseManager.getRuntime ();
		this.title = GameObject.Find ("TitleBar/Title").GetComponent<TextMeshEx> ();
		this.title.setText (this.dbManager.localeString ("nationWar", "battle", this.dbManager.nationWarSettings.mapID.ToString ()));
		for (int i = 0; i < this.nationWarBattlePoint.Length; i++) {
			this.nationWarBattlePoint [i].initialize (this, this.dbManager.nationWarSettings.mapID);
		}
	}

	public void updateInfo () {
		for (int i = 0; i < this.nationWarBattlePoint.Length; i++) {
			this.nationWarBattlePoint [i].updateInfo ();
		}
	}

	public void attackBattlePoint (int pointID) {
		// Both bounds are strict, so taps outside the war window, or exactly at its start or end,
		// do nothing. The opponent dialog receives the point ID and three -1 slots.
		if (this.dbManager.nationWarSettings.startTime < DatabaseManager.now && 
		    DatabaseManager.now < this.dbManager.nationWarSettings.endTime) {
			this.windowManager.open ("nationWarDialogs", NationWarDialogs.NationWarDialogEntry.selectOpponent, pointID, new int[] {-1, -1, -1});
		}
	}
}
