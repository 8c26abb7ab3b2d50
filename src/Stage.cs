using System;

/// <summary>
/// A story-mode stage as chapter and stage number, five stages to a chapter. It is read either
/// from an id such as "1-3" or "1-3-2" (extra parts are ignored) or from the tribe's pveProgress,
/// where it is the first stage not yet cleared.
/// </summary>
public class Stage
{
    public const int stagesPerChapter = 5;

    public int ch;
    public int st;

    public Stage(int ch, int st)
    {
        this.ch = ch;
        this.st = st;
    }

    /// <summary>
    /// Parts that are not numbers read 0.
    /// </summary>
    public Stage(string id)
    {
        string[] parts = (id ?? string.Empty).Split('-');
        ch = parts.Length > 0 ? parse(parts[0]) : 0;
        st = parts.Length > 1 ? parse(parts[1]) : 0;
    }

    /// <summary>
    /// An entry of 0 is a stage not cleared yet. With every entry cleared the stage is the one
    /// after the last, so 10 cleared entries give 3-1.
    /// </summary>
    public Stage(int[] pveProgress)
    {
        int i = 0;
        if (pveProgress != null)
        {
            while (i < pveProgress.Length && pveProgress[i] > 0)
                i++;
        }
        ch = i / stagesPerChapter + 1;
        st = i % stagesPerChapter + 1;
    }

    /// <summary>
    /// Zero-based place in pveProgress.
    /// </summary>
    public int index
    {
        get { return (ch - 1) * stagesPerChapter + (st - 1); }
    }

    private static int parse(string s)
    {
        int v;
        // Trailing letters such as the "a" of "2a" are dropped.
        int n = 0;
        while (n < s.Length && char.IsDigit(s[n])) n++;
        return int.TryParse(s.Substring(0, n), out v) ? v : 0;
    }

    public override string ToString()
    {
        return ch + "-" + st;
    }
}
