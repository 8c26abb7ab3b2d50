/// <summary>
/// Priorities of the cameraman's cutscene actions: when one line asks for several, the lowest
/// value is played.
/// </summary>
public enum CutActionPriority
{
    fadeout = 1,
    fadein = 2
}
