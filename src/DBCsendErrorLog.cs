/*
 * Builds an error report that carries the log text, the client version and the device model.
 */
using UnityEngine;

/// <summary>
/// 【錯誤回報】
/// API： sendErrorLog
/// </summary>
public class DBCsendErrorLog : DBCommandBase
{
	public DBCsendErrorLog(DatabaseManager dbm, string errorLog) : base(dbm)
	{
		priority = 10;
		targetAPI = "MemberAction/sendErrorLog";
		apiDebugCode = "MSEL";

		data["log"] = errorLog;
		data["version"] = GlobalSettings.version;
		data["device"] = SystemInfo.deviceModel;
	}
}
