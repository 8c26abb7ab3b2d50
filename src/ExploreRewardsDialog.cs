/*
 * Shows the rewards of a finished exploration: the discovery level, an animated experience gain,
 * one main reward and the other items in a scrolling grid. open drives the dialog as a coroutine.
 * It fills the panels through updateInfo, which also starts the experience animation, and then
 * polls the confirm trigger each frame. Only when the player taps or releases on the full-screen
 * confirm collider are the items added to the tribe and the dialog hidden. discoverSetting and
 * maxLv are set in updateInfo and read afterwards by the animation and the label updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExploreRewardsDialog : UIDialog {
	private DatabaseManager dbManager;
	[Header("Basic")]	
	public CoroutineUtility.Trigger confirm = new CoroutineUtility.Trigger ();
	public UILabel lv;
	public TextMeshEx title;
	public TextMeshEx mainRewardTitle;
	public TextMeshEx bonusTitle;
	public ExploreItemScrollAdder exploreItemScrollAdder;
	public BoxCollider2D confirmCollider;
	public TextMeshEx tapLabel;
	public UIIcon[] bgPanels;
	private Discovery discovery;
	private DiscoveryStaticInfoObject discoverSetting;
	/// <summary>
	/// Number of level entries for this discovery. A discovery at this level shows MAX, and its
	/// experience is not animated.
	/// </summary>
	private int maxLv;

	[Header ("Main Reward Panel")]
	public TextMeshEx rewardName;
	public SpriteRenderer mainReward;
	public TextMeshEx rewardDesc;

	[Header ("Exp Panel")]
	public GuildProgressControl progressBar;
	public UILabel expValue;
	public UILabel acquiredExpLabel;
	private string expUnit = " exp";

	public override void initialize() {
		dbManager = DatabaseManager.getRuntime ();
		tapLabel.setText(dbManager.localeString(new object[]{ "dialogs", "exploreReward", "tap" }));
		exploreItemScrollAdder.initializingAdder ();
		progressBar.initialize (new SpriteSheet ("UI/GuildDialog/Textures/SkillIcons"));

		UIEventListener listener = confirmCollider.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += confirm.turnOn;
		listener.OnPressEndDelegateList += confirm.turnOn;
		UIEventListener.setToFullScreen(confirmCollider);

		listener = confirmCollider.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += confirm.turnOn;
		listener.OnPressEndDelegateList += confirm.turnOn;

		hide ();
	}

	/// <summary>
	/// Callers yield on this coroutine. It ends only after confirmation, so the items are granted
	/// just before the dialog closes.
	/// </summary>
	public IEnumerator open(ItemInfoObject[] resultItem, int acquiredExp, Discovery discovery) {
		this.discovery = discovery;
		confirmCollider.enabled = true;
		confirm.reset ();
		updateInfo (resultItem, acquiredExp);

		show ();
		gameObject.AddComponent<BouncyEffect> ().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);

		SFXspeaker.play (gameObject, "SE_Fuse", 0.5f);
		while (true) {
			if (confirm.isOn ()) {
				for (int i = 0; i < resultItem.Length; i++) {
					resultItem [i].addToTribe (dbManager.tribeInfo);
				}
				confirmCollider.enabled = false;
				break;
			}

			yield return null;
		}
			
		close ();
	}

	private void updateInfo(ItemInfoObject[] resultItem, int acquiredExp) {
		// Setting rows are indexed first by discovery id, then by level. bgPanels is indexed by
		// level too, and hide clears whichever panel was shown.
		discoverSetting = dbManager.discoverStaticInfoObject [discovery.id] [discovery.level];
		maxLv = dbManager.discoverStaticInfoObject [discovery.id].Count;
		lv.text = "LV" + discovery.level.ToString ();
		bgPanels [discovery.level].show ();
		acquiredExpLabel.text = "+" + acquiredExp;

		if (discovery.level == maxLv) {
			expValue.text = "MAX";
			progressBar.updateProgressBar (1f);
		} else {
			updateExpValue (discovery.exp);
		}
		StartCoroutine (OnExpAnim (acquiredExp));

		List<ItemInfoObject> tmp = new List<ItemInfoObject> ();
		tmp.AddRange(resultItem);

		// The main reward is the first item whose type is 500 or more. It is taken out of the list
		// so the grid shows only the remaining items.
		ItemInfoObject mainReward = tmp.Find (x => x.type >= 500);
		rewardName.setText (dbManager.localeString(new object[]{ "items", ((DatabaseManager.ItemType)mainReward.type).ToString(), "name" }));
		this.mainReward.sprite = dbManager.getItemIcon (mainReward.type);
		rewardDesc.setText (dbManager.localeString(new object[]{ "items", ((DatabaseManager.ItemType)mainReward.type).ToString(), "desc" }));
		tmp.Remove (mainReward);

		exploreItemScrollAdder.setItem (tmp);
	}

	private void close() {
		hide ();
	}

	/// <summary>
	/// After half a second, counts the gained label down to zero over one second. Below max level,
	/// the bar meanwhile fills toward the new total, capped at the level's requirement; for
	/// example, 80 held, 50 gained and 100 needed gives a target of 100.
	/// </summary>
	private IEnumerator OnExpAnim(int acquiredExp) {
		float time = 1.0f;
		int targetExp = 0;

		yield return new WaitForSeconds (0.5f);

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", acquiredExp,
			"to", 0,
			"onupdatetarget", gameObject,
			"onupdate", "updateAcquiredExp",
			"time", time,
			"easetype", iTween.EaseType.linear
		));

		if (discovery.level != maxLv) {
			if (discovery.exp + acquiredExp >= discoverSetting.exp) {
				targetExp = discoverSetting.exp;
			} else {
				targetExp = discovery.exp + acquiredExp;
			}

			iTween.ValueTo (gameObject, iTween.Hash (
				"from", discovery.exp,
				"to", targetExp,
				"onupdatetarget", gameObject,
				"onupdate", "updateExpValue",
				"time", time,
				"easetype", iTween.EaseType.linear
			));

			yield return new WaitForSeconds (time);
			// Stored only after the tween has run, so the requirement cap also caps the saved
			// experience.
			discovery.exp = targetExp;
		}
	}

	private void updateExpValue(int value) {
		expValue.text = value + expUnit + "/" + discoverSetting.exp + expUnit;
		// Fraction of the requirement; for example, 40 of 100 gives 0.4.
		progressBar.updateProgressBar (value * 1f / discoverSetting.exp * 1f);
	}

	private void updateAcquiredExp(int value) {
		acquiredExpLabel.text = "+" + value.ToString();
	}

	/// <summary>
	/// Punches the bar's scale every 0.1 s. The loop stops when the count reaches 1, so 0.5 s
	/// rounds to 5 and gives four punches.
	/// </summary>
	private IEnumerator progressBarScale(float time) {
		float timers = 0;
		float frequency = 0.1f;
		int times = Mathf.RoundToInt (time / frequency);

		while (times > 1) {
			if (timers == 0) {
				iTween.PunchScale (progressBar.gameObject, Vector3.one * .5f, frequency);
			}

			timers += Time.deltaTime;

			if (timers >= frequency) {
				times--;
				timers = 0;			
			}

			yield return null;
		}	
	}

	/// <summary>
	/// Disables the confirm collider so the hidden dialog takes no taps.
	/// </summary>
	public override void hide() {
		confirmCollider.enabled = false;
		foreach (UIIcon item in bgPanels) {
			if (item != null) {
				item.hide ();
			}
		}
		base.hide ();
	}
}
