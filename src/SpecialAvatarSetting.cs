using LitJson;

/// <summary>
/// Static data of a special soldier avatar: the dino it is bound to and the abilities it gives
/// when fighting with that dino.
/// </summary>
public class SpecialAvatarSetting
{
	public int avatarID;
	public int dinoStaticID;
	public int[] abilityIDs = new int[0];

	public SpecialAvatarSetting(JsonData json)
	{
		avatarID = JsonToValue.Int(json, "avatarId", -1);
		dinoStaticID = JsonToValue.Int(json, "dinoId", -1);
		abilityIDs = JsonToValue.IntArray(json, "abilityIds", new int[0]);
	}
}
