/*
 * Sends the player's FB profile and FB friend list to the server, then polls once per frame until
 * the queued command reads completed. No result is handed back to the caller.
 */
using System.Collections;
using LitJson;
using System.Collections.Generic;

[APItype.InformServerWithACK]
public static class DBCSeandFBInfoExt
{
  public static IEnumerator sendFBInfo(this DatabaseManager dbm, FBInfoObject userFBInfo, List<FBInfoObject> friendsFBInfo)
  {
    DBCSeandFBInfo sendFBInfo = new DBCSeandFBInfo(dbm, userFBInfo, friendsFBInfo);
    dbm.commandQueue.push(sendFBInfo);
    while (sendFBInfo.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCSeandFBInfo : DBCommandBase
{
  public DBCSeandFBInfo(DatabaseManager dbm, FBInfoObject userFBInfo, List<FBInfoObject> friendsFBInfo) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/updateFB";
    this.apiDebugCode = "FUFB";
    // The object is turned into a JSON string and parsed back, so the payload holds a JsonData
    // tree rather than the object itself.
    this.data["FB"] = JsonMapper.ToObject(JsonMapper.ToJson(userFBInfo));
    
    this.data["FBFriends"] = JsonMapper.ToObject(JsonMapper.ToJson(friendsFBInfo));
    
    UnityEngine.Debug.Log("FB : " + JsonMapper.ToJson(userFBInfo));
    UnityEngine.Debug.Log("FBFriends : " + JsonMapper.ToJson(friendsFBInfo));
  }
}
