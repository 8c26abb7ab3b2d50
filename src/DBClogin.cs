/*
 * Logs the stored member in; the request carries dbm.id, the game version and the locale. On
 * success, execute keeps the reply's loginHash in dbm.loginHash, which send puts into each later
 * request, and replaces dbm.userInfo when the reply has a member record.
 */
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCloginExt
{
	/// <summary>Logs the member in: the session's hash and the member's own record.</summary>
	public static IEnumerator login(this DatabaseManager dbm)
	{
		DBClogin cmd = new DBClogin(dbm);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// 【登入】
/// API： login
/// </summary>
public class DBClogin : DBCommandBase
{
	public DBClogin(DatabaseManager dbm) : base(dbm)
	{
		priority = 200;
		targetAPI = "MemberAction/login";
		apiDebugCode = "MLGN";

		data["id"] = dbm.id;
		data["version"] = GlobalSettings.version;
		data["locale"] = dbm.locale;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			// string.Empty is passed as JsonToValue.Int's default here.
			dbm.loginHash = JsonToValue.String(result.data, "loginHash", string.Empty);
			if (result.data.Contains("member"))
			{
				dbm.userInfo = new FriendInfoObject(result.data["member"]);
			}
		}
		executing = Status.completed;
	}
}
