/*
 * Asks the server to roll a newcomer of one profession and hands the result to the caller's
 * callback once the queued command completes. The command fills candidate only from a successful
 * object reply with a "people" key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadPeopleCandidateExt
{
    public static IEnumerator readPeopleCandidate(this DatabaseManager dbm, People.Profession profession, Action<DBCreadPeopleCandidate.Result> setResult)
    {
        DBCreadPeopleCandidate cmd = new DBCreadPeopleCandidate(dbm, profession);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        // setResult is called even when the read failed, so it then receives null and callers must
        // check before use.
        setResult(cmd.candidate);
    }
}

/// <summary>
/// 【讀取新族人】 API: readPeopleCandidate. Asks the server for a newcomer of the profession.
/// </summary>
public class DBCreadPeopleCandidate : DBCommandBase
{
    /// <summary>A newcomer the server rolled: its data, its look and its VIP place.</summary>
    public class Result
    {
        public People.Data people;
        public int avatarID;
        public int vipSequenceSize;
    }

    /// <summary>Null until a successful reply.</summary>
    public Result candidate;

    public DBCreadPeopleCandidate(DatabaseManager dbm, People.Profession profession) : base(dbm)
    {
        priority = 100;
        targetAPI = "PeopleAction/readPeopleCandidate";
        apiDebugCode = "RDPC";
        // The profession is sent as its enum's integer value.
        data["profession"] = (int)profession;
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());
        if (result.isSuccess && result.data != null && result.data.IsObject && ((IDictionary)result.data).Contains("people"))
        {
            candidate = new Result();
            candidate.people = new People.Data(result.data["people"]);
            // A missing avatarID or vipSequenceSize defaults to 0 instead of failing the read.
            candidate.avatarID = JsonToValue.Int(result.data, "avatarID", 0);
            candidate.vipSequenceSize = JsonToValue.Int(result.data, "vipSequenceSize", 0);
        }
        executing = Status.completed;
    }
}
