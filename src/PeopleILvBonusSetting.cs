/*
 * Holds the hp, dps, prod and luck bonus that a People.Type class gets at a given iLv, stored in
 * bonus slots 0 to 3 and read back through the named properties.
 */
using UnityEngine;
using LitJson;

public class PeopleILvBonusSetting {
	public People.Type classID { get; private set; }
	public int iLv { get; private set; }
	public int[] bonus { get; private set; }
	/// <summary>
	/// HP加成
	/// </summary>
	/// <value>The hp.</value>
	public int hp {
		get { return bonus[0]; }
	}
	/// <summary>
	/// DPS加成
	/// </summary>
	/// <value>The dps.</value>
	public int dps {
		get { return bonus[1]; }
	}
	/// <summary>
	/// 生產值加成
	/// </summary>
	/// <value>The prod.</value>
	public int prod {
		get { return bonus[2]; }
	}
	/// <summary>
	/// 幸運加成
	/// </summary>
	/// <value>The luck.</value>
	public int luck {
		get { return bonus[3]; }
	}

	public PeopleILvBonusSetting() {
		bonus = new int[4];
	}

	public PeopleILvBonusSetting(People.Type classID, int iLv, int hp, int dps, int prod, int luck) : this() {
		init(classID, iLv, hp, dps, prod, luck);
	}

	/// <summary>
	/// Chains to the parameterless constructor so bonus is allocated before init fills it; the JSON
	/// key level feeds iLv, and every missing key becomes -1.
	/// </summary>
	public PeopleILvBonusSetting(JsonData json) : this() {
		init((People.Type)JsonToValue.Int(json, "classId", -1), JsonToValue.Int(json, "level", -1), JsonToValue.Int(json, "hp", -1), JsonToValue.Int(json, "dps", -1), JsonToValue.Int(json, "prod", -1), JsonToValue.Int(json, "luck", -1));
	}

	void init(People.Type classID, int iLv, int hp, int dps, int prod, int luck) {
		this.classID = classID;
		this.iLv = iLv;
		bonus[0] = hp;
		bonus[1] = dps;
		bonus[2] = prod;
		bonus[3] = luck;
	}

	public override string ToString ()
	{
		return string.Format ("[PeopleILvBonusSetting: classID={0}, iLv={1}, hp+{2}, dps+{3}, prod+{4}, luck+{5}]", classID, iLv, hp, dps, prod, luck);
	}
}
