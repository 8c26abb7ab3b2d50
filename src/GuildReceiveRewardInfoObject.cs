/*
 * Builds a reward entry from a key and a JSON array: the key becomes the sn and each array element
 * becomes a type/amount item with a third argument of 1.
 */
using System.Collections.Generic;

/// <summary>
/// Guild receive reward item.
/// </summary>
public class GuildReceiveRewardInfoObject
{
    public int sn;
    public List<ItemInfoObject> rewards;
    public GuildReceiveRewardInfoObject(){}
    public GuildReceiveRewardInfoObject(string key,LitJson.JsonData json)
    {
        var tmpItems = new List<ItemInfoObject>();
        for (int i = 0; i < json.Count; ++i)
        { 
            tmpItems.Add(new ItemInfoObject(LitJson.JsonToValue.Int(json[i], "type", -1),
                                            LitJson.JsonToValue.Int(json[i], "amount", -1), 
                                            1));
        }
        // int.Parse throws FormatException when key is not an integer string.
        init(int.Parse(key), tmpItems);
    }
    private void init(int sn, List<ItemInfoObject> rewards)
    {
        this.sn = sn;
        this.rewards = rewards;
    }
}
