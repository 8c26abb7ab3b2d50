using LitJson;
using System;

/// <summary>
/// The player's row of one mission: its counter, finished flag and the time window in which it
/// runs and can be claimed. The static side of the mission is MissionStaticInfoObject, by taskID.
/// </summary>
[Serializable]
public class MissionDynamicInfoObject
{
    /// <summary>
    /// Added to the sort value of rows that are not finished, so every claimable row sorts above
    /// them whatever its globalSort.
    /// </summary>
    public const int unfinishedSortOffset = 1000000;

    public int taskID;
    public int groupID;
    public int count;
    public bool finished;
    public long startTime;
    public long finishEndTime;
    public long rewardEndTime;

    public MissionDynamicInfoObject()
    {
    }

    public MissionDynamicInfoObject(int taskID, int groupID, int count, bool finished, long startTime, long finishEndTime, long rewardEndTime)
    {
        init(taskID, groupID, count, finished, startTime, finishEndTime, rewardEndTime);
    }

    /// <summary>
    /// Keys: "id", "groupId", "count", "finished", "startTime", "finishEndTime", "rewardEndTime".
    /// Missing times read 0, so an untimed row counts as started.
    /// </summary>
    public MissionDynamicInfoObject(JsonData json)
    {
        init(
            JsonToValue.Int(json, "id", -1),
            JsonToValue.Int(json, "groupId", -1),
            JsonToValue.Int(json, "count", 0),
            JsonToValue.Bool(json, "finished", false),
            JsonToValue.Long(json, "startTime", 0),
            JsonToValue.Long(json, "finishEndTime", 0),
            JsonToValue.Long(json, "rewardEndTime", 0)
        );
    }

    private void init(int taskID, int groupID, int count, bool finished, long startTime, long finishEndTime, long rewardEndTime)
    {
        this.taskID = taskID;
        this.groupID = groupID;
        this.count = count;
        this.finished = finished;
        this.startTime = startTime;
        this.finishEndTime = finishEndTime;
        this.rewardEndTime = rewardEndTime;
    }

    /// <summary>
    /// Lower sorts first: finished rows keep their globalSort, the others are pushed below all of
    /// them in the same order.
    /// </summary>
    public int getSortValue(int globalSort)
    {
        return finished ? globalSort : globalSort + unfinishedSortOffset;
    }

    public override string ToString()
    {
        return "[taskID=" + taskID + ", groupID=" + groupID + ", count=" + count + ", finished=" + finished + "]";
    }
}
