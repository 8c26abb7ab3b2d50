using LitJson;

/// <summary>
/// A set of dinos whose souls, equipped together, give an ability: the static ids of the set's
/// members, the ability, and the kind of target the set is recommended for.
/// </summary>
[System.Serializable]
public class DinoSetInfoObject
{
	public int id;
	public int[] dinoIds;
	public int abilityID;
	public int targetType;

	public DinoSetInfoObject(int id, int[] dinoIds, int abilityID, int targetType)
	{
		this.id = id;
		this.dinoIds = dinoIds ?? new int[0];
		this.abilityID = abilityID;
		this.targetType = targetType;
	}

	public DinoSetInfoObject(JsonData json)
		: this(JsonToValue.Int(json, "id", -1), JsonToValue.IntArray(json, "dinoIds", new int[0]),
		       JsonToValue.Int(json, "abilityID", -1), JsonToValue.Int(json, "targetType", -1))
	{
	}
}
