/*
 * Updates the guild bulletin and its outer bulletin. updateGuildBulletin queues the command and
 * yields once, without waiting for the request or its result. When outerBulletin is left out, its
 * default empty string is sent as given.
 */
using UnityEngine;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCupBulletinExt
{
	public static System.Collections.IEnumerator updateGuildBulletin(
        this DatabaseManager dbm, string bulletin, string outerBulletin = "")
    {
        // 공지사항 알리기
        var updateGuildBulletin = new DBCupBulletin(dbm, bulletin, outerBulletin);
        dbm.commandQueue.push(updateGuildBulletin);
        yield return null;
    }
}

public class DBCupBulletin : DBCommandBase {
    public DBCupBulletin(DatabaseManager dbm, string bulletin, string outerBulletin)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/upBulletin";
        apiDebugCode = "GAUB";

        data["bulletin"] = bulletin;
        data["outerBulletin"] = outerBulletin;
    }
}
