using LitJson;
using System;

/// <summary>
/// The reward a tribal event NPC offers once: an item type (ItemType values, 4 being friendly
/// points) and its amount. Read from the "reward" of the event's start reply.
/// </summary>
[Serializable]
public class OneShotMerchant
{
    public int itemID { get; private set; }
    public int amount { get; private set; }

    public OneShotMerchant(int itemID, int amount)
    {
        this.itemID = itemID;
        this.amount = amount;
    }

    /// <summary>Keys "itemId" (or "type") and "amount"; missing ones read -1 and 0.</summary>
    public OneShotMerchant(JsonData json)
    {
        itemID = JsonToValue.Int(json, "itemId", JsonToValue.Int(json, "type", -1));
        amount = JsonToValue.Int(json, "amount", 0);
    }

    public override string ToString()
    {
        return "[itemID=" + itemID + ", amount=" + amount + "]";
    }
}
