/*
 * Draws one guild skill row by combining three sources: the level from guildSummary, the per-level
 * settings from guildSettings, and the exp and recommend flag from guildDetail. Its buttons
 * forward to GuildSkillDialog.invest and recommend, and that dialog redraws the list afterwards.
 */
using UnityEngine;

/// <summary>
/// One guild skill: name, level, the effect now and at the next level, the exp bar (drawn as
/// rallied while the skill is recommended), and the buttons to invest and to recommend. A skill at
/// its last level takes no more exp.
/// </summary>
public class GuildSkillDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private GuildSkillDialog guildSkillDialog;

	[Header("---- Component handlers ---------------------------")]
	public TextMeshEx nameLabel;
	public UILabel levelLabel;
	public TextMeshEx effectLabel;
	public UILabel expLabel;
	public GuildProgressControl progress;
	public UIButton coinBtn;
	public UIButton soulGemBtn;
	public UIButton recommendBtn;

	/// <summary>
	/// -1 means no skill yet, and updateInfo returns early.
	/// </summary>
	private int skillId = -1;

	public void initialize(GuildSkillDialog guildSkillDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.guildSkillDialog = guildSkillDialog;
		progress.initialize(guildSkillDialog.icons);

		recommendBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildSkill", "recommend"));

		UIEventListener listener = coinBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onCoin;
		listener.OnPressEndDelegateList += onCoin;
		listener = soulGemBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onSoulGem;
		listener.OnPressEndDelegateList += onSoulGem;
		listener = recommendBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onRecommend;
		listener.OnPressEndDelegateList += onRecommend;

		hide();
	}

	public void setItem(int skillId)
	{
		this.skillId = skillId;
		updateInfo();
	}

	private void updateInfo()
	{
		if (skillId < 0) {
			return;
		}
		int level = dbManager.guildSummary.skillInfo[skillId];
		GuildStaticSkillInfoObject now = dbManager.guildSettings.getSkill(skillId, level);
		GuildStaticSkillInfoObject next = dbManager.guildSettings.getSkill(skillId, level + 1);
		// getSkill clamps to the last level, so at the top level next is the same entry. With
		// levels 0 to 5, level 5 asks for 6, gets index 5, and next.level equals now.level.
		bool isMax = next.level <= now.level;
		GuildDetailSkillInfoObject detail = dbManager.guildDetail.skillInfo.Find(x => x.id == skillId);
		// A skill missing from the detail list counts as 0 exp and not recommended.
		int exp = detail != null ? detail.exp : 0;

		nameLabel.setText(dbManager.localeString("guildSkills", skillId.ToString(), "name"));
		levelLabel.text = level.ToString();
		effectLabel.setText(isMax
			? string.Format(dbManager.localeString("guildSkills", skillId.ToString(), "effect"), now.effect)
			: string.Format(dbManager.localeString("guildSkills", skillId.ToString(), "effect"), now.effect) + " > " + string.Format(dbManager.localeString("guildSkills", skillId.ToString(), "effect"), next.effect));

		// The exp counts towards the next level's requirement; a full skill shows a full bar.
		int requireExp = isMax ? 0 : next.requireExp;
		// For example, 300 exp towards 1000 fills the bar to 0.3; a requirement of 0 or less shows
		// MAX.
		if (requireExp > 0) {
			expLabel.text = exp + "/" + requireExp;
			progress.updateProgressBar(Mathf.Clamp01((float)exp / requireExp));
		} else {
			expLabel.text = "MAX";
			progress.updateProgressBar(1f);
		}

		if (detail != null && detail.recommend) {
			progress.rallied();
		} else {
			progress.unRallied();
		}

		if (isMax) {
			coinBtn.hide();
			soulGemBtn.hide();
		} else if (!isHiding()) {
			coinBtn.show();
			soulGemBtn.show();
		}
		if (guildSkillDialog.canRecommend() && !isHiding()) {
			recommendBtn.show();
		} else {
			recommendBtn.hide();
		}
	}

	public override void show()
	{
		// base.show must run before updateInfo, which checks isHiding; in the other order the
		// buttons would stay hidden.
		base.show();
		updateInfo();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		progress.setCutoff(_cutoff, _cutoffArea);
		coinBtn.setCutoff(_cutoff, _cutoffArea);
		soulGemBtn.setCutoff(_cutoff, _cutoffArea);
		recommendBtn.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}

	void onCoin(GameObject go)
	{
		guildSkillDialog.invest(skillId, ResourceType.Coin);
	}

	void onSoulGem(GameObject go)
	{
		guildSkillDialog.invest(skillId, ResourceType.SoulGem);
	}

	void onRecommend(GameObject go)
	{
		guildSkillDialog.recommend(skillId);
	}
}
