using System.Collections;

/// <summary>
/// One mission tutorial of the mission FSM: the taskID it teaches and the steps that run it.
/// isExecuting is true from the start of run until its steps end.
/// </summary>
public class MissionTutorial
{
    public delegate IEnumerator Steps();

    public int taskID { get; private set; }
    public bool isExecuting { get; private set; }
    private Steps steps;

    public MissionTutorial(int taskID, Steps steps)
    {
        this.taskID = taskID;
        this.steps = steps;
    }

    public IEnumerator run()
    {
        isExecuting = true;
        yield return steps();
        isExecuting = false;
    }
}
