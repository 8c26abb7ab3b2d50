/*
 * Holds the static definition of one mission: grouping and sort keys, start and maximum counts, an
 * extra argument, and a list of reward items. The JSON constructor builds the rewards from a
 * "gifts" array and maps the server keys onto the fields before init fills them in.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MissionStaticInfoObject
{
    public int taskID; // 固定的編號
    public int groupID; // 群組編號
    public int groupSort; // 群組內的計算方式(1:最小數字為優先,2:最大數字為優先)
    public int groupType; // 0:顯示 1:不顯示
    public int guideSort; // 推薦排序
    public int globalSort; // 全域排序
    public int initCount; // 初始計數
    public int maxCount; // 最大計數
    // 參數(更新 => 一律讀取計數 更新條件 => 條件ID >= 更新條件 獲獎條件 => 條件ID >= 獲獎條件)
    public int argument01;
    /// <summary>
    /// Created by the initializer and appended to by init, so each constructor call fills a fresh
    /// list.
    /// </summary>
    public List<ItemInfoObject> rewards = new List<ItemInfoObject>();

    public MissionStaticInfoObject()
    {
    }

    public MissionStaticInfoObject(int taskID, int groupID, int groupSort, int groupType, int guideSort, int globalSort, int initCount, int maxCount, int argument01, ItemInfoObject[] rewards)
    {
        init(taskID, groupID, groupSort, groupType, guideSort, globalSort, initCount, maxCount, argument01, rewards);
    }

    public MissionStaticInfoObject(JsonData json)
    {
        ItemInfoObject[] ii;
        // JsonData is treated as a dictionary to test for the key. Without "gifts", an empty array
        // is used so that init can still append.
        if (((IDictionary)json).Contains("gifts"))
        {
            ii = new ItemInfoObject[json["gifts"].Count];
            for (int i = 0; i < json["gifts"].Count; ++i)
            {
                // Gifts carry only "type" and "amount", so every reward gets probability 1.
                ii[i] = new ItemInfoObject(JsonToValue.Int(json["gifts"][i], "type", -1), JsonToValue.Int(json["gifts"][i], "amount", -1));
            }
        }
        else
        {
            ii = new ItemInfoObject[0];
        }
        // The keys do not match the field names one to one: "recommendSort" fills guideSort,
        // "init" fills initCount, "parameter" fills maxCount and "extraParameter" fills
        // argument01.
        init(
            JsonToValue.Int(json , "id", -1),
            JsonToValue.Int(json, "groupId", -1),
            JsonToValue.Int(json, "groupSort", -1),
            JsonToValue.Int(json, "groupType", -1),
            JsonToValue.Int(json, "recommendSort", -1),
            JsonToValue.Int(json, "globalSort", -1),
            JsonToValue.Int(json, "init", -1),
            JsonToValue.Int(json, "parameter", -1),
            JsonToValue.Int(json, "extraParameter", -1),
            ii
        );
    }

    private void init(int taskID, int groupID, int groupSort, int groupType, int guideSort, int globalSort, int initCount, int maxCount, int argument01, ItemInfoObject[] rewards)
    {
        this.taskID = taskID;
        this.groupID = groupID;
        this.groupSort = groupSort;
        this.groupType = groupType;
        this.guideSort = guideSort;
        this.globalSort = globalSort;
        this.initCount = initCount;
        this.maxCount = maxCount;
        this.argument01 = argument01;
        this.rewards.AddRange(rewards);
    }
}
