/*
 * Sends the player's answer to a friend request and reports back through a callback. The extension
 * polls each frame until execute has sent the request and marked it completed, then passes
 * addFriendSuccess on.
 */
using System.Collections;
using LitJson;
using System;

[APItype.InformServerWithACK]
public static class DBCagreeFriendExt
{
  public static IEnumerator agreeFriend(this DatabaseManager dbm, int friendId, bool isAgree, Action<bool> result)
  {
    DBCagreeFriend agreeFriend = new DBCagreeFriend(dbm, friendId, isAgree);
    dbm.commandQueue.push(agreeFriend);
    while (agreeFriend.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
    result(agreeFriend.addFriendSuccess);
  }
}

public class DBCagreeFriend : DBCommandBase
{
  public bool addFriendSuccess;
  public DBCagreeFriend(DatabaseManager dbm, int friendId, bool isAgree) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/agreeFriend";
    this.apiDebugCode = "FAGF";
    this.data["friendId"] = friendId;
    this.data["agree"] = isAgree;
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;
    yield return dbm.StartCoroutine(this.send());

    // The flag mirrors only whether the request succeeded, so a successful refusal (isAgree false)
    // also yields true.
    if (!result.isSuccess)
    {
      addFriendSuccess = false;
    }
    else
    {
      addFriendSuccess = true;
    }

    this.executing = DBCommandBase.Status.completed;
  }
}
