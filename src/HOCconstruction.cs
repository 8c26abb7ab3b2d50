using System.Collections;
using UnityEngine;

/// <summary>
/// The house of chiefs as a building site. While a construction mission (MissionGroup
/// HOCconstruction) waits, it is activating and the event bar offers it; startMission (from that
/// button or a tap) plays the mission's cutscene and advances it. When all construction missions
/// are finished the village is built again with the finished house.
/// </summary>
public class HOCconstruction : HouseOfChiefs
{
	public new const string prefabPath = "Houses/HOCconstruction";

	public CoroutineUtility.Trigger startMission = new CoroutineUtility.Trigger();
	private bool running;

	/// <summary>True while a construction mission waits to be done.</summary>
	public bool isActivating
	{
		get { return currentMission != null; }
	}

	MissionDynamicInfoObject currentMission
	{
		get
		{
			if (dbManager == null)
				return null;
			return dbManager.missionCenter.missions.Find(x => x.groupID == (int)MissionCenter.MissionGroup.HOCconstruction && !x.finished);
		}
	}

	public override void initialize(TribalManager tribalManager)
	{
		base.initialize(tribalManager);
		startMission.reset();
	}

	protected override void onTap()
	{
		if (isActivating)
			startMission.turnOn();
	}

	void Update()
	{
		if (!running && startMission.isOn())
		{
			startMission.reset();
			if (isActivating)
				StartCoroutine(runMission());
		}
	}

	/// <summary>
	/// Shows the step's cutscene when there is one ("HOCconstruction-" and the taskID), then
	/// finishes and claims the mission; after the last step the village is reloaded with the
	/// finished house.
	/// </summary>
	IEnumerator runMission()
	{
		running = true;
		MissionDynamicInfoObject m = currentMission;
		Cutscene cutscene;
		if (dbManager.cutscenes.TryGetValue("HOCconstruction-" + m.taskID, out cutscene))
		{
			CutscenePlayer player = Instantiate(Resources.Load<Transform>("PvE/CutscenePlayer"), transform.position, Quaternion.identity).GetComponent<CutscenePlayer>();
			player.initialize(windowManager);
			windowManager.hideNaviBars();
			yield return StartCoroutine(player.play(cutscene, transform.position + new Vector3(0f, 2.1f, -4f)));
			Destroy(player.gameObject);
			windowManager.showNaviBars();
		}
		// The step is done once its scene has played; claiming it tells the server and reads the
		// rows again.
		m.count++;
		m.finished = true;
		yield return StartCoroutine(dbManager.missionCenter.completeMission(m));
		if (dbManager.missionCenter.isHOCconstructionCompleted())
			LoadingScreen.loadNextScene("SLG");
		running = false;
	}
}
