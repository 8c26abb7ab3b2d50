/*
 * Sends the upChairMan request for one member. promoteGuildMember queues a DBCupChairMan carrying
 * memberId and yields once. It returns without waiting for the request or its result.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCupChairManExt
{
	public static System.Collections.IEnumerator promoteGuildMember(this DatabaseManager dbm, int memberID)
    {
        // 길드장 위임
        var promoteGuildMember = new DBCupChairMan(dbm, memberID);
        dbm.commandQueue.push(promoteGuildMember);
        yield return null;
    }
}

public class DBCupChairMan : DBCommandBase {
    public DBCupChairMan(DatabaseManager dbm, int memberID)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/upChairMan";
        apiDebugCode = "GAUM";

        data["memberId"] = memberID;
    }
}
