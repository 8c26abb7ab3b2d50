/*
 * Requests dinosaurs out of the guild close box. createDinoByCloseBox queues the command, with the
 * requested count sent as "num", and waits for it. It then passes output to dinoList. Execute
 * builds one DinoDynamicInfoObject for each element of the reply's "dino" array.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCcreateDinoByCloseBoxExt
{
	public static System.Collections.IEnumerator createDinoByCloseBox(this DatabaseManager dbm, int createDinoTimes, System.Action<DinoDynamicInfoObject[]> dinoList)
    {
        var createDinoByCloseBox = new DBCcreateDinoByCloseBox(dbm, createDinoTimes);
        dbm.commandQueue.push(createDinoByCloseBox);
        while (createDinoByCloseBox.executing != DBCommandBase.Status.completed)
            yield return null;

        // 길드표창함에서 공룡 꺼내기
        dinoList.Invoke(createDinoByCloseBox.output);
    }
}

public class DBCcreateDinoByCloseBox : DBCommandBase {
    public DinoDynamicInfoObject[] output;

    public DBCcreateDinoByCloseBox(DatabaseManager dbm, int createDinoTimes)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/createDinoByCloseBox";
        apiDebugCode = "GDCDCB";

        data["num"] = createDinoTimes;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;
        

        yield return dbm.StartCoroutine(send());

        if (result.isSuccess)
        {
            // On failure output is never assigned, so dinoList receives null. On success the array
            // length follows the reply rather than num: a "dino" array of 3 entries gives 3
            // objects.
            output = new DinoDynamicInfoObject[result.data["dino"].Count];
            for (int i = 0; i < output.Length; ++i)
            {
                output[i] = new DinoDynamicInfoObject(result.data["dino"][i]);
            }
        }

        executing = Status.completed;
    }
}
