/// <summary>
/// A mission's progress for display: the fraction done (not clamped) and its "current/target"
/// text.
/// </summary>
public class MissionProgress
{
    public float progressBar { get; private set; }
    public string progressLabel { get; private set; }

    public MissionProgress(float progressBar, string progressLabel)
    {
        this.progressBar = progressBar;
        this.progressLabel = progressLabel;
    }
}
