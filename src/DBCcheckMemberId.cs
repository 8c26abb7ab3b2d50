using System;
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCcheckMemberIdExt
{
	/// <summary>
	/// Checks the member id kept on the device: back gets the server's answer (its response type,
	/// 0 when the member is fine), list the items handed to the member on return.
	/// </summary>
	public static IEnumerator checkMemberId(this DatabaseManager dbm, int id, Action<int> back, Action<ItemInfoObject[]> list)
	{
		DBCcheckMemberId cmd = new DBCcheckMemberId(dbm, id);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		back(cmd.result.isSuccess ? 0 : cmd.result.type);
		list(cmd.items);
	}
}

/// <summary>
/// 【確認會員】
/// API： checkMemberId
/// </summary>
public class DBCcheckMemberId : DBCommandBase
{
	public ItemInfoObject[] items { get; private set; }

	public DBCcheckMemberId(DatabaseManager dbm, int id) : base(dbm)
	{
		priority = 200;
		targetAPI = "MemberAction/checkMemberId";
		apiDebugCode = "MCKM";

		data["id"] = id;
		items = new ItemInfoObject[0];
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess && result.data != null && result.data.Contains("items"))
		{
			JsonData list = result.data["items"];
			items = new ItemInfoObject[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				items[i] = new ItemInfoObject(list[i]);
			}
		}
		executing = Status.completed;
	}
}
