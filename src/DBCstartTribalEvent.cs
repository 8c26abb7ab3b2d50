using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCstartTribalEventExt
{
    public static IEnumerator startTribalEvent(DatabaseManager dbm, Action<OneShotMerchant> setReward)
    {
        DBCstartTribalEvent cmd = new DBCstartTribalEvent(dbm);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed)
        {
            yield return null;
        }
        setReward(cmd.reward);
    }
}

/// <summary>
/// 【開始部落事件】 API: startTribalEvent. Asks for the reward of the next random village event.
/// </summary>
public class DBCstartTribalEvent : DBCommandBase
{
    /// <summary>The reward the server offers for the event; null when it offers none.</summary>
    public OneShotMerchant reward;

    public DBCstartTribalEvent(DatabaseManager dbm) : base(dbm)
    {
        priority = 100;
        targetAPI = "TribalAction/startTribalEvent";
        apiDebugCode = "TSTE";
    }

    public override IEnumerator execute()
    {
        executing = Status.executing;
        yield return dbm.StartCoroutine(send());
        if (result.isSuccess && result.data != null && result.data.IsObject && ((IDictionary)result.data).Contains("reward"))
            reward = new OneShotMerchant(result.data["reward"]);
        executing = Status.completed;
    }
}
