/*
 * Converts soul bone items into soul bones. The extension queues the command, the overridden
 * execute parses the reply's soulBones array into a list, and the extension hands that list to the
 * callback as an array once the command completes. A failed request leaves the list empty, so the
 * callback still runs, with a zero-length array.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCconvertSoulBoneExt
{
    /// <summary>
    /// Turns soul bone reward items into the soul bones the server rolls for them. The callback
    /// gets the new soul bones, or an empty array when the request fails.
    /// </summary>
    public static IEnumerator convertSoulBone(this DatabaseManager dbm, int[] soulBoneItemIDs, System.Action<SoulBoneInfoObject[]> callBack)
    {
        DBCconvertSoulBone convertSoulBone = new DBCconvertSoulBone(dbm, soulBoneItemIDs);
        dbm.commandQueue.push(convertSoulBone);
        while (convertSoulBone.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        callBack(convertSoulBone.soulBones.ToArray());
    }
}

public class DBCconvertSoulBone : DBCommandBase
{
    /// <summary>
    /// The list starts empty and is only filled from a successful reply that contains soulBones, so
    /// the callback gets an empty array rather than null when nothing is parsed.
    /// </summary>
    public List<SoulBoneInfoObject> soulBones = new List<SoulBoneInfoObject>();

    public DBCconvertSoulBone(DatabaseManager dbm, int[] soulBoneItemIDs)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "DinoAction/convertSoulBone";
        this.apiDebugCode = "DCSB";
        this.data["itemIdList"] = new JsonData();
        this.data["itemIdList"].SetJsonType(JsonType.Array);
        for (int i = 0; i < soulBoneItemIDs.Length; i++) {
            this.data["itemIdList"].Add(soulBoneItemIDs[i]);
        }
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        // Each entry of the reply's soulBones array becomes one SoulBoneInfoObject, in the
        // server's order.
        if (this.result.isSuccess && this.result.data.Contains("soulBones")) {
            JsonData list = this.result.data["soulBones"];
            for (int i = 0; i < list.Count; i++) {
                soulBones.Add(new SoulBoneInfoObject(list[i]));
            }
        }
        this.executing = Status.completed;
    }
}
