/*
 * Wraps one server reply. The first constructor decrypts and parses the JSON text, updates the
 * shared clock offset from "now", and pulls out the success flag, response type, message and data.
 * The second constructor builds a reply directly in code. ErrorType lists the numeric type codes.
 */
using System;
using System.Collections;
using LitJson;

public class ResponseType
{
	public ResponseType(DatabaseManager dbm, string jsonStr)
	{
		// The text is trimmed before decrypting; raw keeps the decrypted text, not the received
		// one.
		jsonStr = DBCommandBase.decrypt(jsonStr.Trim());
		this.raw = jsonStr;
		JsonData jsonData;
		try
		{
			jsonData = JsonMapper.ToObject(jsonStr);
		}
		catch (JsonException)
		{
			// Unparseable text becomes a failure with type 998, the systemError code, and the bad
			// text is appended to the localized message.
			this.isSuccess = false;
			this.type = 998;
			this.message = dbm.localeString("connection", "systemError");
			this.message = this.message + "<p>(" + jsonStr + ")";
			this.data = null;
			return;
		}
		// A missing isSuccess counts as failure.
		this.isSuccess = JsonToValue.Bool(jsonData, "isSuccess", false);
		if (((IDictionary)jsonData).Contains("now"))
		{
			long time = JsonToValue.Long(jsonData, "now", -1L);
			// The offset is server time minus local UTC milliseconds since 1970; a server value of
			// 1,000,500 and a local value of 1,000,000 give 500.
			DatabaseManager.timeDiff = (time - (long)(DateTime.UtcNow - DatabaseManager.Jan1st1970).TotalMilliseconds);
		}
        // Without responseType, type stays 0 and message stays null.
        if (((IDictionary)jsonData).Contains("responseType"))
        {
            this.type = JsonToValue.Int(jsonData["responseType"], "type", -1);
            this.message = JsonToValue.String(jsonData["responseType"], "message", string.Empty);
        }
		if (((IDictionary)jsonData).Contains("data"))
		{
            this.data = jsonData["data"];
        }
		else
		{
			this.data = null;
		}
	}

	public ResponseType(bool isSuccess, int type, string message, JsonData data)
	{
        this.raw = string.Empty;
        this.isSuccess = isSuccess;
		this.type = type;
		this.message = message;
		this.data = data;
	}

	public string raw { get; private set; }

	public bool isSuccess { get; private set; }

	public int type { get; private set; }

	public string message { get; private set; }

	public JsonData data { get; private set; }

	/// <summary>
	/// Each value after an explicit one counts up by 1, so endPvPfailed is 301 and opponentNotFound
	/// is 307.
	/// </summary>
	public enum ErrorType
	{
		memberIDfailed = 100,
		differentLoginHash,
		loginAgain,
		memberIsPvPing,
		versionError,
		sessionFail,
		checkDataFailed = 200,
		houseIsDamaged,
		startPvPfailed = 300,
		endPvPfailed,
		alreadyRevenged,
		opponentIsOnline,
		opponentIsPvPing,
		opponentIsProtected,
		opponentIsBlessed,
		opponentNotFound,
		exchangeCodeInvalid = 402,
		exchangeCodeUsed,
		exchangeCodeOverUsed,
		leGameRepeatedOrder = 501,
		leGameItemNotFound,
		leGameMemberIDnotFound,
		leGameFBShareInfoFail = 600,
		notHocMember = 800,
		hocAssistedRanOut,
		hocNoDino,
		notInHoc,
		hocSoulLvMax,
		systemError = 998,
		timeout = 999,
		maintenance = 1000
	}
}
