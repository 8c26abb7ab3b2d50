using LitJson;

/// <summary>
/// The bonus a set gives for wearing several bones of one kind: count bones of kind name give
/// effectInfo.
/// </summary>
[System.Serializable]
public class SoulBoneBonusStaticInfo
{
	public SoulBoneName name;
	public int count;
	public SoulBoneEffectInfoObject effectInfo;

	public SoulBoneBonusStaticInfo(SoulBoneName name, int count, SoulBoneEffectInfoObject effectInfo)
	{
		this.name = name;
		this.count = count;
		this.effectInfo = effectInfo;
	}

	public SoulBoneBonusStaticInfo(JsonData json)
		: this((SoulBoneName)JsonToValue.Int(json, "name", -1), JsonToValue.Int(json, "count", 0),
		       new SoulBoneEffectInfoObject((SoulBoneType)JsonToValue.Int(json, "type", 0), JsonToValue.Float(json, "value", 0f)))
	{
	}
}
