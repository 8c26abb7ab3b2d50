using LitJson;

/// <summary>One effect of a soul bone: the stat it raises and by how much (a flat amount or a fraction).</summary>
[System.Serializable]
public class SoulBoneEffectInfoObject
{
	public SoulBoneType type;
	public float value;

	public SoulBoneEffectInfoObject()
	{
		type = SoulBoneType.none;
		value = 0f;
	}

	public SoulBoneEffectInfoObject(SoulBoneType type, float value)
	{
		this.type = type;
		this.value = value;
	}

	public SoulBoneEffectInfoObject(JsonData json)
		: this((SoulBoneType)JsonToValue.Int(json, "type", 0), JsonToValue.Float(json, "value", 0f))
	{
	}
}
