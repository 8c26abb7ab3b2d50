/*
 * Fetches the guild close-box reward entries. readAltarDevoteCloseBox queues the command and waits
 * for it. On success with an "altarDevoteCloseBox" array, execute adds one
 * GuildCloseBoxItemInfoObjec to dbm.guildCloseBoxItemList for each element.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadAltarDevoteCloseBoxExt
{
	public static System.Collections.IEnumerator readAltarDevoteCloseBox(this DatabaseManager dbm)
    {
        // 수호절 용 보상 상자 수령
        var readAltarDevoteCloseBox = new DBCreadAltarDevoteCloseBox(dbm);
        dbm.commandQueue.push(readAltarDevoteCloseBox);
        while (readAltarDevoteCloseBox.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCreadAltarDevoteCloseBox : DBCommandBase {
    public DBCreadAltarDevoteCloseBox(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readAltarDevoteCloseBox";
        apiDebugCode = "GDRCB";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        // The list is not cleared first, so reading twice keeps the earlier entries and appends
        // the new ones after them. For example, 2 boxes read twice leave 4 entries.
        if (result.isSuccess && result.data.Keys.Contains("altarDevoteCloseBox"))
        {
            JsonData infos = result.data["altarDevoteCloseBox"];
            for (int i = 0; i < infos.Count; i++)
                dbm.guildCloseBoxItemList.Add(new GuildCloseBoxItemInfoObjec(infos[i]));
        }

        executing = Status.completed;
    }
}
