using UnityEngine;
using System.Collections;

/// <summary>
/// The skills trained in one guild building (one skill group): each skill's level, exp and effect,
/// with buttons to put coins or soul gems into it, and for the leader and the right hand a button
/// to recommend the skill to the members (the rally bubble over its building).
/// </summary>
public class GuildSkillDialog : UIDialog
{
	private DatabaseManager dbManager;
	private GuildDialogs guildDialogs;
	private GuildSkillScrollAdder guildSkillScrollAdder;
	private TextMeshEx title;

	/// <summary>Coins one tap on a skill's coin button puts into it.</summary>
	public int coinPerInvest = 1000;
	/// <summary>Soul gems one tap on a skill's soul gem button puts into it.</summary>
	public int soulGemPerInvest = 10;

	public SpriteSheet icons { get; private set; }
	public int groupId { get; private set; }

	private bool busy;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		guildDialogs = transform.parent.GetComponent<GuildDialogs>();
		icons = new SpriteSheet("UI/GuildDialog/Textures/GuildSkillIcons");

		title = transform.Find("Title").GetComponent<TextMeshEx>();
		guildSkillScrollAdder = transform.Find("ScrollField").GetComponent<GuildSkillScrollAdder>();
		guildSkillScrollAdder.initializingAdder(this);

		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += guildDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += guildDialogs.exit.turnOn;

		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += guildDialogs.back.turnOn;
		listener.OnPressEndDelegateList += guildDialogs.back.turnOn;

		hide();
	}

	/// <summary>Opens on a skill group; its levels and exp are read again first.</summary>
	public IEnumerator open(bool animated, int groupId)
	{
		this.groupId = groupId;

		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.readBandSkillGroup(groupId));
		SystemDialog.hideConnectingSplash();

		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	private void updateInfo()
	{
		title.setText(dbManager.localeString("dialogs", "guildSkill", ((GuildBuildingClassify)groupId).ToString()));
		guildSkillScrollAdder.setGroup(groupId);
	}

	/// <summary>The leader and the right hand may recommend a skill.</summary>
	public bool canRecommend()
	{
		GuildMemberInfoObject self = dbManager.guildDetail.members.Find(x => x.memberId == dbManager.userInfo.memberId);
		return self != null && (self.type == (int)GuildIdentity.Leader || self.type == (int)GuildIdentity.RightHand);
	}

	/// <summary>
	/// Puts coins or soul gems into a skill. What the tribe lacks is refused with a message; what is
	/// spent is taken only when the server took it.
	/// </summary>
	public void invest(int skillId, ResourceType resourceType)
	{
		if (!busy) {
			StartCoroutine(investAnim(skillId, resourceType));
		}
	}

	IEnumerator investAnim(int skillId, ResourceType resourceType)
	{
		busy = true;
		int amount = resourceType == ResourceType.SoulGem ? soulGemPerInvest : coinPerInvest;
		int owned = resourceType == ResourceType.SoulGem ? dbManager.tribeInfo.soulGem : dbManager.tribeInfo.coin;
		if (owned < amount) {
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "guildSkill",
				resourceType == ResourceType.SoulGem ? "notEnoughSoulgem" : "notEnoughCoin"), string.Empty));
			busy = false;
			yield break;
		}

		bool success = false;
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.addBandSkillExp(skillId, resourceType, amount, x => success = x));
		SystemDialog.hideConnectingSplash();

		if (success) {
			if (resourceType == ResourceType.SoulGem) {
				dbManager.tribeInfo.soulGem -= amount;
			} else {
				dbManager.tribeInfo.coin -= amount;
			}
		}
		if (!isHiding()) {
			updateInfo();
		}
		busy = false;
	}

	/// <summary>
	/// Changes the guild's recommended skill, then reads the group again for the new flags and moves
	/// the rally bubble.
	/// </summary>
	public void recommend(int skillId)
	{
		if (!busy && canRecommend()) {
			StartCoroutine(recommendAnim(skillId));
		}
	}

	IEnumerator recommendAnim(int skillId)
	{
		busy = true;
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.changeBandSkillRecommend(skillId));
		yield return StartCoroutine(dbManager.readBandSkillGroup(groupId));
		SystemDialog.hideConnectingSplash();

		// Only one skill is recommended: the flags of the other groups are cleared here too.
		foreach (GuildDetailSkillInfoObject skill in dbManager.guildDetail.skillInfo) {
			if (skill.id != skillId && skill.recommend && dbManager.guildSettings.getSkill(skill.id, 0).groupId != groupId) {
				skill.recommend = false;
			}
		}
		GuildRallyBuilding rally = FindObjectOfType<GuildRallyBuilding>();
		if (rally != null) {
			rally.updateInfo();
		}
		if (!isHiding()) {
			updateInfo();
		}
		busy = false;
	}

	public void close()
	{
		hide();
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
