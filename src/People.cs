using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One villager of a tribe: its stored data (Data) and the figures derived from it and from the
/// tribe it lives in (stats with level and equipment bonus, stamina, the house it lives in, the
/// dino it rides with).
/// </summary>
public class People
{
	public enum Gender
	{
		none,
		male,
		female
	}

	/// <summary>The class of a villager; the class comes from its profession's setting.</summary>
	public enum Type
	{
		attacker,
		defender,
		worker
	}

	/// <summary>Ranks by the sum of the inborn values, lowest first.</summary>
	public enum Rank
	{
		D,
		C,
		B,
		A,
		S
	}

	/// <summary>
	/// Soldier professions are the numbers below hunter (they index soldierSettings); the workers
	/// follow in this order. valueHolder means "no profession chosen".
	/// </summary>
	public enum Profession
	{
		valueHolder = -1,
		hunter = 100,
		farmer,
		fisherman,
		clamFarmer,
		lumberjack,
		miner,
		beekeeper
	}

	/// <summary>
	/// A profession's setting: its class, the house it lives in, the weight it is rolled with for a
	/// newcomer, and the ranges its four stats take between inborn value 0 and 1.
	/// </summary>
	public class Setting
	{
		public Profession id { get; private set; }
		public Type type { get; private set; }
		public HouseType livesIn { get; private set; }
		public float weight { get; private set; }
		public int hpMin { get; private set; }
		public int hpMax { get; private set; }
		public int dpsMin { get; private set; }
		public int dpsMax { get; private set; }
		public int prodMin { get; private set; }
		public int prodMax { get; private set; }
		public int luckMin { get; private set; }
		public int luckMax { get; private set; }

		public Setting(Profession id, Type type, HouseType livesIn, float weight, int hpMin, int hpMax, int dpsMin, int dpsMax, int prodMin, int prodMax, int luckMin, int luckMax)
		{
			init(id, type, livesIn, weight, hpMin, hpMax, dpsMin, dpsMax, prodMin, prodMax, luckMin, luckMax);
		}

		public Setting(JsonData json)
		{
			init((Profession)JsonToValue.Int(json, "id", -1), (Type)JsonToValue.Int(json, "classId", -1), (HouseType)JsonToValue.Int(json, "houseType", -1),
			     JsonToValue.Float(json, "weight", 0f),
			     JsonToValue.Int(json, "hpMin", 0), JsonToValue.Int(json, "hpMax", 0), JsonToValue.Int(json, "dpsMin", 0), JsonToValue.Int(json, "dpsMax", 0),
			     JsonToValue.Int(json, "prodMin", 0), JsonToValue.Int(json, "prodMax", 0), JsonToValue.Int(json, "luckMin", 0), JsonToValue.Int(json, "luckMax", 0));
		}

		void init(Profession id, Type type, HouseType livesIn, float weight, int hpMin, int hpMax, int dpsMin, int dpsMax, int prodMin, int prodMax, int luckMin, int luckMax)
		{
			this.id = id;
			this.type = type;
			this.livesIn = livesIn;
			this.weight = weight;
			this.hpMin = hpMin;
			this.hpMax = hpMax;
			this.dpsMin = dpsMin;
			this.dpsMax = dpsMax;
			this.prodMin = prodMin;
			this.prodMax = prodMax;
			this.luckMin = luckMin;
			this.luckMax = luckMax;
		}
	}

	/// <summary>What the server stores of a villager.</summary>
	public class Data
	{
		/// <summary>
		/// The look of a villager: hair and head carry the color in their hundreds, body is plain.
		/// A special avatar has the same id in all three parts.
		/// </summary>
		public class Avatar
		{
			public int hair;
			public int head;
			public int body;

			public Avatar(int hair, int head, int body)
			{
				this.hair = hair;
				this.head = head;
				this.body = body;
			}

			public Avatar(JsonData json)
			{
				hair = JsonToValue.Int(json, "hair", 0);
				head = JsonToValue.Int(json, "head", 0);
				body = JsonToValue.Int(json, "body", 0);
			}

			public bool isSpecial
			{
				get { return hair == head && head == body; }
			}

			/// <summary>The special avatar's id, or the three parts packed into one number.</summary>
			public int getAvatarID()
			{
				if (isSpecial)
					return body;
				return (hair * 10000 + head) * 1000 + body;
			}

			public JsonData toJson()
			{
				JsonData json = new JsonData();
				json["hair"] = hair;
				json["head"] = head;
				json["body"] = body;
				return json;
			}
		}

		public int id;
		public Gender gender;
		public string nickname;
		public Profession profession;
		public int maxStamina;
		public int stamina;
		/// <summary>When stamina was last changed (ms since 1970); -1 when never.</summary>
		public long startRestTime;
		public Element element;
		public float ivHp;
		public float ivDps;
		public float ivProductivity;
		public float ivLuck;
		public int iLv;
		public int[] equipments;
		public Avatar avatar;

		public Data(int id, Gender gender, string nickname, Profession profession, int maxStamina, int stamina, long startRestTime, Element element,
		            float ivHp, float ivDps, float ivProductivity, float ivLuck, int iLv, int[] equipments, Avatar avatar)
		{
			this.id = id;
			this.gender = gender;
			this.nickname = nickname;
			this.profession = profession;
			this.maxStamina = maxStamina;
			this.stamina = stamina;
			this.startRestTime = startRestTime;
			this.element = element;
			this.ivHp = ivHp;
			this.ivDps = ivDps;
			this.ivProductivity = ivProductivity;
			this.ivLuck = ivLuck;
			this.iLv = iLv;
			this.equipments = equipments ?? new int[] { -1, -1, -1 };
			this.avatar = avatar ?? new Avatar(0, 0, 0);
		}

		public Data(JsonData json)
			: this(JsonToValue.Int(json, "id", -1), (Gender)JsonToValue.Int(json, "gender", (int)Gender.male), JsonToValue.String(json, "nickname", string.Empty),
			       (Profession)JsonToValue.Int(json, "profession", -1), JsonToValue.Int(json, "maxStamina", 0), JsonToValue.Int(json, "stamina", 0),
			       JsonToValue.Long(json, "startRestTime", -1), (Element)JsonToValue.Int(json, "element", 0),
			       JsonToValue.Float(json, "ivHp", 0f), JsonToValue.Float(json, "ivDps", 0f), JsonToValue.Float(json, "ivProd", 0f), JsonToValue.Float(json, "ivLuck", 0f),
			       JsonToValue.Int(json, "iLv", 1), JsonToValue.IntArray(json, "equipments", new int[] { -1, -1, -1 }),
			       (json != null && json.IsObject && ((System.Collections.IDictionary)json).Contains("avatar")) ? new Avatar(json["avatar"]) : null)
		{
		}
	}

	public Data data { get; private set; }
	/// <summary>The villager walking in the village for this person; null while none is shown.</summary>
	public Villager villager;
	TribalInfoObject tribe;
	DinoDynamicInfoObject dino;
	GuildSummaryInfoObject guild;

	public People(Data data) : this(data, DatabaseManager.getRuntime() != null ? DatabaseManager.getRuntime().tribeInfo : null, null, null)
	{
	}

	public People(Data data, TribalInfoObject tribe, DinoDynamicInfoObject dino) : this(data, tribe, dino, null)
	{
	}

	public People(Data data, TribalInfoObject tribe, DinoDynamicInfoObject dino, GuildSummaryInfoObject guild)
	{
		this.data = data ?? new Data(0, Gender.male, string.Empty, Profession.valueHolder, 1, 1, -1, Element.none, 0f, 0f, 0f, 0f, 1, null, null);
		this.tribe = tribe;
		this.dino = dino;
		this.guild = guild;
	}

	static DatabaseManager dbm
	{
		get { return DatabaseManager.getRuntime(); }
	}

	public int id { get { return data.id; } }
	public Gender gender { get { return data.gender; } }
	public string nickname { get { return data.nickname; } set { data.nickname = value; } }
	public Profession profession { get { return data.profession; } }
	public Element element { get { return data.element; } }
	public int iLv { get { return data.iLv; } }
	public int[] equipments { get { return data.equipments; } }
	public int maxStamina { get { return data.maxStamina; } }
	public long staminaUpdateTime { get { return data.startRestTime; } }
	public Data.Avatar avatar { get { return data.avatar; } set { data.avatar = value; } }

	public int stamina
	{
		get { return data.stamina; }
		set { data.stamina = Mathf.Clamp(value, 0, data.maxStamina); }
	}

	Setting setting
	{
		get
		{
			Setting s;
			if (dbm != null && dbm.professionSettings != null && dbm.professionSettings.TryGetValue(data.profession, out s))
				return s;
			return null;
		}
	}

	/// <summary>Soldier professions (below hunter) are attackers unless their setting says so.</summary>
	public Type type
	{
		get
		{
			Setting s = setting;
			if (s != null)
				return s.type;
			return (int)data.profession >= (int)Profession.hunter ? Type.worker : Type.attacker;
		}
	}

	public HouseType livesIn
	{
		get
		{
			Setting s = setting;
			if (s != null)
				return s.livesIn;
			switch (data.profession)
			{
				case Profession.lumberjack:
				case Profession.miner:
					return HouseType.gatheringCamp;
				case Profession.beekeeper:
					return HouseType.apiary;
				case Profession.hunter:
				case Profession.farmer:
				case Profession.fisherman:
				case Profession.clamFarmer:
					return HouseType.farmhouse;
				default:
					return HouseType.barrack;
			}
		}
	}

	public float ivTotal
	{
		get { return data.ivHp + data.ivDps + data.ivProductivity + data.ivLuck; }
	}

	/// <summary>Each fifth of the highest inborn total (4) is one rank.</summary>
	public Rank rank
	{
		get { return (Rank)Mathf.Clamp(Mathf.FloorToInt(ivTotal / 4f * 5f), 0, (int)Rank.S); }
	}

	/// <summary>The stat from the inborn value between the profession's range, plus level and equipment bonus.</summary>
	int stat(int index, float iv)
	{
		Setting s = setting;
		int value = 0;
		if (s != null)
		{
			int[] mins = { s.hpMin, s.dpsMin, s.prodMin, s.luckMin };
			int[] maxs = { s.hpMax, s.dpsMax, s.prodMax, s.luckMax };
			value = Mathf.RoundToInt(Mathf.Lerp(mins[index], maxs[index], iv));
		}
		if (dbm == null)
			return value;
		if (dbm.peopleILvBonusSettings != null)
		{
			foreach (PeopleILvBonusSetting bonus in dbm.peopleILvBonusSettings)
			{
				if (bonus.classID == type && bonus.iLv == data.iLv)
					value += bonus.bonus[index];
			}
		}
		if (dbm.peopleEquipmentSettings != null)
		{
			foreach (int equipment in data.equipments)
			{
				PeopleEquipmentSetting es;
				if (equipment > 0 && dbm.peopleEquipmentSettings.TryGetValue((DatabaseManager.ItemType)equipment, out es))
					value += es.bonus[index];
			}
		}
		return value;
	}

	public int hp { get { return stat(0, data.ivHp); } }
	public int dps { get { return stat(1, data.ivDps); } }
	public int productivity { get { return stat(2, data.ivProductivity); } }
	public int luck { get { return stat(3, data.ivLuck); } }

	public void consumeStamina(int cost)
	{
		stamina = data.stamina - cost;
		data.startRestTime = DatabaseManager.now;
	}

	public void refillStamina()
	{
		data.stamina = data.maxStamina;
		data.startRestTime = DatabaseManager.now;
	}

	TribalInfoObject ownTribe
	{
		get { return tribe ?? (dbm != null ? dbm.tribeInfo : null); }
	}

	/// <summary>The dino this attacker is equipped to, or null.</summary>
	public DinoDynamicInfoObject getDino()
	{
		if (dino != null && dino.equipPeopleIds.Contains(data.id))
			return dino;
		dino = null;
		TribalInfoObject t = ownTribe;
		if (t == null)
			return null;
		foreach (DinoDynamicInfoObject d in t.dinos)
		{
			if (d.equipPeopleIds.Contains(data.id))
			{
				dino = d;
				break;
			}
		}
		return dino;
	}

	public void updateDino(DinoDynamicInfoObject dino)
	{
		this.dino = dino;
	}

	public bool isEquippedByDino
	{
		get { return getDino() != null; }
	}

	public HouseDynamicInfoObject livedHouse
	{
		get
		{
			TribalInfoObject t = ownTribe;
			if (t == null)
				return null;
			return t.houses.Find(x => x.peopleInHouse.Contains(data.id));
		}
	}

	public bool isWorking
	{
		get
		{
			TribalInfoObject t = ownTribe;
			if (t == null)
				return false;
			foreach (ProduceData pd in t.produceDataList.Values)
			{
				if (pd.peopleID == data.id)
					return true;
			}
			return false;
		}
	}

	public bool isDefending
	{
		get
		{
			HouseDynamicInfoObject house = livedHouse;
			return house != null && house.defendedAreaPeopleSequence.Contains(data.id);
		}
	}

	public bool hasSpecialAvatarAbility
	{
		get { return data.avatar.isSpecial && dbm != null && dbm.specialAvatarSettings != null && dbm.specialAvatarSettings.ContainsKey(data.avatar.getAvatarID()); }
	}

	public bool isCompatibleWith(int dinoStaticID)
	{
		if (!hasSpecialAvatarAbility)
			return false;
		return dbm.specialAvatarSettings[data.avatar.getAvatarID()].dinoStaticID == dinoStaticID;
	}

	static readonly string[] nameHeads = { "Ka", "Ru", "Mo", "Ta", "Ni", "Bo", "Ha", "Zu", "Lo", "Pi", "Ga", "Mu" };
	static readonly string[] maleTails = { "gor", "nok", "tar", "bam", "dun", "rok" };
	static readonly string[] femaleTails = { "la", "mi", "na", "ria", "li", "sa" };

	/// <summary>Gives a new random two-part name that fits the gender.</summary>
	public void rollAName(Gender gender)
	{
		string[] tails = gender == Gender.female ? femaleTails : maleTails;
		data.nickname = nameHeads[UnityEngine.Random.Range(0, nameHeads.Length)] + tails[UnityEngine.Random.Range(0, tails.Length)];
	}

	public void rollAName()
	{
		rollAName(data.gender);
	}
}
