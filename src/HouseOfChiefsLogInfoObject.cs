using LitJson;

/// <summary>One boost in the house of chiefs: who gave it (name, picture, totem) to whom (assisted...), and when.</summary>
public class HouseOfChiefsLogInfoObject
{
	public string name;
	public string img;
	public int totem;
	public string assistedName;
	public string assistedImg;
	public int assistedTotem;
	public long time;

	public HouseOfChiefsLogInfoObject(JsonData json)
	{
		name = JsonToValue.String(json, "name", string.Empty);
		img = JsonToValue.String(json, "img", string.Empty);
		totem = JsonToValue.Int(json, "totem", 1);
		assistedName = JsonToValue.String(json, "assistedName", string.Empty);
		assistedImg = JsonToValue.String(json, "assistedImg", string.Empty);
		assistedTotem = JsonToValue.Int(json, "assistedTotem", 1);
		time = JsonToValue.Long(json, "time", 0);
	}
}
