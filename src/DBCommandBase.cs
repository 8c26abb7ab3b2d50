using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using LitJson;

/// <summary>
/// One server call. A command is pushed on DatabaseManager.commandQueue; the queue runs its execute()
/// as a coroutine, which posts data to serverURL + targetAPI and fills result with the reply.
/// </summary>
public class DBCommandBase
{
	public enum Status
	{
		waiting,
		executing,
		completed
	}

	/// <summary>The static data that readStaticData asks for, by kind.</summary>
	public enum API
	{
		all,
		storeGetPackage
	}

	/// <summary>The game server's address; set from GlobalSettings at the start.</summary>
	public static string serverURL = string.Empty;
	public static string resourceURL = string.Empty;
	/// <summary>When the last reply came, in DatabaseManager.now's milliseconds; 0 before any.</summary>
	public static long lastTransmitTime;
	public static float timeoutSeconds = 30f;
	static readonly HttpClient http = new HttpClient();

	protected DatabaseManager dbm;
	public int priority;
	public string targetAPI;
	public string apiDebugCode;
	public JsonData data;
	public Status executing = Status.waiting;
	public ResponseType result;

	public DBCommandBase(DatabaseManager dbm)
	{
		this.dbm = dbm;
		data = new JsonData();
		data.SetJsonType(JsonType.Object);
	}

	/// <summary>Sends and completes; commands that read the reply override it.</summary>
	public virtual IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());
		executing = Status.completed;
	}

	/// <summary>Posts the call with the member's identity and fills result; a timeout or a failed connection gives an error reply.</summary>
	public IEnumerator send()
	{
		JsonData body = new JsonData();
		body["api"] = targetAPI;
		body["memberId"] = dbm.memberId;
		body["loginHash"] = dbm.loginHash ?? string.Empty;
		body["data"] = data;
		Task<string> task = post(serverURL + targetAPI, body.ToJson());
		// The call takes at least a frame; then the headless host waits for the reply, so game
		// time does not run ahead of the network.
		yield return null;
		((IAsyncResult)task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeoutSeconds));
		if (!task.IsCompleted)
		{
			result = new ResponseType(false, (int)ResponseType.ErrorType.timeout, dbm.localeString("connection", "timeout"), null);
		}
		else if (task.IsFaulted || task.IsCanceled || task.Result == null)
		{
			result = new ResponseType(false, (int)ResponseType.ErrorType.timeout, dbm.localeString("connection", "connectionFailed"), null);
		}
		else
		{
			result = new ResponseType(dbm, task.Result);
			lastTransmitTime = DatabaseManager.now;
		}
		if (!result.isSuccess)
		{
			Debug.LogWarning(apiDebugCode + " " + targetAPI + " failed: " + result.type + " " + result.message);
		}
	}

	static async Task<string> post(string url, string json)
	{
		using (HttpResponseMessage reply = await http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")))
		{
			return await reply.Content.ReadAsStringAsync();
		}
	}

	/// <summary>The reply's message for a dialog, with its error code.</summary>
	public string getErrorMessage()
	{
		if (result == null)
		{
			return dbm.localeString("connection", "systemError");
		}
		return result.message + "<p>(" + apiDebugCode + result.type + ")";
	}

	/// <summary>The game server stand-in sends its replies as plain text, so a body passes through as it is.</summary>
	public static string decrypt(string body)
	{
		return body;
	}
}
