/*
 * Looks up a player by friend id and puts any match into the social hub's search result. The
 * extension only waits. When the reply succeeds, execute either stores the found friend or clears
 * the results and shows a not-found dialog.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCsearchFriendtExt
{
  public static IEnumerator searchFriend(this DatabaseManager dbm, int friendId)
  {
    DBCsearchFriend searchFriend = new DBCsearchFriend(dbm, friendId);
    dbm.commandQueue.push(searchFriend);
    while (searchFriend.executing != DBCommandBase.Status.completed)
    {
      yield return null;
    }
  }
}

public class DBCsearchFriend : DBCommandBase
{
  private int friendId;
  public DBCsearchFriend(DatabaseManager dbm, int friendId) : base(dbm)
  {
    this.priority = 100;
    this.targetAPI = "FriendAction/searchFriend";
    this.apiDebugCode = "FSCF";
    // Kept so the not-found dialog can show the searched id.
    this.friendId = friendId;
    this.data["friendId"] = friendId;
  }

  public override IEnumerator execute()
  {
    this.executing = DBCommandBase.Status.executing;

    yield return dbm.StartCoroutine(this.send());
    if (result.isSuccess)
    {
      // The reply is read as a dictionary so the key can be tested before it is indexed.
      if (((IDictionary)result.data).Contains("friend"))
      {
        dbm.socialHub.setFriendListSearchResult(result.data["friend"]);
      }
      else
      {
        dbm.socialHub.searchResult.Clear();
        // This is awaited before the status is set to completed, so the extension keeps waiting
        // until the dialog coroutine ends.
        yield return dbm.StartCoroutine(SystemDialog.confirmDialog(string.Format(dbm.localeString("dialogs", "friendList", "friendNotFound"), this.friendId), string.Empty));
      }

    }

    this.executing = DBCommandBase.Status.completed;
  }
}
