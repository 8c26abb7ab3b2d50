/*
 * Places a marker bubble over whichever guild building holds the recommended skill, and hides the
 * bubble when no skill is recommended. initialize caches the database manager, which updateInfo
 * needs, so it must run before any later updateInfo call.
 */
using UnityEngine;

public class GuildRallyBuilding : MonoBehaviour {

	DatabaseManager dbManager = null;
	public Transform itemBubble;
	public UIGeneralHouse guildSkill;
	public UIGeneralHouse dinoCombat;
	public UIGeneralHouse tribalCombat;
	public UIGeneralHouse tribalSkill;
	int groupId;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		updateInfo();
	}
	public void updateInfo() {
		GuildDetailSkillInfoObject info = dbManager.guildDetail.skillInfo
			.Find(item => item.recommend == true);
		if (info == null) {
			hideRally();
			return;
		}
		
		var skillInfo = dbManager.guildSettings.skillInfo;
		// The first settings entry of the recommended skill decides which building gets the
		// bubble. A group outside these four cases leaves the bubble where it was.
		switch ((GuildBuildingClassify)skillInfo[info.id][0].groupId) {
		case GuildBuildingClassify.GuildSkill:
			showRally(guildSkill);
			break;
		case GuildBuildingClassify.DinoCombatSkill:
			showRally(dinoCombat);
			break;
		case GuildBuildingClassify.TribalCombatSkill:
			showRally(tribalCombat);
			break;
		case GuildBuildingClassify.TribalSkill:
			showRally(tribalSkill);
			break;
		}
	}

	public void showRally(UIGeneralHouse rallyHouse) {
		itemBubble.gameObject.SetActive(true);
		var pos = rallyHouse.transform.localPosition;
		// Keeps the building's x, lifts the bubble to a fixed height and pulls it forward in z.
		pos.y = 4f;
		pos.z = -3f;
		itemBubble.localPosition = pos;
	}

	public void hideRally() {
		itemBubble.gameObject.SetActive(false);
	}
}
