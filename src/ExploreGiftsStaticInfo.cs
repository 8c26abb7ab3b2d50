/*
 * Builds a record pairing an explore ID with its reward items, either from values or from a JSON
 * object whose "gifts" array holds type/amount entries. Every constructor funnels into init, which
 * appends to the rewards list created by the field initializer.
 */
using System.Collections.Generic;

[System.Serializable]
public class ExploreGiftsStaticInfo
{
    public int exploreID;
    public List<ItemInfoObject> rewards = new List<ItemInfoObject>();

    public ExploreGiftsStaticInfo()
    {
    }

    public ExploreGiftsStaticInfo(int discoveryID, ItemInfoObject[] rewards)
    {
        init(discoveryID, rewards);
    }

    public ExploreGiftsStaticInfo(LitJson.JsonData json)
    {
        ItemInfoObject[] itemInfoObjectArray;
        if (((System.Collections.IDictionary)json).Contains("gifts"))
        {
            itemInfoObjectArray = new ItemInfoObject[json["gifts"].Count];
            for (int index = 0; index < json["gifts"].Count; ++index)
                itemInfoObjectArray[index] = new ItemInfoObject(LitJson.JsonToValue.Int(json["gifts"][index], "type", -1), LitJson.JsonToValue.Int(json["gifts"][index], "amount", -1), 1f);
        }
        else
            itemInfoObjectArray = new ItemInfoObject[0];
        // A missing "gifts" key leaves an empty array here, so rewards ends empty rather than
        // null; a null array passed to the value constructor makes AddRange throw.
        init(LitJson.JsonToValue.Int(json, "id", -1), itemInfoObjectArray);
    }

    private void init(int discoveryID, ItemInfoObject[] rewards)
    {
        exploreID = discoveryID;
        this.rewards.AddRange(rewards);
    }
}
