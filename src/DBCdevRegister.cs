/*
 * Registers this device as a new member. The constructor sends the device's unique identifier and
 * dbm.locale. On success, execute stores the returned id in dbm.id and in PlayerPrefs under
 * memberId, so the id is kept across restarts.
 */
using System.Collections;
using LitJson;
using UnityEngine;

[APItype.InformServerWithACK]
public static class DBCdevRegisterExt
{
	/// <summary>Registers a new member for this device and keeps its id on the device.</summary>
	public static IEnumerator devRegister(this DatabaseManager dbm)
	{
		DBCdevRegister cmd = new DBCdevRegister(dbm);
		dbm.commandQueue.push(cmd);
		while (cmd.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

/// <summary>
/// 【註冊】
/// API： devRegister
/// </summary>
public class DBCdevRegister : DBCommandBase
{
	public DBCdevRegister(DatabaseManager dbm) : base(dbm)
	{
		priority = 200;
		targetAPI = "MemberAction/devRegister";
		apiDebugCode = "MDRG";

		data["device"] = SystemInfo.deviceUniqueIdentifier;
		data["locale"] = dbm.locale;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
		{
			// -1 is the default handed to JsonToValue.Int. PlayerPrefs.Save writes the key to
			// storage right away rather than waiting for the app to quit.
			dbm.id = JsonToValue.Int(result.data, "id", -1);
			PlayerPrefs.SetInt("memberId", dbm.id);
			PlayerPrefs.Save();
		}
		executing = Status.completed;
	}
}
