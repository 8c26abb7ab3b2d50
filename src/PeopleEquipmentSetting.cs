/*
 * Describes one equipment item: its item type, the People.Type that can wear it, its level, its
 * body part and four stat bonuses kept in one array. The hp, dps, prod and luck properties read
 * fixed slots 0 to 3 of bonus, which init fills in that order. ToString shows HP and DPS for
 * non-workers and Prod and Luck for workers.
 */
using UnityEngine;
using LitJson;

/*
 * part 0 -> 頭部 1 -> 身體 2 -> 足
 */
public class PeopleEquipmentSetting {
	public enum Parts {
		head,
		body,
		foot,
	}

	public DatabaseManager.ItemType id { get; private set; }
	public People.Type classID { get; private set; }
	public int level { get; private set; }
	public Parts part { get; private set; }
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

	public PeopleEquipmentSetting() {
		bonus = new int[4];
	}

	/// <summary>
	/// Chains to the parameterless constructor so bonus exists before init writes into it; the JSON
	/// constructor does the same.
	/// </summary>
	public PeopleEquipmentSetting(DatabaseManager.ItemType id, People.Type classID, int level, Parts part, int hp, int dps, int prod, int luck) : this() {
		init(id, classID, level, part, hp, dps, prod, luck);
	}

	public PeopleEquipmentSetting(JsonData json) : this() {
		// The JSON part value is one-based: the cast binds before the subtraction, so 1 becomes
		// head, 2 body and 3 foot, while a missing key gives -2, which is no Parts member.
		init((DatabaseManager.ItemType)JsonToValue.Int(json, "itemId", -1), (People.Type)JsonToValue.Int(json, "classId", -1), JsonToValue.Int(json, "level", -1), (Parts)JsonToValue.Int(json, "part", -1)-1, JsonToValue.Int(json, "hp", -1), JsonToValue.Int(json, "dps", -1), JsonToValue.Int(json, "prod", -1), JsonToValue.Int(json, "luck", -1));
	}
	
	void init(DatabaseManager.ItemType id, People.Type classID, int level, Parts part, int hp, int dps, int prod, int luck) {
		this.id = id;
		this.classID = classID;
		this.level = level;
		this.part = part;
		bonus[0] = hp;
		bonus[1] = dps;
		bonus[2] = prod;
		bonus[3] = luck;
	}

	public override string ToString ()
	{
		string temp = id.ToString()+" can be equipped to a "+classID.ToString()+"'s "+part.ToString()+" and provides ";
		if(classID != People.Type.worker) {
			temp += "+" + hp.ToString() + "HP" + " +" + dps.ToString() + "DPS";
		} else {
			temp += "+" + prod.ToString() + "Prod" + " +" + luck.ToString() + "Luck";
		}
		return temp;
	}
}
