/*
 * Holds one creation template read from JSON: an id, a profession and an element, a min, max and
 * digits triple for each of the Hp, Dps, Prod and Luck inborn values, and a stamina range. The
 * JSON constructor is the only constructor and passes every value through init. The properties
 * have private setters, so the values are fixed after construction.
 */
using UnityEngine;
using LitJson;

public class PeopleCreateSetting {
	/// <summary>
	/// Every key is read as an int and falls back to -1 when absent, so a -1 in any property may
	/// come from a missing key.
	/// </summary>
	public PeopleCreateSetting(JsonData json) {
		init(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "profession", -1),  JsonToValue.Int(json, "element", -1), 
		     JsonToValue.Int(json, "ivHpMin", -1),  JsonToValue.Int(json, "ivHpMax", -1),  JsonToValue.Int(json, "ivHpDigits", -1), 
			 JsonToValue.Int(json, "ivDpsMin", -1), JsonToValue.Int(json, "ivDpsMax", -1), JsonToValue.Int(json, "ivDpsDigits", -1), 
		     JsonToValue.Int(json, "ivProdMin", -1),  JsonToValue.Int(json, "ivProdMax", -1),  JsonToValue.Int(json, "ivProdDigits", -1), 
			 JsonToValue.Int(json, "ivLuckMin", -1), JsonToValue.Int(json, "ivLuckMax", -1), JsonToValue.Int(json, "ivLuckDigits", -1), 
			 JsonToValue.Int(json, "staminaMin", -1), JsonToValue.Int(json, "staminaMax", -1));
	}
	public int id { get; private set; }
	public int profession { get; private set; }
	public int element { get; private set; }
	// InBorn value
	// Hp
	public int ivHpMin { get; private set; }
	public int ivHpMax { get; private set; }
	public int ivHpDigits { get; private set; }
	// Dps
	public int ivDpsMin { get; private set; }
	public int ivDpsMax { get; private set; }
	public int ivDpsDigits { get; private set; }
	// Prod
	public int ivProdMin { get; private set; }
	public int ivProdMax { get; private set; }
	public int ivProdDigits { get; private set; }
	// Luck
	public int ivLuckMin { get; private set; }
	public int ivLuckMax { get; private set; }
	public int ivLuckDigits { get; private set; }
	// for fighters
	public int staminaMin { get; private set; }
	public int staminaMax { get; private set; }

	/// <summary>
	/// The parameters follow the same order as the JSON reads above; because all of them are int,
	/// swapping two arguments would still compile.
	/// </summary>
	void init(int id, int profession, int element, 
	          int ivHpMin, int ivHpMax, int ivHpDigits, int ivDpsMin, int ivDpsMax, int ivDpsDigits, 
	          int ivProdMin, int ivProdMax, int ivProdDigits, int ivLuckMin, int ivLuckMax, int ivLuckDigits, 
	          int staminaMin, int staminaMax) {
		this.id = id;
		this.profession = profession;
		this.element = element;

		this.ivHpMin = ivHpMin;
		this.ivHpMax = ivHpMax;
		this.ivHpDigits = ivHpDigits;

		this.ivDpsMin = ivDpsMin;
		this.ivDpsMax = ivDpsMax;
		this.ivDpsDigits = ivDpsDigits;

		this.ivProdMin = ivProdMin;
		this.ivProdMax = ivProdMax;
		this.ivProdDigits = ivProdDigits;
		
		this.ivLuckMin = ivLuckMin;
		this.ivLuckMax = ivLuckMax;
		this.ivLuckDigits = ivLuckDigits;
		
		this.staminaMin = staminaMin;
		this.staminaMax = staminaMax;
	}
}
