using UnityEngine;

/// <summary>
/// The opponents to attack at a battle point, one row each (name and level). A chosen row becomes
/// the battle's opponent and the opponent screen follows; the close button leaves.
/// </summary>
public class NationWarOpponentDialog : UIDialog {
	private DatabaseManager dbManager;
	private WindowManager windowManager;
	private NationWarDialogs nationWarDialogs;

	public UIButton[] opponentBtns;

	public override void initialize () {
		this.dbManager = DatabaseManager.getRuntime ();
		this.windowManager = WindowManager.getRuntime ();
		this.nationWarDialogs = transform.parent.GetComponent<NationWarDialogs> ();

		transform.Find ("Title").GetComponent<TextMeshEx> ().setText (this.dbManager.localeString ("dialogs", "pvp", "opponentSelect", "enemy"));
		UIEventListener listener = transform.Find ("CloseBtn").GetComponent<UIEventListener> ();
		listener.OnTapDelegateList += this.nationWarDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += this.nationWarDialogs.exit.turnOn;
		for (int i = 0; i < this.opponentBtns.Length; i++) {
			listener = this.opponentBtns [i].GetComponent<UIEventListener> ();
			listener.OnTapDelegateList += this.choose;
			listener.OnPressEndDelegateList += this.choose;
		}

		this.hide ();
	}

	/// <summary>Shows a row for each opponent read, as many as there are rows.</summary>
	public void open (bool animated) {
		this.show ();
		for (int i = 0; i < this.opponentBtns.Length; i++) {
			if (i < this.dbManager.nationWarOpponents.Count) {
				TribalInfoObject tribe = this.dbManager.nationWarOpponents [i].tribe;
				this.opponentBtns [i].transform.Find ("Name").GetComponent<TextMeshEx> ().setText (this.dbManager.nationWarOpponents [i].pvpSet.memberName);
				this.opponentBtns [i].transform.Find ("Level").GetComponent<TextMeshEx> ().setText ("LV" + tribe.tribalLevel);
				this.opponentBtns [i].show ();
			} else {
				this.opponentBtns [i].hide ();
			}
		}
		if (animated) {
			this.gameObject.AddComponent<BouncyEffect> ().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (this.gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void close () {
		for (int i = 0; i < this.opponentBtns.Length; i++) {
			this.opponentBtns [i].hide ();
		}
		this.hide ();
	}

	/// <summary>The row's opponent is the one to fight; the opponent screen opens next.</summary>
	void choose (GameObject go) {
		NationWarOpponentInfoObject opponent = this.dbManager.nationWarOpponents [System.Array.IndexOf (this.opponentBtns, go.GetComponent<UIButton> ())];
		this.dbManager.pvpSetInfoObject = opponent.pvpSet;
		this.dbManager.enemyTribeInfo = opponent.tribe;
		this.dbManager.enemyGuildSummary = opponent.guild;
		this.windowManager.Add ("pvpDialogs", PvPDialogs.PvPDialogEntry.opponentSelect);
		this.nationWarDialogs.next.turnOn ();
	}
}
