using LitJson;

/// <summary>
/// A player whose dino in the house of chiefs can be boosted: who it is (name, picture, totem),
/// how the player knows them (friend, guild member), and the dino placed there.
/// </summary>
public class HouseOfChiefsAssistInfoObject
{
	public int memberID;
	public string name;
	public string img;
	public int totem;
	public bool friend;
	public bool clansMan;
	public int dinoID;
	public int dinoSkin;
	public int dinoLevel;

	public HouseOfChiefsAssistInfoObject(JsonData json)
	{
		memberID = JsonToValue.Int(json, "memberId", -1);
		name = JsonToValue.String(json, "name", string.Empty);
		img = JsonToValue.String(json, "img", string.Empty);
		totem = JsonToValue.Int(json, "totem", 1);
		friend = JsonToValue.Bool(json, "friend", false);
		clansMan = JsonToValue.Bool(json, "clansMan", false);
		dinoID = JsonToValue.Int(json, "dinoId", -1);
		dinoSkin = JsonToValue.Int(json, "dinoSkin", -1);
		dinoLevel = JsonToValue.Int(json, "dinoLevel", 1);
	}
}
