using LitJson;

/// <summary>One skill of a skin: who it helps (0 the dino itself, other values a soldier kind), what it raises and by how much.</summary>
[System.Serializable]
public class DinoSkinSkillInfo
{
	public int target;
	public DinoSkinSkillType type;
	public float value;

	public DinoSkinSkillInfo(int target, DinoSkinSkillType type, float value)
	{
		this.target = target;
		this.type = type;
		this.value = value;
	}

	public DinoSkinSkillInfo(DinoSkinSkillInfo other)
		: this(other.target, other.type, other.value)
	{
	}

	public DinoSkinSkillInfo(JsonData json)
		: this(JsonToValue.Int(json, "target", 0), (DinoSkinSkillType)JsonToValue.Int(json, "type", 0), JsonToValue.Float(json, "value", 0f))
	{
	}
}
