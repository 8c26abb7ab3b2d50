using LitJson;

/// <summary>
/// What destroying one kind of house in a raid gives (the table is indexed by house type - 1):
/// a resource kind and its amount.
/// </summary>
public class PVPDestoryTowerReward
{
	public DatabaseManager.ItemType rewardType;
	public int amount;

	public PVPDestoryTowerReward(DatabaseManager.ItemType rewardType, int amount)
	{
		this.rewardType = rewardType;
		this.amount = amount;
	}

	public PVPDestoryTowerReward(JsonData json)
	{
		rewardType = (DatabaseManager.ItemType)JsonToValue.Int(json, "type", 0);
		amount = JsonToValue.Int(json, "amount", 0);
	}
}
