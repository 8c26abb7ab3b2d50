using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the mission tutorials one at a time. Each update looks for the first registered tutorial,
/// in registration order, whose mission row is not finished, and runs it on the owner when it is
/// not the one run last. currentMission is that tutorial while it runs and null between runs.
/// </summary>
public class MissionFSM
{
    private MonoBehaviour owner;
    private MissionCenter missionCenter;
    private List<MissionTutorial> tutorials = new List<MissionTutorial>();
    private int lastTaskID = -1;

    public MissionTutorial currentMission { get; private set; }

    public MissionFSM(MonoBehaviour owner, MissionCenter missionCenter)
    {
        this.owner = owner;
        this.missionCenter = missionCenter;
    }

    public void add(MissionTutorial tutorial)
    {
        tutorials.Add(tutorial);
    }

    /// <summary>
    /// Starts the current tutorial if none runs. A tutorial is run again only after another one has
    /// run, so a row that stays unfinished does not loop.
    /// </summary>
    public void update()
    {
        if (currentMission != null)
            return;
        MissionTutorial next = tutorials.Find(x => !missionCenter.isMissionTutorialFinished(x.taskID));
        if (next != null && next.taskID != lastTaskID)
            owner.StartCoroutine(execute(next));
    }

    private IEnumerator execute(MissionTutorial tutorial)
    {
        currentMission = tutorial;
        lastTaskID = tutorial.taskID;
        yield return owner.StartCoroutine(tutorial.run());
        currentMission = null;
    }
}
