/*
 * Extension that hands the error log text straight to the manager's sendErrorLogCommand.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;

[APItype.RequestingData]
public static class DBCsendErrorLogExt
{
	public static void sendErrorLog(this DatabaseManager dbm,string errorLogString)
	{
        dbm.sendErrorLogCommand(errorLogString);
    }
}
