using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Draws from a totem summon offer, once or as a batch. The reply's data["items"] is what the draw
/// gave: an array of items.
/// </summary>
public class DBCdrawGacha : DBCommandBase
{
    public List<ItemInfoObject> items = new List<ItemInfoObject>();

    public DBCdrawGacha(DatabaseManager dbm, int drawId, int count)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "GachaAction/draw";
        this.apiDebugCode = "DRAW";
        this.data["drawId"] = drawId;
        this.data["count"] = count;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess && this.result.data != null && this.result.data.IsObject
            && ((IDictionary)this.result.data).Contains("items") && this.result.data["items"].IsArray) {
            JsonData list = this.result.data["items"];
            for (int i = 0; i < list.Count; i++) {
                this.items.Add(new ItemInfoObject(list[i]));
            }
        }
        this.executing = Status.completed;
    }
}
