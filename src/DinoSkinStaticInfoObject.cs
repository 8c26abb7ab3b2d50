using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One dino skin on sale: its theme (series), price, discount and the times the sale and the
/// discount end, and the skills it gives the dino wearing it.
/// </summary>
[System.Serializable]
public class DinoSkinStaticInfoObject
{
	public int id;
	public int dinoID;
	public int themeId;
	public int cost;
	public float discount;
	public long discountEndTime;
	public long sellEndTime;
	public List<DinoSkinSkillInfo> skills = new List<DinoSkinSkillInfo>();

	public DinoSkinStaticInfoObject(JsonData json)
	{
		id = JsonToValue.Int(json, "id", -1);
		dinoID = JsonToValue.Int(json, "dinoID", -1);
		themeId = JsonToValue.Int(json, "themeId", 0);
		cost = JsonToValue.Int(json, "cost", 0);
		discount = JsonToValue.Float(json, "discount", 0f);
		discountEndTime = JsonToValue.Long(json, "discountEndTime", -1L);
		sellEndTime = JsonToValue.Long(json, "sellEndTime", -1L);
		if (json != null && json.IsObject && ((IDictionary)json).Contains("skills") && json["skills"] != null && json["skills"].IsArray)
		{
			for (int i = 0; i < json["skills"].Count; i++)
				skills.Add(new DinoSkinSkillInfo(json["skills"][i]));
		}
	}

	/// <summary>
	/// The sum of the skills of the skin the dino wears that help target and raise type; 0 when
	/// the skin is unknown.
	/// </summary>
	public static float getSkillsEffect(DinoDynamicInfoObject dino, DatabaseManager dbManager, int target, DinoSkinSkillType type)
	{
		DinoSkinStaticInfoObject skin;
		if (dino == null || dbManager.dinoSkinsStatic == null || !dbManager.dinoSkinsStatic.TryGetValue(dino.curSkin, out skin))
			return 0f;
		float sum = 0f;
		foreach (DinoSkinSkillInfo s in skin.skills)
		{
			if (s.target == target && s.type == type)
				sum += s.value;
		}
		return sum;
	}
}
