/*
 * Represents one market slot: its field, the item on offer, the resource type and amount paid, a
 * discount, and whether it has already been bought. All fields are public and mutable.
 */
using System;
using LitJson;

[Serializable]
public class MarketItemInfoObject
{
    public int fieldID;
    public ItemInfoObject item;
    public int resourceType;
    public int resourceAmount;
    public float discount;
    public bool bought;    
    
    public MarketItemInfoObject()
    {
    }

    public MarketItemInfoObject(int fieldID, ItemInfoObject item, int resourceType, int resourceAmount, float discount, bool bought)
    {
        init(fieldID, item, resourceType, resourceAmount, discount, bought);
    }

    public MarketItemInfoObject(JsonData json)
    {
        // The item is rebuilt from the flat "itemId" and "amount" keys, so its probability is 1.
        // discount falls back to 0 and bought to false, unlike the -1 used for the integer keys.
        init(
            JsonToValue.Int(json , "field", -1),
            new ItemInfoObject( JsonToValue.Int(json , "itemId", -1),
                                JsonToValue.Int(json , "amount", -1)),
            JsonToValue.Int(json , "resourceType", -1),
            JsonToValue.Int(json , "resourceAmount", -1),
            JsonToValue.Float(json , "discount", 0),
            JsonToValue.Bool(json, "bought", false)
        );
    }

    private void init(int fieldID, ItemInfoObject item, int resourceType, int resourceAmount, float discount, bool bought)
    {
        this.fieldID = fieldID;
        this.item = item;
        this.resourceType = resourceType;
        this.resourceAmount = resourceAmount;
        this.discount = discount;
        this.bought = bought;
    }
}
