/// <summary>
/// A row that fills its fields from a server JSON object. The ranking rows implement it with a
/// virtual fillinData, so a list can be built from a parameterless instance and then filled.
/// </summary>
public interface IConvertFromJson
{
	void fillinData(LitJson.JsonData json);
}
