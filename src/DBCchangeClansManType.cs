/*
 * Changes a member's guild position type. changeClansManType only queues the command and yields
 * once, so the caller resumes without waiting for the request or its result. The command sends
 * memberId and type and adds no execute of its own.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCchangeClansManTypeExt
{
	public static System.Collections.IEnumerator changeClansManType(this DatabaseManager dbm, int memberID, int guildPositionType)
    {
        // 직위 변경(길드장의 경우 길드 위임)
        var changeClansManType = new DBCchangeClansManType(dbm, memberID, guildPositionType);
        dbm.commandQueue.push(changeClansManType);
        yield return null;
    }
}

public class DBCchangeClansManType : DBCommandBase {
    public DBCchangeClansManType(DatabaseManager dbm, int memberID, int guildPositionType)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/changeClansManType";
        apiDebugCode = "CCMT";

        data["memberId"] = memberID;
        data["type"] = guildPositionType;
    }
}
