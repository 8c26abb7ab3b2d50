using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Brings the villagers equipped on the attacking dino into a PvP raid as soldiers: each slot of
/// the dino's equipPeopleIds holding a villager becomes a soldier of her profession's figure
/// (Soldier_&lt;profession&gt; of the soldier bundle), her HP and attack scaled by the profession's
/// soldier setting, walking behind the dino. Each game frame it sends the soldiers that stand
/// without a target on to the nearest standing house.
/// </summary>
public class PVPSoldierCreateManager : MonoBehaviour
{
	public List<Soldier> soldiers = new List<Soldier>();

	/// <summary>
	/// Creates the soldiers of the dino's two slots; returns each slot's troop, null for an empty
	/// slot or a villager without a soldier figure.
	/// </summary>
	public SoldierInfoObject[] createSoldiers(Dino dino, TribalInfoObject attacker)
	{
		SoldierInfoObject[] troops = new SoldierInfoObject[2];
		if (dino == null || dino.dynamicData == null || attacker == null) {
			return troops;
		}
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		List<int> ids = dino.dynamicData.equipPeopleIds;
		for (int i = 0; i < troops.Length && i < ids.Count; i++) {
			People people = ids[i] < 0 ? null : attacker.people.Find(x => x.id == ids[i]);
			if (people == null) {
				continue;
			}
			Transform prefab = AssetBundleResources.getSoldierPrefab(((int)people.profession).ToString("000"));
			if (prefab == null) {
				continue;
			}
			SoldierStaticInfoObject setting;
			SoldierInfoObject troop = dbManager.soldierSettings.TryGetValue((int)people.profession, out setting) ?
				new SoldierInfoObject(setting.id, setting.attackType, setting.hpMultiplier, setting.dpsMultiplier, setting.activeSkills, setting.passiveSkills) :
				new SoldierInfoObject((int)people.profession, 0, 1, 1, new int[0], new int[0]);
			Vector3 position = dino.transform.position + new Vector3(-1f - i, 0f, 0f);
			GameObject creatPoint = new GameObject("SoldierCreatPoint" + (i + 1));
			creatPoint.transform.position = position;
			Transform t = Instantiate(prefab, position, Quaternion.identity);
			t.name = "Soldier" + (i + 1);
			Soldier soldier = t.GetComponent<Soldier>();
			soldier.soldierID = people.id;
			soldier.creatPoint = creatPoint;
			soldier.offSetSeed = i * 50;
			soldier.init(ActorType.Soldier);
			t.GetComponent<HPController>().setMaxHP(people.hp * troop.hpBuff);
			soldier.dps = people.dps * troop.attackBuff;
			soldier.attackSkillOrder.Add(BuffStaticInfoObject.Order.OnAttack);
			soldiers.Add(soldier);
			troops[i] = troop;
		}
		return troops;
	}

	/// <summary>
	/// A soldier standing, or still on a house that fell, goes on to the nearest standing house.
	/// </summary>
	public void updateTargets()
	{
		for (int i = 0; i < soldiers.Count; i++) {
			Soldier soldier = soldiers[i];
			if (soldier == null || (soldier.state != Soldier.AttackerState.idle && soldier.state != Soldier.AttackerState.action)) {
				continue;
			}
			PVPHouse target = soldier.attackTarget as PVPHouse;
			if (target != null && target.state != PVPHouse.DefenserState.dead) {
				continue;
			}
			PVPHouse house = PVPHouse.nearestStanding(soldier.transform.position.x);
			if (house == null) {
				continue;
			}
			soldier.setAttackTarget(house);
			soldier.state = Soldier.AttackerState.action;
			soldier.actionState = Soldier.ActionState.walk;
		}
	}
}
