using System;
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCversionCheckExt
{
	/// <summary>
	/// Asks whether this client's version must be updated; result gets the answer and link the
	/// address to get the new version from.
	/// </summary>
	public static IEnumerator versionCheck(this DatabaseManager dbm, string version, Action<bool> result, Action<string> link)
	{
		DBCversionCheck cmd = new DBCversionCheck(dbm, version);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		result(cmd.needUpdate);
		link(cmd.updateLink);
	}
}

/// <summary>
/// 【版本確認】
/// API： versionCheck
/// </summary>
public class DBCversionCheck : DBCommandBase
{
	public bool needUpdate { get; private set; }
	public string updateLink { get; private set; }

	public DBCversionCheck(DatabaseManager dbm, string version) : base(dbm)
	{
		priority = 200;
		targetAPI = "MemberAction/versionCheck";
		apiDebugCode = "MVCK";

		data["version"] = version;
		updateLink = string.Empty;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			needUpdate = JsonToValue.Bool(result.data, "needUpdate", false);
			updateLink = JsonToValue.String(result.data, "link", string.Empty);
		}
		executing = Status.completed;
	}
}
