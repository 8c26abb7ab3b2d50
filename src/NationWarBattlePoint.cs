/*
 * Draws one battle point on the nation war map: its localized name, three nation scores, which
 * nations dominate it, and a row of bars sized by each nation's share of the total score.
 * initialize must run first, because it caches the database manager, the owning map and the child
 * objects that updateInfo reshapes on every refresh. NationWarMap calls both methods for each
 * point. Tapping the point passes its id back to the map, and the map decides whether an attack
 * dialog may open.
 */
using UnityEngine;
using System.Collections.Generic;

public class NationWarBattlePoint : UIIcon {
	private DatabaseManager dbManager;
	private NationWarMap nationWarMap;

	public TextMeshEx battlePointName;
	public TextMeshEx[] ScoreLabels;
	public Sprite[] battlePointOwnerIcon;

	public Transform[] pointBars;

	private Transform backPlane;

	private UIIcon battlePointOwner;
	private UIIcon battlePointOwner2;

	/// <summary>
	/// updateInfo replaces this array with the one from the war status, so its initial three slots
	/// only matter before the first update.
	/// </summary>
	private int[] nationScores = new int[3];
	private List<int> ownerIDs = new List<int>();

	public Color[] nationColor;

	private int totalScores;

	/// <summary>
	/// There are two layouts. The normal values serve zero, one or three owners. The special values
	/// give a wider back plane, longer bars and a title moved right, and serve exactly two owners
	/// so that a second owner icon fits.
	/// </summary>
	private int normalScale = 110;
	private int normalPointBarSire = 200;
	private float normalTitlePositionX = 0.58f;

	private int specialScale = 130;
	private int specialPointBarSize = 215;
	private float specialTitlePositionX = 0.64f;

	public void initialize (NationWarMap nationWarMap, int mapID) {
		this.dbManager = DatabaseManager.getRuntime ();
		this.nationWarMap = nationWarMap;

		// Child objects are found by name, so renaming BattlePointName, BackPlane,
		// BattlePointOwner or BattlePointOwner2 in the prefab breaks these lookups.
		this.battlePointName = this.transform.Find ("BattlePointName").GetComponent<TextMeshEx> ();
		this.battlePointName.setText (this.dbManager.localeString ("nationWar", "battlePoint", mapID.ToString (), this.id.ToString ()));

		this.backPlane = this.transform.Find ("BackPlane");

		this.battlePointOwner = this.transform.Find ("BattlePointOwner").GetComponent<UIIcon> ();
		this.battlePointOwner2 = this.transform.Find ("BattlePointOwner2").GetComponent<UIIcon> ();

		// Both tap and press-end run attackBattlePoint.
		UIEventListener listener = transform.GetComponent <UIEventListener> ();
		listener.OnTapDelegateList += attackBattlePoint;
		listener.OnPressEndDelegateList += attackBattlePoint;
	}

	public void updateInfo () {
		NationWarDymanicInfoObject nationWarStatus = dbManager.nationWarStatus;

		this.totalScores = 0;
		// scores is indexed by id, and each entry must hold at least three values, one per score
		// label.
		this.nationScores = nationWarStatus.scores [this.id];
		for (int i = 0; i < 3; i++) {
			this.ScoreLabels [i].setText (this.nationScores [i].ToString ());
			this.totalScores += this.nationScores [i];
		}

		this.ownerIDs.Clear ();
		// dominate is a set of flag bits. Each nation whose bit is set is added in china, korea,
		// japan order, so ownerIDs[0] is the first set flag in that order.
		byte dominate = nationWarStatus.dominate [this.id];
		if ((dominate & (int)NationWarDymanicInfoObject.Dominate.china) > 0) {
			this.ownerIDs.Add ((int)NationWarDymanicInfoObject.NationID.china);
		}
		if ((dominate & (int)NationWarDymanicInfoObject.Dominate.korea) > 0) {
			this.ownerIDs.Add ((int)NationWarDymanicInfoObject.NationID.korea);
		}
		if ((dominate & (int)NationWarDymanicInfoObject.Dominate.japan) > 0) {
			this.ownerIDs.Add ((int)NationWarDymanicInfoObject.NationID.japan);
		}

		float scale;
		float accumulatedWidth = 0.0f;
		// This is the start of the bar row. Each bar is placed at the previous bar's position plus
		// that bar's rendered width, so the bars sit end to end.
		Vector3 position = new Vector3 (-0.4503f, -1.1651f, 0.0f);
		switch (this.ownerIDs.Count) {
		// With no owner, the owner icon is blank, the number is white, and every bar collapses to
		// zero width.
		case 0:
			this.battlePointOwner.transform.Find ("OwnerIcon").GetComponent<SpriteRenderer> ().sprite = null;
			this.battlePointOwner.transform.Find ("PointNum").GetComponent<SpriteRenderer> ().color = Color.white;
			this.backPlane.localScale = new Vector3 (this.normalScale, this.backPlane.localScale.y);
			this.battlePointName.transform.localPosition = new Vector3 (this.normalTitlePositionX, this.battlePointName.transform.localPosition.y, -0.1f);
			for (int i = 0; i < this.pointBars.Length; i++) {
				this.pointBars [i].localScale = new Vector3 (0.0f, this.pointBars [i].localScale.y);
				this.pointBars [i].localPosition = new Vector3 (position.x + accumulatedWidth, position.y);
				// This bar's width becomes the offset for the next bar.
				accumulatedWidth = this.pointBars [i].GetComponent<SpriteRenderer> ().bounds.size.x;
				position = this.pointBars [i].localPosition;
			}
			this.battlePointOwner2.hide ();
			break;

		// With a single owner, the icon and the number colour come from arrays indexed by that
		// nation's ID value.
		case 1:
			this.battlePointOwner.transform.Find ("OwnerIcon").GetComponent<SpriteRenderer> ().sprite = this.battlePointOwnerIcon [this.ownerIDs [0]];
			this.battlePointOwner.transform.Find ("PointNum").GetComponent<SpriteRenderer> ().color = this.nationColor [this.ownerIDs [0]];
			this.backPlane.localScale = new Vector3 (this.normalScale, this.backPlane.localScale.y);
			this.battlePointName.transform.localPosition = new Vector3 (this.normalTitlePositionX, this.battlePointName.transform.localPosition.y, -0.1f);
			for (int i = 0; i < this.pointBars.Length; i++) {
				// Each bar's UIIcon id selects the nation whose score it shows, so bar order on
				// screen does not follow score order. Example: scores 30, 10 and 10 give a total
				// of 50, and the bar with id 0 gets scale 0.6, which is 200 × 0.6 = 120 wide.
				scale = ((float)this.nationScores [this.pointBars [i].GetComponent<UIIcon> ().id] / (float)this.totalScores);
				this.pointBars [i].localScale = new Vector3 (this.normalPointBarSire * scale, this.pointBars [i].localScale.y);
				this.pointBars [i].localPosition = new Vector3 (position.x + accumulatedWidth, position.y);
				accumulatedWidth = this.pointBars [i].GetComponent<SpriteRenderer> ().bounds.size.x;
				position = this.pointBars [i].localPosition;
			}
			this.battlePointOwner2.hide ();
			break;

		// With two owners, both owner icons are filled and shown, and the special layout sizes a
		// full share at 215 instead of 200.
		case 2:
			this.battlePointOwner.transform.Find ("OwnerIcon").GetComponent<SpriteRenderer> ().sprite = this.battlePointOwnerIcon [this.ownerIDs [0]];
			this.battlePointOwner.transform.Find ("PointNum").GetComponent<SpriteRenderer> ().color = this.nationColor [this.ownerIDs [0]];
			this.battlePointOwner2.transform.Find ("OwnerIcon").GetComponent<SpriteRenderer> ().sprite = this.battlePointOwnerIcon [this.ownerIDs [1]];
			this.battlePointOwner2.transform.Find ("PointNum").GetComponent<SpriteRenderer> ().color = this.nationColor [this.ownerIDs [1]];
			this.backPlane.localScale = new Vector3 (this.specialScale, this.backPlane.localScale.y);
			this.battlePointName.transform.localPosition = new Vector3 (this.specialTitlePositionX, this.battlePointName.transform.localPosition.y, -0.1f);
			for (int i = 0; i < this.pointBars.Length; i++) {
				scale = ((float)this.nationScores [this.pointBars [i].GetComponent<UIIcon> ().id] / (float)this.totalScores);
				this.pointBars [i].localScale = new Vector3 (this.specialPointBarSize * scale, this.pointBars [i].localScale.y);
				this.pointBars [i].localPosition = new Vector3 (position.x + accumulatedWidth, position.y);
				accumulatedWidth = this.pointBars [i].GetComponent<SpriteRenderer> ().bounds.size.x;
				position = this.pointBars [i].localPosition;
			}
			this.battlePointOwner2.show ();
			break;

		// With all three owners, no owner icon is drawn, as with none, but the bars still show
		// each nation's share.
		case 3:
			this.battlePointOwner.transform.Find ("OwnerIcon").GetComponent<SpriteRenderer> ().sprite = null;
			this.battlePointOwner.transform.Find ("PointNum").GetComponent<SpriteRenderer> ().color = Color.white;
			this.backPlane.localScale = new Vector3 (this.normalScale, this.backPlane.localScale.y);
			this.battlePointName.transform.localPosition = new Vector3 (this.normalTitlePositionX, this.battlePointName.transform.localPosition.y, -0.1f);
			for (int i = 0; i < this.pointBars.Length; i++) {
				scale = ((float)this.nationScores [this.pointBars [i].GetComponent<UIIcon> ().id] / (float)this.totalScores);
				this.pointBars [i].localScale = new Vector3 (this.normalPointBarSire * scale, this.pointBars [i].localScale.y);
				this.pointBars [i].localPosition = new Vector3 (position.x + accumulatedWidth, position.y);
				accumulatedWidth = this.pointBars [i].GetComponent<SpriteRenderer> ().bounds.size.x;
				position = this.pointBars [i].localPosition;
			}
			this.battlePointOwner2.hide ();
			break;
		}
	}

	/// <summary>
	/// This is the listener's handler signature, and the GameObject argument is ignored.
	/// </summary>
	public void attackBattlePoint (GameObject go) {
		this.nationWarMap.attackBattlePoint (this.id);
	}
}
