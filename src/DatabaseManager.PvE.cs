using System.Collections.Generic;
using LitJson;

/// <summary>
/// The story stages' part of the game's data: the stages' settings from the static data, and the
/// stage being fought, set up as a PvE-mode battle of the PvP scene.
/// </summary>
public partial class DatabaseManager
{
	/// <summary>The story stages by chapter and stage ("1-2").</summary>
	public Dictionary<string, PvEStageStaticInfoObject> pveStages = new Dictionary<string, PvEStageStaticInfoObject>();
	/// <summary>The stage being fought, as its button names it ("1-2-1"); empty before one.</summary>
	public string pveStage = string.Empty;

	void loadPvEStages(JsonData json)
	{
		if (!json.Contains("pveStages")) {
			return;
		}
		pveStages.Clear();
		foreach (JsonData stage in json["pveStages"]) {
			PvEStageStaticInfoObject info = new PvEStageStaticInfoObject(stage);
			pveStages[info.summary.stage] = info;
		}
	}

	/// <summary>The stage's settings; null for a stage the static data lacks.</summary>
	public PvEStageStaticInfoObject getPvEStage(string stageId)
	{
		PvEStageStaticInfoObject stage;
		return pveStages.TryGetValue(new Stage(stageId).ToString(), out stage) ? stage : null;
	}

	/// <summary>The stage's entry in the tribe's pveProgress: 0 while not cleared, else 1 more than its stars.</summary>
	public int getPvEProgress(string stageId)
	{
		int index = new Stage(stageId).index;
		return index >= 0 && index < tribeInfo.pveProgress.Length ? tribeInfo.pveProgress[index] : 0;
	}

	/// <summary>
	/// Sets up the stage's fight as a PvE-mode battle: its enemy village, its pass gifts on a win and
	/// its first-time gifts while it is not cleared, and the dino that fights put first among the
	/// tribe's dinos, as the PvP scene takes the first. False for a stage without settings.
	/// </summary>
	public bool setPvEBattle(string stageId, int dinoId)
	{
		PvEStageStaticInfoObject stage = getPvEStage(stageId);
		if (stage == null) {
			return false;
		}
		DinoDynamicInfoObject dino = tribeInfo.dinos.Find(x => x.id == dinoId);
		if (dino != null) {
			tribeInfo.dinos.Remove(dino);
			tribeInfo.dinos.Insert(0, dino);
		}
		pveStage = stageId;
		enemyTribeInfo = stage.createVillage();
		enemyGuildSummary = new GuildSummaryInfoObject();
		List<ItemInfoObject> firstTimeGifts = getPvEProgress(stageId) == 0 ? stage.summary.firstTimeGiftList : new List<ItemInfoObject>();
		pvpSetInfoObject = new PvPSetInfoObject(-1, OrderType.pve_pvp, new MemberNameInfoObject(), string.Empty, 0, 0, 0, 0, 0, 0, string.Empty,
			new PvPHouseCoinInfoObject[0], firstTimeGifts.ToArray(), stage.summary.giftList.ToArray(), new ItemInfoObject[0], new ItemInfoObject[0]);
		return true;
	}

	/// <summary>
	/// Records a fought stage's stars: a won stage's entry in pveProgress becomes 1 more than its stars
	/// (never less than it was), and the missions that read the progress follow; a loss (-1) changes
	/// nothing.
	/// </summary>
	public void recordPvEStage(int starLevel)
	{
		if (starLevel < 0) {
			return;
		}
		Stage stage = new Stage(pveStage);
		// The missions read whole chapters of it.
		if (tribeInfo.pveProgress.Length <= stage.index) {
			System.Array.Resize(ref tribeInfo.pveProgress, stage.ch * Stage.stagesPerChapter);
		}
		tribeInfo.pveProgress[stage.index] = System.Math.Max(tribeInfo.pveProgress[stage.index], starLevel + 1);
		missionCenter.updateMissionProgress();
	}
}
