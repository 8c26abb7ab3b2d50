/*
 * Loads building prefabs and sprite sheets and places a tribe's buildings along a horizontal row
 * whose x positions come from integer position IDs. initialize must run first: it caches the
 * manager, ground height and house layer, then builds a Tower for each house record whose profit
 * type is not NONE. Only after that does it add the layout for the SLG, scouting or PvP mode, so
 * that tower-count checks such as isExpandable see the built towers. The towers, livingPlaces,
 * components and ruins collections are shared by the lookup helpers, updateTowerAppearance and
 * destroy.
 */
using Entities;
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

// This class is only about resouce loading & instantiation.
public class HouseManager : MonoBehaviour
{
	private TribalManager tribalManager;
	/// <summary>
	/// Width reserved for the totem at position 0; getPositionX offsets every house slot by it.
	/// </summary>
	public const float totemWidth = 5f;
	/// <summary>
	/// Spacing between consecutive house slots, also used as the frontgate offset in PvP.
	/// </summary>
	public const float landWidth = 3.4f;

	public GuildSign guildSign;
	public StopSign stopSign;
	public Frontgate frontgate;
	public PostOffice postoffice;
	public ExpandSign expandSign;
	public Totem totem;
	public FortuneSculpture fortuneSculpture;
	public HouseOfChiefs houseOfChiefs;
	public EvoWorkshop evoWorkshop;
	public GatheringCamp gatheringCamp;
	public Farmhouse farmhouse;
	public Apiary apiary;
	public Barrack barrack;
	public HealingShrine healingShrine;

	// Ground
	public float ground
	{
		get;
		private set;
	}

	public float layer
	{
		get;
		private set;
	}

	public Transform houseLayer
	{
		get;
		private set;
	}

	/// <summary>
	/// Every object built through create, kept so destroy can remove it.
	/// </summary>
	private List<Transform> components = new List<Transform>();
	/// <summary>
	/// Houses searched by getHouseByPeople; the SLG layout adds its four production houses and
	/// instantiateTower adds each tower.
	/// </summary>
	public List<House> livingPlaces = new List<House>();
	/// <summary>
	/// Maps a hidden building's transform to the ruin object shown in its place.
	/// </summary>
	private Dictionary<Transform, Transform> ruins = new Dictionary<Transform, Transform>();

	public Transform buildingAvatar;
	public SpriteSheet allBuildings;
	public SpriteSheet allFlags;

	public List<Tower> towers = new List<Tower>();

	/// <summary>
	/// Tower creation runs before the mode switch because the SLG layout derives positions and
	/// expandability from towers.Count.
	/// </summary>
	public void initialize(TribalManager tribalManager, TribeCreator.InstantiateOption option)
	{
		this.tribalManager = tribalManager;

		houseLayer = GameObject.Find ("HouseLayer").transform;
		ground = tribalManager.ground;

		buildingAvatar = Resources.Load<Transform>("Houses/BuildingAvatar");
		allBuildings = new SpriteSheet("Houses/Avatar/all_buildings");
		allFlags = new SpriteSheet("Houses/Flags/Textures/HouseLV");

		foreach (HouseDynamicInfoObject hi in tribalManager.tribe.houses)
		{
			if(hi.profitType != (int)HouseProfitType.NONE)
				instantiateTower(hi);
		}

		switch (option)
		{
			case TribeCreator.InstantiateOption.SLG:
				createComponentsForSLG();
				break;
			case TribeCreator.InstantiateOption.Scouting:
				createComponentsForScouting();
				break;
			case TribeCreator.InstantiateOption.PvP:
			case TribeCreator.InstantiateOption.PvPwithWater:
				createComponentsForPvP();
				break;
		}
	}
	#region Instantiate Next

	private void createComponentsForSLG()
	{
		bool expandable = this.isExpandable();
		// Places the entrance group past the last tower slot, for example 4 towers with expansion
		// available gives ID 4+2+1=7, x=-(5+3.4*6)=-25.4.
		Vector3 lastPosition = getPosition(towers.Count + 2 + (expandable ? 1 : 0));
		Vector3 frontPosition = getPosition(0);

		guildSign = this.create<GuildSign>("Guild/GuildSign", lastPosition + Vector3.right * -7.2f, x => x.initialize());
		stopSign = this.create<StopSign>("Houses/Enter/StopSign", lastPosition + Vector3.right * -1.8f, x => x.initialize());

		//	朝向處
		frontgate = this.create<Frontgate>("Houses/Enter/Frontgate", lastPosition, x => x.initialize(true));
		postoffice = this.create<PostOffice>("Houses/PostOffice", lastPosition + Vector3.right * 1f, x => { });
		if (expandable)
		{
			expandSign = this.create<ExpandSign>("Houses/Enter/ExpandSign", lastPosition + Vector3.right * landWidth * 2.4f, x => x.initialize());
		}

		//	神靈處
		totem = this.create<Totem>("Totem/Totem", frontPosition, x => x.initialize(tribalManager));
		fortuneSculpture = this.create<FortuneSculpture>("Houses/FortuneSculpture", frontPosition + Vector3.right * 7.8f, x => { });

		evoWorkshop = this.create<EvoWorkshop>("Houses/EvoWorkshop_001", frontPosition + Vector3.right * 11.4f, x => { });

		// 族長房
		houseOfChiefs = HouseOfChiefs.createAt(getPosition(0) + Vector3.right * 7.8f);
		houseOfChiefs.initialize(tribalManager);


		// 左到右依序是：採集帳篷、農場、養蜂人小屋、訓練所
		gatheringCamp = this.create<GatheringCamp>("Houses/GatheringCamp", 
			frontPosition + Vector3.right * 18f, x => x.initialize(tribalManager, getHouseDataByType(HouseType.gatheringCamp)));
		farmhouse = this.create<Farmhouse>("Houses/Farmhouse", frontPosition + Vector3.right * 24f, x => x.initialize(tribalManager, getHouseDataByType(HouseType.farmhouse)));
		apiary = this.create<Apiary>("Houses/Apiary", frontPosition + Vector3.right * 30f, x => x.initialize(tribalManager, getHouseDataByType(HouseType.apiary)));
		barrack = this.create<Barrack>("Houses/Barrack", frontPosition + Vector3.right * 36f,
			x => x.initialize(tribalManager, getHouseDataByType(HouseType.barrack)));

		// 新增一個回復所
		healingShrine = this.create<HealingShrine>("Houses/HealingShrine", frontPosition + Vector3.right * 42f, x => { });

		// Create a benediction near totem.
		UnityEngine.Transform tmpTransforForTotem = Instantiate(Resources.Load<Transform>("Totem/SLGTotem"), totem.transform.position, totem.transform.rotation);
		tmpTransforForTotem.GetComponent<SLGTotem>().initialize(totem);

		// Send living house
		livingPlaces.AddRange (new House[]{farmhouse, gatheringCamp, apiary, barrack});

		// Tribal
		int tutorialID = DatabaseManager.getRuntime().missionCenter.getTutorialStage();

		// Before the tutorial reaches tabHouse, each of these buildings is replaced by a ruin
		// until showTribalComponent restores it.
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, postoffice.transform);
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, evoWorkshop.transform);
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, gatheringCamp.transform);
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, farmhouse.transform);
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, apiary.transform);
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, barrack.transform);
		hideTribalComponent(tutorialID < (int)TutorialMissionIDs.tabHouse, healingShrine.transform);
	}

	/// <summary>
	/// Adds combat overlays to eligible towers, then adds the totem and blessing effects, and sorts
	/// towers by position ID so index order matches the row.
	/// </summary>
	private void createComponentsForScouting()
	{
		Transform abilityHintPrefab = Resources.Load<Transform>("Houses/SLGHouseItem/HouseAbilityHint");
		Transform healthBarPrefab = Resources.Load<Transform>("PVP/HPBarLong2");
		Transform elementIconPrefab = Resources.Load<Transform>("PVP/ElementHPIocn");

		foreach (Tower tower in towers)
		{
			// Space slots and egg towers get no ability hint, damage animation or health bar.
			if(tower.profitType != (int)HouseProfitType.NONE && tower.type !=(int)HouseType.space && tower.type !=(int)HouseType.eggTower)
			{
				UnityEngine.Transform tmpTransfor = Instantiate(abilityHintPrefab);
				tmpTransfor.GetComponent<HouseAbilityHint>().initialize(tower, tribalManager);
				tower.showDamagedAnime(Tower.getDamagedLevel(tower.dynamicData, tower.dbManager));

				Transform healthBar = Instantiate<Transform>(healthBarPrefab);
				healthBar.parent = tower.transform;
				// Offset is local to the tower because the bar is parented to it first.
				healthBar.localPosition = new Vector3(0.7f, 3f, -0.1f);
				HealthBar hpbarCtrl = healthBar.GetComponent<HealthBar>();
				hpbarCtrl.threshold2 = 0.5f;
				hpbarCtrl.threshold1 = 0.25f;
				hpbarCtrl.initialize(Tower.getStatusDown(tower.dynamicData, tower.dbManager));

				Transform hpElement = Instantiate<Transform>(elementIconPrefab, healthBar.position, Quaternion.identity);
				hpElement.parent = healthBar;
				hpElement.GetComponent<HPElementIcon>().init(tower.element);
			}
		}

		totem = this.create<Totem>("Totem/Totem", getPosition(0), x => x.initialize(tribalManager));
		towers.Add(totem);

		// Several blessings can share one component prefab; this list ensures each prefab is
		// spawned only once.
		List<string> instantiated = new List<string>();
		foreach(BlessingDynamicInfoObject blessing in tribalManager.tribe.blessings)
		{
			BlessingStaticInfoObject bs = tribalManager.dbManager.blessingSettings[blessing.id];
			if(!instantiated.Contains(bs.component))
			{
				Transform comp = Resources.Load<Transform>("Totem/Blessings/" + bs.component);

				Transform tmpTransform = Instantiate(comp, totem.avatar.position, Quaternion.identity);
				tmpTransform.parent = transform;
				instantiated.Add(bs.component);

				tmpTransform.GetComponent<BlessingAnim>().initialize(tribalManager);
			}
		}

		towers.Sort((op1, op2) =>
		{
			return op1.positionID.CompareTo(op2.positionID);
		});
	}

	/// <summary>
	/// Same damage-animation pass as scouting, but it does not filter on profit type.
	/// </summary>
	public void creatAllTowerDamagedAnime()
	{
		foreach (Tower tower in towers)
		{
			if(tower.type !=(int)HouseType.space && tower.type !=(int)HouseType.eggTower)
			{
				tower.showDamagedAnime(Tower.getDamagedLevel(tower.dynamicData, tower.dbManager));
			}
		}
	}

	private void createComponentsForPvP()
	{
		// The gate sits one land slot further out than the furthest tower.
		frontgate = this.create<Frontgate>("Houses/Enter/Frontgate", getLastHousePosition () + Vector3.left * landWidth, x => x.initialize(false));
		frontgate.name = "Frontgate";

		totem = this.create<Totem>("Totem/Totem", getPosition(0), x => x.initialize(tribalManager));
		towers.Add(totem.GetComponent<Totem>());

		towers.Sort((op1, op2) =>
		{
			return op1.positionID.CompareTo(op2.positionID);
		});
	}
	#endregion

	#region Utility
	/// <summary>
	/// Loads the prefab at resourcePath, spawns it unrotated, records it for destroy and runs the
	/// initializer on component T before returning it.
	/// </summary>
	private T create<T>(string resourcePath, Vector3 position, Action<T> initializer)
	{
		Transform instance = Instantiate<Transform>(Resources.Load<Transform>(resourcePath), position, Quaternion.identity);
		components.Add(instance);
		T component = instance.GetComponent<T>();
		initializer(component);
		return component;
	}

	/// <summary>
	/// The building is pushed 200 units back along z rather than disabled, so its state stays
	/// alive. Hiding a transform that is already in ruins throws, because Dictionary.Add rejects
	/// duplicate keys.
	/// </summary>
	private void hideTribalComponent(bool condition, Transform t)
	{
		if(condition)
		{
			Transform tmpTransform = Instantiate(Resources.Load<Transform>("Houses/Ruin"));
			tmpTransform.position = t.position;
			tmpTransform.gameObject.name = "Ruin(" + t.gameObject.name + ")";
			t.position += Vector3.back * 200;
			ruins.Add(t, tmpTransform);
		}
	}

	/// <summary>
	/// Undoes hideTribalComponent by destroying the ruin and moving the building 200 units forward
	/// again. A transform that was never hidden is left untouched.
	/// </summary>
	public void showTribalComponent(Transform t)
	{
		if(ruins.ContainsKey(t))
		{
			Destroy(ruins[t].gameObject);
			t.position += Vector3.forward * 200;
			ruins.Remove(t);
		}
	}

	/// <summary>
	/// Returns the first house record of that type, or null if the tribe has none.
	/// </summary>
	private HouseDynamicInfoObject getHouseDataByType(HouseType type)
	{
		return this.tribalManager.tribe.houses.Find(x => x.type == (int)type);
	}

	/// <summary>
	/// Rebuilds a tower from its current data, for instance after a level change, so the new prefab
	/// and sprite match. The data is read before Destroy, and the old tower is removed from both
	/// lists so the replacement is not doubled. It returns null if the tower is not tracked or the
	/// rebuild fails.
	/// </summary>
	public Tower updateTowerAppearance(Tower tower)
	{
		if(towers.IndexOf(tower) < 0 )
			return null;

		var houseInfo = tower.dynamicData;

		towers.Remove(tower);
		livingPlaces.Remove(tower);
		Destroy(tower.gameObject);

		return instantiateTower( houseInfo);
	}

	/// <summary>
	/// Builds, initializes and registers a tower. Types other than space, voodooTower, arrowTower,
	/// wall and eggTower return null and register nothing, as does a missing prefab.
	/// </summary>
	public Tower instantiateTower(HouseDynamicInfoObject hi)
	{
		string avatarName = getTowerAvatarName(hi.type, hi.level);

		Tower tmpTower;
		switch ((HouseType)hi.type)
		{
			case HouseType.space:
				// A space slot has no prefab; it is an empty object with a sprite avatar and an
				// added Tower component.
				tmpTower = createSpace(getPosition(hi.positionID), hi).gameObject.AddComponent<Tower>();
				break;
			case HouseType.voodooTower:
			case HouseType.arrowTower:
			case HouseType.wall:
				Transform fbxTransform = Resources.Load<Transform>("Houses/" + avatarName);
				if(fbxTransform == null)
				{
					Debug.LogError("House manager: Can't find prefab 'Houses/" + avatarName + "'");
					return null;
				}
				tmpTower = Instantiate(fbxTransform, getPosition(hi.positionID), fbxTransform.localRotation).GetComponent<Tower>();
				appendAvatar(tmpTower.transform, hi);
				break;
			case HouseType.eggTower:
				fbxTransform = Resources.Load<Transform>("Houses/" + avatarName);
				if(fbxTransform == null)
				{
					Debug.LogError("House manager: Can't find prefab 'Houses/" + avatarName + "'");
					return null;
				}
				tmpTower = Instantiate(fbxTransform, getPosition(hi.positionID), fbxTransform.localRotation).GetComponent<Tower>();
				break;
			default:
				return null;
		}
		tmpTower.initialize(tribalManager, hi);
		towers.Add(tmpTower);
		livingPlaces.Add(tmpTower);
		return tmpTower;
	}

	/// <summary>
	/// Without house data, a default space record is built so appendAvatar still has a type and
	/// level.
	/// </summary>
	private Transform createSpace(Vector3 position, HouseDynamicInfoObject hi = null)
	{
		if(hi == null)
		{
			hi = new HouseDynamicInfoObject(0, (int)HouseType.space, 1, -1, 7, -1, 0, 1, 0, new Int32[0], new Int32[0], new Int32[0], false, -1);
		}

		Transform tmpTransform = new GameObject().transform;
		tmpTransform.position = position;
		// Named like a spawned prefab, so appendAvatar's split on '_' yields "space".
		tmpTransform.name = "space_001(Clone)";
		appendAvatar(tmpTransform, hi);
		return tmpTransform;
	}

	/// <summary>
	/// Names take the form type_level with three digits, for example arrowTower at level 2 gives
	/// "arrowTower_002"; every space slot uses "space_001".
	/// </summary>
	private string getTowerAvatarName(int type, int lv)
	{
		if(type == (int)HouseType.space)
		{
			return "space_001";
		}
		else
		{
			var avatarName = ((HouseType)type).ToString();
			avatarName += "_" + lv.ToString("000");
			return avatarName;
		}
	}

	private void appendAvatar(Transform target, HouseDynamicInfoObject hi)
	{
		// Names the avatar after the target's prefix before the first '_', for example
		// "arrowTower_002(Clone)" gives "arrowTower". It then sets the sprite at the child path
		// building/pivot.
		Transform statusBar = Instantiate<Transform>(buildingAvatar, target.position, buildingAvatar.localRotation);
		statusBar.name = target.name.Split(new char[]{'_'})[0];
		statusBar.parent = target;
		statusBar.Find ("building/pivot").GetComponent<SpriteRenderer> ().sprite = allBuildings.get (getTowerAvatarName (hi.type, hi.level));
	}

	/// <summary>
	/// Removes created components, the chief's house and each tower that still exists, then this
	/// manager component itself.
	/// </summary>
	public void destroy()
	{
		for (int i = 0; i < components.Count; ++i)
			Destroy(components[i].gameObject);
		if (houseOfChiefs != null)
			Destroy(houseOfChiefs.gameObject);
		for (int i = 0; i < towers.Count; ++i)
		{
			if (towers[i] != null)
				Destroy(towers[i].gameObject);
		}
		Destroy(this);
	}

	/// <summary>
	/// Uses the ground height and house layer depth cached by initialize, so it cannot be called
	/// before initialize.
	/// </summary>
	public Vector3 getPosition(int positionID)
	{
		return new Vector3(getPositionX(positionID), ground, houseLayer.position.z);
	}

	/// <summary>
	/// IDs of 0 or below map to x=0, the totem. ID n&gt;0 maps to -(5+3.4*(n-1)), for example ID 1
	/// gives -5 and ID 3 gives -11.8, so houses extend toward negative x.
	/// </summary>
	public static float getPositionX(float positionID)
	{
		if(positionID > 0)
			return ((totemWidth + (landWidth*(positionID-1)))*-1);
		return 0;
	}

	/// <summary>
	/// Linear scan; returns the first tower at that slot or null.
	/// </summary>
	public Tower getHouseByPositionID(int pos)
	{
		foreach(Tower tower in towers)
		{
			if(tower.positionID == pos)
				return tower;
		}
		return null;
	}

	/// <summary>
	/// Finds the living place whose occupant list contains peopleID, or null.
	/// </summary>
	public House getHouseByPeople(int peopleID)
	{
		foreach(House h in livingPlaces)
		{
			foreach(int p in h.peopleInHouse)
				if(p == peopleID)
					return h;
		}
		return null;
	}

	/// <summary>
	/// Finds the tower with this dino equipped, or null.
	/// </summary>
	public Tower getHouseBySoul(int dinoID)
	{
		foreach(Tower tower in towers)
		{
			foreach(int d in tower.equipDinoIds)
				if(d == dinoID)
					return tower;
		}
		return null;
	}

	/// <summary>
	/// The &lt;= comparison means that on equal levels the later tower in the list wins. It returns
	/// null when no tower has the type.
	/// </summary>
	public Tower getHighestLevelTower(HouseType type)
	{
		Tower tmpHouse = null;
		foreach(Tower tower in towers)
		{
			if(tower.dynamicData.type == (int)type)
				if(tmpHouse == null || tmpHouse.dynamicData.level <= tower.dynamicData.level)
					tmpHouse = tower;
		}
		return tmpHouse;
	}

	/// <summary>
	/// Returns 0 when there are no towers or none has a positive ID.
	/// </summary>
	public int getLastHousePositionID()
	{
		int lastPosition = 0;
		foreach(Tower houseTransform in towers)
			if(houseTransform.positionID > lastPosition)
				lastPosition = houseTransform.positionID;

		return lastPosition;
	}

	public Vector3 getLastHousePosition()
	{
		return getPosition(getLastHousePositionID());
	}

	/// <summary>
	/// True when the spacing requirements have an entry for the next tower count, for example 6
	/// towers checks key 7.
	/// </summary>
	public bool isExpandable()
	{
		return tribalManager.dbManager.spaceRequirement.ContainsKey(towers.Count + 1);
	}

	//	有新土地挖出來或是有房子可以升級
	public bool isAnyHouseNewSpace()
	{
		// True if any unlock hint is set, or if an explore zone or evo item unlock is flagged.
		foreach (var item in tribalManager.dbManager.houseNewSpaceUnlockHint)
		{
			if (item.Value == true)
			{
				return true;
			}
		}

		if (tribalManager.dbManager.exploreUnlockZone || tribalManager.dbManager.evoItemUnlock)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 特產加成活動
	/// </summary>
	public bool isAnyProductionBonusHour()
	{
		foreach (ProductionMultiplesSetting pmSetting in tribalManager.dbManager.produceMultiplesSettings)
		{
			// The start time is inclusive and the end time exclusive, so a bonus is over at
			// exactly its end time.
			if(pmSetting.startTime <= DatabaseManager.now && DatabaseManager.now < pmSetting.endTime)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
