using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills the skill dialog's scroll field with one row per skill of a group, in id order. Rows are
/// created on demand and reused; rows beyond the group are parked out of sight.
/// </summary>
public class GuildSkillScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private GuildSkillDialog guildSkillDialog;

	public Transform guildSkillDisplayPrefab;
	private List<Transform> items = new List<Transform>();
	private List<int> skillIds = new List<int>();

	public void initializingAdder(GuildSkillDialog guildSkillDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.guildSkillDialog = guildSkillDialog;
		base.initializingAdder();
	}

	/// <summary>The skills whose settings put them in the group (their level 0 entry's groupId).</summary>
	public void setGroup(int groupId)
	{
		skillIds.Clear();
		foreach (KeyValuePair<int, List<GuildStaticSkillInfoObject>> skill in dbManager.guildSettings.skillInfo) {
			if (skill.Value.Count > 0 && skill.Value[0].groupId == groupId) {
				skillIds.Add(skill.Key);
			}
		}
		skillIds.Sort();
		updateInfo();
	}

	public override void updateInfo()
	{
		for (int i = items.Count; i < skillIds.Count; i++) {
			createNewElement(i);
		}

		for (int i = 0; i < items.Count; i++) {
			if (i < skillIds.Count) {
				items[i].GetComponent<GuildSkillDisplay>().setItem(skillIds[i]);
				showAnItem(items[i]);
			} else {
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		if (skillIds.Count > 0) {
			content.height += (items[0].GetComponent<UIComponent>().height + margin.y + margin.w) * skillIds.Count;
		}
		if (content.height < scrollField.height) {
			content.height = scrollField.height;
		}
	}

	/// <summary>Rows stack downwards and must be created in index order.</summary>
	protected override void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(guildSkillDisplayPrefab);
		item.GetComponent<GuildSkillDisplay>().initialize(guildSkillDialog);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 localPosition = new Vector3(scrollField.width / 2f, 0f, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		if (i == 0) {
			localPosition.y = -padding.y - (margin.y + height / 2f);
		} else {
			localPosition.y = items[i - 1].localPosition.y - height - (margin.y + margin.w);
		}
		item.localPosition = localPosition;
	}
}
