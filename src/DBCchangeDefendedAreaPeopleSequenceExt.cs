/*
 * Queues a DBCchangeDefendedAreaPeopleSequence command for one tower and waits for it to complete.
 * It then passes the command's result to setResult, so the caller can inspect the response itself.
 */
using UnityEngine;

using LitJson;


[APItype.InformServerWithoutACK]
public static class DBCchangeDefendedAreaPeopleSequenceExt
{
    public static System.Collections.IEnumerator changeDefendedAreaPeopleSequence(this DatabaseManager dbm, Tower tower, System.Action<ResponseType> setResult)
    {
        var changeHouseSkill = new DBCchangeDefendedAreaPeopleSequence(dbm, tower);
        dbm.commandQueue.push(changeHouseSkill);
        while (changeHouseSkill.executing != DBCommandBase.Status.completed)
            yield return null;

        setResult.Invoke(changeHouseSkill.result);
    }
}
