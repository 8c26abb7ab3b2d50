/*
 * Parses a guild altar devotion event's static setup from one JSON object: name, three timestamps,
 * lottery prices, devotable items, gift tiers and close-box entries. The JSON constructor reads
 * the "staticAltarDevoteItems", "staticAltarDevoteGifts" and "staticAltarDevoteCloseBox" arrays
 * into GuildStaticAltarDevoteItemInfoObject, GuildStaticAltarDevoteGifts and
 * GuildStaticAltarCloseBox lists, then passes everything to init. The three helper types below are
 * plain holders; the item and close-box types can also read JSON themselves, using the same keys
 * the outer parser reads inline.
 */
using System.Collections.Generic;

/// <summary>
/// Guild altar devote info object.
/// </summary>
[System.Serializable]
public class GuildStaticAltarDevoteInfoObject
{
    /// <summary>
    /// Name of the altar devote.
    /// </summary>
    public string name;
    /// <summary>
    /// 祭台開始時間.
    /// </summary>
    public long startTime;
    /// <summary>
    /// 祭台結束時間.
    /// </summary>
    public long endTime;
    /// <summary>
    /// 祭台結算時間.
    /// </summary>
    public long accountTime;
    /// <summary>
    /// 積分一抽價格(界界貢獻紀錄).
    /// </summary>
    public int oneLottery;
    /// <summary>
    /// 積分十抽價格(界界貢獻紀錄).
    /// </summary>
    public int tenLottery;
    /// <summary>
    /// Gmc 類型.
    /// </summary>
    public List<GuildStaticAltarDevoteItemInfoObject> altarDevoteItems = new List<GuildStaticAltarDevoteItemInfoObject>();
    /// <summary>
    /// 獎勵物品.
    /// </summary>
    public List<GuildStaticAltarDevoteGifts> altarDevoteGifts = new List<GuildStaticAltarDevoteGifts>();
    /// <summary>
    /// 界界寶箱.
    /// </summary>
    public List<GuildStaticAltarCloseBox> altarDevoteCloseBox = new List<GuildStaticAltarCloseBox>();
    /// <summary>
    /// Initializes a new instance of the <see cref="GuildStaticAltarDevoteInfoObject"/> class.
    /// </summary>
    public GuildStaticAltarDevoteInfoObject()
    {

    }
    /// <summary>
    /// Initializes a new instance of the <see cref="GuildStaticAltarDevoteInfoObject"/> class.
    /// </summary>
    /// <param name="json">Json.</param>
    public GuildStaticAltarDevoteInfoObject(LitJson.JsonData json)
    {
        // Each section below builds its list before checking its key, so a missing array leaves an
        // empty list, never null.
        var tmpString = string.Empty;
        var tmpDevoteItems = new   List<GuildStaticAltarDevoteItemInfoObject>();
        tmpString = "staticAltarDevoteItems";
        // Casting to IDictionary lets Contains test for the key first, since indexing a missing
        // key on a LitJson object throws KeyNotFoundException.
        if (((System.Collections.IDictionary)json).Contains(tmpString))
        {
            for (int i = 0; i < json[tmpString].Count; ++i)
            {
                // Only sn, dinoId and limits are read per entry, each with -1 fallback.
                tmpDevoteItems.Add(new GuildStaticAltarDevoteItemInfoObject(LitJson.JsonToValue.Int(json[tmpString][i], "sn", -1),
                                                                            LitJson.JsonToValue.Int(json[tmpString][i], "dinoId", -1),
                                                                            LitJson.JsonToValue.Int(json[tmpString][i], "limits", -1)));
            }
        }
        var tmpDevoteGifts = new   List<GuildStaticAltarDevoteGifts>();
        tmpString = "staticAltarDevoteGifts";
        if (((System.Collections.IDictionary)json).Contains(tmpString))
        {
            for (int i = 0; i < json[tmpString].Count; ++i)
            {
                // A gift tier's id lands in the sn field of GuildStaticAltarDevoteGifts.
                var tmpId = LitJson.JsonToValue.Int(json[tmpString][i], "id", -1);
                var tmpDevoteIds = new List<int>();
                // devoteIds and gifts are optional per tier; either may be absent and then leaves
                // its list empty.
                if (((System.Collections.IDictionary)json[tmpString][i]).Contains("devoteIds"))
                {
                    for (int j = 0; j < json[tmpString][i]["devoteIds"].Count; ++j)
                    {
                        // The explicit (int) conversion of JsonData requires each devoteIds entry
                        // to hold a JSON int; LitJson throws InvalidCastException otherwise.
                        tmpDevoteIds.Add((int)json[tmpString][i]["devoteIds"][j]);
                    }
                }
                var tmpRewards = new List<ItemInfoObject>();
                if (((System.Collections.IDictionary)json[tmpString][i]).Contains("gifts"))
                {
                    for (int j = 0; j < json[tmpString][i]["gifts"].Count; ++j)
                    {
                        // Each gift becomes an ItemInfoObject of type and amount, with 1 as its
                        // third argument.
                        tmpRewards.Add(new ItemInfoObject(LitJson.JsonToValue.Int(json[tmpString][i]["gifts"][j], "type", -1),
                                                          LitJson.JsonToValue.Int(json[tmpString][i]["gifts"][j], "amount", -1),
                                                          1));
                    }
                }
                // Tiers with no devoteIds or gifts are still added.
                tmpDevoteGifts.Add(new GuildStaticAltarDevoteGifts(tmpId, tmpDevoteIds, tmpRewards));
            }
        }
        var tmpCloseBox = new   List<GuildStaticAltarCloseBox>();
        tmpString = "staticAltarDevoteCloseBox";
        if (((System.Collections.IDictionary)json).Contains(tmpString))
        {
            for (int i = 0; i < json[tmpString].Count; ++i)
            {
                // Close-box entries read dinoId and amount with -1 fallbacks.
                tmpCloseBox.Add(new GuildStaticAltarCloseBox(LitJson.JsonToValue.Int(json[tmpString][i], "dinoId", -1),
                                                             LitJson.JsonToValue.Int(json[tmpString][i], "amount", -1)));
            }
        }
        // Missing times fall back to -1L, prices to -1 and name to the empty string.
        init(LitJson.JsonToValue.String(json, "name", string.Empty),
             LitJson.JsonToValue.Long(json, "startTime", -1L), 
             LitJson.JsonToValue.Long(json, "endTime", -1L), 
             LitJson.JsonToValue.Long(json, "accountTime", -1L), 
             LitJson.JsonToValue.Int(json, "oneLottery", -1),
             LitJson.JsonToValue.Int(json, "tenLottery", -1),
             tmpDevoteItems, 
             tmpDevoteGifts, 
             tmpCloseBox);
    }

    /// <summary>
    /// Assigns the three parsed lists in place of the ones made by the field initializers, so only
    /// the parameterless constructor keeps those initial empty lists.
    /// </summary>
    void init(string name, long startTime, long endTime, long accountTime, int oneLottery, int tenLottery, List<GuildStaticAltarDevoteItemInfoObject> devoteItems, List<GuildStaticAltarDevoteGifts> devoteGifts, List<GuildStaticAltarCloseBox> closeBox)
    {
        this.name = name;
        this.startTime = startTime;
        this.endTime = endTime;
        this.accountTime = accountTime;
        this.oneLottery = oneLottery;
        this.tenLottery = tenLottery;
        // The lists are stored by reference; no copy is made.
        this.altarDevoteItems = devoteItems;
        this.altarDevoteGifts = devoteGifts;
        this.altarDevoteCloseBox = closeBox;
    }
}

/// <summary>
/// Gmc 類型.
/// </summary>
public class GuildStaticAltarDevoteItemInfoObject
{
    public int sn;
    public int dinoId;
    public int limits;

    /// <summary>
    /// Leaves all three fields zero.
    /// </summary>
    public GuildStaticAltarDevoteItemInfoObject()
    {

    }

    public GuildStaticAltarDevoteItemInfoObject(int sn,int dinoId,int limits)
    {
        init(sn, dinoId, limits);
    }

    /// <summary>
    /// Reads the same keys as the outer parser, with -1 fallbacks.
    /// </summary>
    public GuildStaticAltarDevoteItemInfoObject(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "sn", -1), 
             LitJson.JsonToValue.Int(json, "dinoId", -1), 
             LitJson.JsonToValue.Int(json, "limits", -1));
    }

    void init(int sn,int dinoId,int limits)
    {
        this.sn = sn;
        this.dinoId = dinoId;
        this.limits = limits;
    }
}

/// <summary>
/// 獎勵物品.
/// </summary>
public class GuildStaticAltarDevoteGifts
{
    /// <summary>
    /// devoteIds holds raw ints from the JSON "devoteIds" array; rewards holds the tier's gift
    /// items.
    /// </summary>
    public int sn;
    public List<int> devoteIds;
    public List<ItemInfoObject> rewards;

    /// <summary>
    /// Stores the given lists as they are, null included; the outer parser always passes non-null
    /// lists.
    /// </summary>
    public GuildStaticAltarDevoteGifts(int sn, List<int> devoteIds, List<ItemInfoObject> rewards)
    {
        this.sn = sn;
        this.devoteIds = devoteIds;
        this.rewards = rewards;
    }
}

/// <summary>
/// 界界寶箱.
/// </summary>
public class GuildStaticAltarCloseBox
{
    public int dinoId;
    public int amount;

    public GuildStaticAltarCloseBox(int dinoId,int amount)
    {
        init(dinoId, amount);
    }

    /// <summary>
    /// Reads "dinoId" and "amount" with -1 fallbacks.
    /// </summary>
    public GuildStaticAltarCloseBox(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "dinoId", -1), 
             LitJson.JsonToValue.Int(json, "amount", -1));
    }

    void init(int dinoId,int amount)
    {
        this.dinoId = dinoId;
        this.amount = amount;
    }
}
