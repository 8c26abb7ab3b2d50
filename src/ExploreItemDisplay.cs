/*
 * Shows one exploration reward item, greying and locking it when the discovery's level is below
 * what the item's type needs, and otherwise adding its drop probability and any buff bonus to the
 * info text. setItem decides the lock state and the required level before the base display is
 * filled. infoExtention, an override called from the base display, reads that lock state back.
 * setBuffedEffect supplies the buff table that the unlocked path looks up.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploreItemDisplay : ItemDisplay {
	public UIIcon uiLock;
	public UIIcon uiBlack;
	public UILabel probabilityBuff;
	/// <summary>
	/// Level the lock asks for, set only when setItem locks the item, and shown by infoExtention in
	/// the locked note.
	/// </summary>
	private int levelRestrict;
	/// <summary>
	/// Buff values keyed by DiscoverBuffSet member names; a value of 0.25 is shown as 25%.
	/// </summary>
	private Dictionary<string, float> buffedEffect;

	public void setItem(Discovery discovery, ItemInfoObject item) {
		// Both overlays start hidden, so a reused display stays locked only if the checks below
		// lock it again.
		uiLock.hide ();
		uiBlack.hide ();

		// Soulgems need level 2, types 1001 to 1998 need level 3 and type 1999 needs level 4;
		// other types are never locked.
		if (item.type == (int)DatabaseManager.ItemType.Soulgem) {
			if (discovery.level < 2) {
				levelRestrict = 2;
				uiLock.show ();
				uiBlack.show ();
			}
		} else if (item.type > 1000
		          && item.type < 1999) {
			if (discovery.level < 3) {
				levelRestrict = 3;
				uiLock.show ();
				uiBlack.show ();
			}
		} else if (item.type == 1999) {
			if (discovery.level < 4) {
				levelRestrict = 4;
				uiLock.show ();
				uiBlack.show ();
			}
		}

		base.setItem (item);
	}

	public override void infoExtention() {
		// A visible lock means setItem locked this item, so a grey "(LVn ...)" note is inserted
		// right after the first closing color tag of the current info text.
		if (!uiLock.isHiding ()) {
			string infoTitle = infoLabel.text;
			string openKeyword = "</color>";
			int insertPoint = infoTitle.IndexOf(openKeyword);
			insertPoint += openKeyword.Length;

			infoTitle = infoTitle.Insert (insertPoint, string.Format ("<color=#8D8D8DFF>(LV{0} {1})</color>", levelRestrict, DatabaseManager.getRuntime ().localeString (new object[] { "dialogs", "exploreRewardOpen", "title" })));
			infoLabel.setText (infoTitle);
		} else {
			// Picks the buff for the item's type range. The bounds are exclusive, so types 110,
			// 120 and 130 get no rune buff. setBuffedEffect must have been called before this path
			// runs.
			float buff = 0;
			if (data.type == (int)DatabaseManager.ItemType.Soulgem) {
				if (buffedEffect.ContainsKey (DiscoverBuffSet.SoulgemUp.ToString ())) {
					buff = buffedEffect [DiscoverBuffSet.SoulgemUp.ToString ()];
				}
			} else if (data.type > 100
			          && data.type < 110) {
				if (buffedEffect.ContainsKey (DiscoverBuffSet.RuneOfClawUp.ToString ())) {
					buff = buffedEffect [DiscoverBuffSet.RuneOfClawUp.ToString ()];
				}
			} else if (data.type > 110
			           && data.type < 120) {
				if (buffedEffect.ContainsKey (DiscoverBuffSet.RuneOfScaleUp.ToString ())) {
					buff = buffedEffect [DiscoverBuffSet.RuneOfScaleUp.ToString ()];
				}
			} else if (data.type > 120
			           && data.type < 130) {
				if (buffedEffect.ContainsKey (DiscoverBuffSet.RuneOfAttackUp.ToString ())) {
					buff = buffedEffect [DiscoverBuffSet.RuneOfAttackUp.ToString ()];
				}
			} else if (data.type > 130
			           && data.type < 140) {
				if (buffedEffect.ContainsKey (DiscoverBuffSet.RuneOfShieldUp.ToString ())) {
					buff = buffedEffect [DiscoverBuffSet.RuneOfShieldUp.ToString ()];
				}
			} else if (data.type == 1999) {
				if (buffedEffect.ContainsKey (DiscoverBuffSet.SoulDinoDouble.ToString ())) {
					buff = buffedEffect [DiscoverBuffSet.SoulDinoDouble.ToString ()];
				}
			}

			if (buff > 0) {
				probabilityBuff.show ();
				// For example, a buff of 0.25 shows as "25%".
				probabilityBuff.text = buff * 100 + "%";
			}

			string infoTitle = infoLabel.text;
			string openKeyword = "</color>";
			int insertPoint = infoTitle.IndexOf(openKeyword);
			insertPoint += openKeyword.Length;
			// Prepends a green line with the base probability, so 0.1 shows as 10%. For type 1999
			// with a buff, the bonus is labelled as a soul bonus; other types append it after a
			// plus sign.
			if (data.type == 1999) {
				if (buff > 0) {
					infoTitle = "<color=#2CD600FF>[" + string.Format (DatabaseManager.getRuntime ().localeString (new object[]{ "dialogs", "exploreReward", "probability" }) + " {0}%", getItem ().probability * 100) + " ( " + probabilityBuff.text + " " + DatabaseManager.getRuntime ().localeString (new object[]{ "dialogs", "exploreReward", "bonusForSoul" }) + ") ]</color><p>" + infoTitle;
				} else {
					infoTitle = "<color=#2CD600FF>[" + string.Format (DatabaseManager.getRuntime ().localeString (new object[]{ "dialogs", "exploreReward", "probability" }) + " {0}%", getItem ().probability * 100) + "" + ( buff > 0 ? " + " + probabilityBuff.text :  string.Empty) + " ]</color><p>" + infoTitle;
				}
			} else {
				infoTitle = "<color=#2CD600FF>[" + string.Format (DatabaseManager.getRuntime ().localeString (new object[]{ "dialogs", "exploreReward", "probability" }) + " {0}%", getItem ().probability * 100) + "" + ( buff > 0 ? " + " + probabilityBuff.text :  string.Empty) + " ]</color><p>" + infoTitle;
			}

			infoLabel.setText (infoTitle);
		}
	}

	public void setBuffedEffect(Dictionary<string, float> buffedEffect) {
		this.buffedEffect = buffedEffect;
	}

	/// <summary>
	/// Clears the lock overlays and the buff label as well as the base display.
	/// </summary>
	public override void hide() {
		uiLock.hide ();
		uiBlack.hide ();
		probabilityBuff.hide ();
		base.hide ();
	}
}
