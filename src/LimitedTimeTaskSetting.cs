/*
 * Holds a timed task event: an id, a title, start and end times, and the ids of the tasks it
 * contains, built from arguments or from a JSON entry.
 */
using LitJson;
using System;
using System.Collections.Generic;

[Serializable]
public class LimitedTimeTaskSetting
{
    public int id { get; private set; }
    public string title { get; private set; }
    public long startTime { get; private set; }
    public long endTime { get; private set; }
    /// <summary>
    /// Returns a read-only wrapper over the internal list, so callers cannot add or remove ids.
    /// </summary>
    public IList<int> taskIDs { get { return _taskIDs.AsReadOnly(); } }

    private List<int> _taskIDs;

    public LimitedTimeTaskSetting()
    {
        this._taskIDs = new List<int>();
    }

	/// <summary>
	/// Chains to the parameterless constructor so that _taskIDs exists before init appends to it.
	/// </summary>
	public LimitedTimeTaskSetting(int id, string title, long startTime, long endTime, int[] taskIDs) : this()
    {
        init(id, title, startTime, endTime, taskIDs);
    }

	public LimitedTimeTaskSetting(JsonData json) : this()
    {
        init(JsonToValue.Int(json, "id", -1),
             JsonToValue.String(json, "title", string.Empty),
             JsonToValue.Long(json, "startTime", -1),
             JsonToValue.Long(json, "endTime", -1),
             JsonToValue.IntArray(json, "tasks", null));
    }

    private void init(int id, string title, long startTime, long endTime, int[] taskIDs)
    {
        this.id = id;
        this.title = title;
        this.startTime = startTime;
        this.endTime = endTime;
        // A null array, such as the fallback for a missing "tasks" key, leaves the list empty.
        if (taskIDs != null)
        {
            this._taskIDs.AddRange(taskIDs);
        }
    }
}
