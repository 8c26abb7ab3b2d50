using UnityEngine;
using System.Collections;

/// <summary>
/// Creates the two dinos of an arena fight and moves them about: to their fighting spots, to the
/// front for a skill, to the winning spot at the end. It also applies the dice results (buffs,
/// energy, healing) to one side. While useUpdate is set (before and after the fight) it ticks the
/// dinos itself; during the fight the game manager ticks them through onGamePlayUpDate.
/// </summary>
public class DVDDinoCreateManager : MonoBehaviour
{
	public enum DinoType
	{
		Offensive = 0,
		Defence = 1
	}

	public DVDDino offensiveDino;
	public DVDDino defenceDino;
	public DinoDynamicInfoObject offensiveDinoInfo { get; private set; }
	public DinoDynamicInfoObject defenceDinoInfo { get; private set; }
	public bool useUpdate = false;

	/// <summary>
	/// Distance from the arena centre of each dino's fighting spot, and of the skill spot.
	/// </summary>
	public float attackDistance = 1.5f;
	public float skillDistance = 0.5f;
	public float winDistance = 0f;
	/// <summary>
	/// Units a second the dinos move to their spots.
	/// </summary>
	public float moveSpeed = 4f;
	/// <summary>
	/// Share of the maximum HP one healing die heals.
	/// </summary>
	public float healPerPoint = 0.05f;

	private Vector3 center;
	private DinoType failDino = DinoType.Defence;
	private int updateFrame;

	public IEnumerator createDino(DinoDynamicInfoObject offensiveInfo, DinoDynamicInfoObject defenceInfo)
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		DVDGameManager manager = DVDGameManager.getRuntime();
		center = transform.position;
		offensiveDinoInfo = offensiveInfo;
		defenceDinoInfo = defenceInfo;
		GameObject dinoObject = null;
		yield return StartCoroutine(AssetBundleResources.createDinoObject(offensiveInfo.curSkin.ToString("00000"), startPosition(DinoType.Offensive), Quaternion.identity, x => dinoObject = x));
		offensiveDino = setDino(dinoObject, offensiveInfo, dbManager, manager.dvdOffensiveInfoTribalInfo, manager.pvpOffensiveGuildSummaryInfoObject, DinoType.Offensive);
		yield return StartCoroutine(AssetBundleResources.createDinoObject(defenceInfo.curSkin.ToString("00000"), startPosition(DinoType.Defence), Quaternion.identity, x => dinoObject = x));
		defenceDino = setDino(dinoObject, defenceInfo, dbManager, manager.dvdDefenceInfoTribalInfo, manager.pvpDefenceGuildSummaryInfoObject, DinoType.Defence);
	}

	/// <summary>
	/// Each dino enters from its own side, a little outside its fighting spot.
	/// </summary>
	private Vector3 startPosition(DinoType type)
	{
		float direction = type == DinoType.Offensive ? -1f : 1f;
		return center + new Vector3(direction * (attackDistance + 3f), 0, 0);
	}

	private DVDDino setDino(GameObject dinoObject, DinoDynamicInfoObject dinoInfo, DatabaseManager dbManager, TribalInfoObject tribal, GuildSummaryInfoObject guild, DinoType type)
	{
		DinoStaticInfoObject staticInfo = dbManager.dinoSettings[dinoInfo.staticDataID];
		if (dinoObject == null) {
			dinoObject = new GameObject("DVDDino_" + type);
			dinoObject.transform.position = startPosition(type);
		}
		// The result dialog reads the fighter's kind and skin from its Dino.
		Dino data = dinoObject.GetComponent<Dino>();
		if (data == null) {
			data = dinoObject.AddComponent<Dino>();
		}
		data.updateDynamicData(dinoInfo);
		DVDDino dino = dinoObject.GetComponent<DVDDino>();
		if (dino == null) {
			dino = dinoObject.AddComponent<DVDDino>();
		}
		float direction = type == DinoType.Offensive ? -1f : 1f;
		// Each dino faces the centre.
		dinoObject.transform.localScale = new Vector3(-direction, 1, 1);
		string element = elementName((int)dinoInfo.element);
		// getAtk is the damage of one attack, made every atkSpeed seconds.
		float attack = Dino.getAtk(dinoInfo, staticInfo, dbManager, tribal, guild);
		if (staticInfo.atkSpeed > 0) {
			dino.attackInterval = staticInfo.atkSpeed;
		}
		dino.init(Dino.getMaxHP(dinoInfo, staticInfo, dbManager, tribal, guild), attack / dino.attackInterval, element);
		return dino;
	}

	private static string elementName(int element)
	{
		switch (element) {
		case 1:
			return DvdConst.ElementFire;
		case 2:
			return DvdConst.ElementWater;
		case 3:
			return DvdConst.ElementWood;
		default:
			return DvdConst.ElementNone;
		}
	}

	public DVDDino getDino(DinoType type)
	{
		return type == DinoType.Offensive ? offensiveDino : defenceDino;
	}

	public void setAttackTarget()
	{
		offensiveDino.attackTarget = defenceDino;
		defenceDino.attackTarget = offensiveDino;
	}

	public void onGamePlayUpDate(int frame)
	{
		offensiveDino.onGamePlayUpDate(frame);
		defenceDino.onGamePlayUpDate(frame);
	}

	void Update()
	{
		if (useUpdate && offensiveDino != null && defenceDino != null) {
			onGamePlayUpDate(updateFrame++);
		}
	}

	public bool isDinoInSkillAnimation()
	{
		return offensiveDino.actionState == DVDDino.ActionState.skill || defenceDino.actionState == DVDDino.ActionState.skill;
	}

	public float getDinoSkillEnger(DinoType type)
	{
		return getDino(type).getSkillEnergyRatio();
	}

	private void moveTo(DVDDino dino, float distanceFromCenter, DinoType type)
	{
		float direction = type == DinoType.Offensive ? -1f : 1f;
		Vector3 target = new Vector3(center.x + direction * distanceFromCenter, dino.transform.position.y, dino.transform.position.z);
		dino.transform.position = Vector3.MoveTowards(dino.transform.position, target, moveSpeed * Time.deltaTime);
	}

	public void setDionToAttackPosition(DinoType type)
	{
		moveTo(getDino(type), attackDistance, type);
	}

	public void setDionToSkillPosition(DinoType type)
	{
		moveTo(getDino(type), skillDistance, type);
	}

	public void setDionToWinPosition(DinoType type)
	{
		moveTo(getDino(type), winDistance, type);
	}

	public void setFailDino(DinoType type)
	{
		failDino = type;
		DVDDino dino = getDino(type);
		dino.state = DVDDino.AttackerState.fail;
		dino.attackTarget = null;
	}

	public bool checkFailDinoAnimationFinish()
	{
		return getDino(failDino).isFailAnimationFinish();
	}

	/// <summary>
	/// Adds the attack and defence dice as arena buffs named after the dice ("AttackPoint",
	/// "DefencePoint"), one level per die.
	/// </summary>
	public void addDinoBuff(int attackPoint, int defencePoint, DinoType type)
	{
		DvdBuffKeeper keeper = getDino(type).getBuffKeeper();
		addPointBuff(keeper, DVDGameManager.DVDDicePointType.AttackPoint.ToString(), attackPoint);
		addPointBuff(keeper, DVDGameManager.DVDDicePointType.DefencePoint.ToString(), defencePoint);
	}

	private void addPointBuff(DvdBuffKeeper keeper, string buffKey, int points)
	{
		if (points <= 0) {
			return;
		}
		if (!DatabaseManager.getRuntime().dvdBuffSettings.ContainsKey(buffKey)) {
			Debug.Log("DatabaseManager has not define buff [" + buffKey + "]");
			return;
		}
		keeper.addBuff(buffKey, points);
	}

	public void addDinoEnergy(int energy, DinoType type)
	{
		getDino(type).addEnergy(energy);
	}

	public void addDinoHP(int healingPoint, DinoType type)
	{
		DVDDino dino = getDino(type);
		dino.heal(dino.maxHP * healPerPoint * healingPoint);
	}
}
