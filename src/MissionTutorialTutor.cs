using System.Collections;
using UnityEngine;

/// <summary>
/// Guides the mission tutorials (taskIDs 500 to 999) after the first-play tutorial: the first
/// unfinished tutorial mission is put first in the mission guide and the guide bar shows it.
/// SLGgameManager holds it as missionTutorialTutor and calls initialize once the settings are read.
/// </summary>
public class MissionTutorialTutor : MonoBehaviour
{
    private DatabaseManager dbManager;
    private MissionCenter missionCenter;

    public MissionFSM missionFSM { get; private set; }

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        missionCenter = dbManager.missionCenter;
        missionFSM = new MissionFSM(this, missionCenter);
        // One tutorial for every tutorial mission the settings list, in guide order.
        foreach (int taskID in missionCenter.guideSorts)
        {
            if (taskID >= MissionCenter.missionTutorialStart && taskID < 1000)
            {
                int id = taskID;
                missionFSM.add(new MissionTutorial(id, () => guide(id)));
            }
        }
    }

    void Update()
    {
        if (missionFSM != null && missionCenter.isTutorialFinished())
            missionFSM.update();
    }

    /// <summary>
    /// Rebuilds the guide with the mission in front and shows it on the guide bar.
    /// </summary>
    private IEnumerator guide(int taskID)
    {
        missionCenter.sortMissionGuide();
        missionCenter.insertGuideMission(taskID);
        WindowManager windowManager = WindowManager.getRuntime();
        if (windowManager != null && windowManager.naviBars != null && windowManager.naviBars.missionGuideBar != null
            && !windowManager.naviBars.missionGuideBar.isHiding())
            windowManager.naviBars.missionGuideBar.updateInfo();
        yield return null;
    }
}
