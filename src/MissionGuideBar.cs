using UnityEngine;

/// <summary>
/// The navi bar that names the mission the guide recommends now (MissionCenter's guide order).
/// Tapping it opens the mission dialog.
/// </summary>
public class MissionGuideBar : UIIcon
{
	private DatabaseManager dbManager;

	public TextMeshEx missionText;
	public HealthBar progressBar;
	public UIEventListener eventListener;

	/// <summary>The mission shown; null when the guide has none.</summary>
	public MissionDynamicInfoObject mission { get; private set; }

	void Start()
	{
		if (eventListener != null)
		{
			eventListener.OnTapDelegateList += onTap;
			eventListener.OnPressEndDelegateList += onTap;
		}
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}

	public void updateInfo()
	{
		dbManager = DatabaseManager.getRuntime();
		MissionCenter missionCenter = dbManager.missionCenter;
		mission = missionCenter.getCurrentGuideMission();
		if (mission == null || !missionCenter.settings.ContainsKey(mission.taskID))
		{
			if (missionText != null)
				missionText.setText(string.Empty);
			return;
		}
		MissionStaticInfoObject data = missionCenter.settings[mission.taskID];
		// Same locale key as the mission lists: the taskID rounded down to a hundred.
		string text = dbManager.localeString("Missions", (mission.taskID - mission.taskID % 100).ToString(), "text");
		if (missionText != null)
			missionText.setText(string.Format(text, data.maxCount, data.argument01));
		if (progressBar != null)
			progressBar.setHPimmed(Mathf.Clamp01(missionCenter.getMissionProgress(mission).progressBar));
	}

	void onTap(GameObject go)
	{
		WindowManager.getRuntime().open("menuDialogs", MenuDialogs.MenuDialogEntry.mission);
	}
}
