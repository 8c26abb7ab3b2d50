/*
 * Reports a finished village event to the server and waits for the command to complete without
 * reading the reply. The request carries the friend, the event type, whether buying was accepted
 * and the resource type. The helper has no this parameter, so it is called on the static class
 * rather than on a DatabaseManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCendTribalEventExt
{
    public static IEnumerator endTribalEvent(DatabaseManager dbm, int friendID, int eventType, bool acceptBuying, int resourceType)
    {
        DBCendTribalEvent cmd = new DBCendTribalEvent(dbm, friendID, eventType, acceptBuying, resourceType);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
    }
}

/// <summary>
/// 【結束部落事件】 API: endTribalEvent. The village event is done; the server gives its reward.
/// </summary>
public class DBCendTribalEvent : DBCommandBase
{
    public DBCendTribalEvent(DatabaseManager dbm, int friendID, int eventType, bool acceptBuying, int resourceType) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/endTribalEvent";
        apiDebugCode = "TEDE";
        data["friendId"] = friendID;
        data["eventType"] = eventType;
        data["acceptBuying"] = acceptBuying;
        data["resourceType"] = resourceType;
    }
}
