using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The soul window of a dino (in its zoo) or of a tower: its three soul slots and the dinos that
/// can be worn as souls. Tapping a listed dino puts it in the first free slot, tapping a slot
/// takes its soul off; a dino that has just changed souls must wait equipDinoCD before it can be
/// worn again, unless the wait is bought off. A locked slot (-2) is bought through the dino flow;
/// the recommended sets (SetRecommendScrollAdder, SoulFilterBubble) can narrow the list to a set.
/// </summary>
public class SoulEquipDialog : UIDialog
{
	public enum FilterType
	{
		dino = 0,
		tower = 1
	}

	public const int slotCount = 3;

	public CoroutineUtility.Trigger unlockFroMission = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger cancelUnlockFroMission = new CoroutineUtility.Trigger();

	public SoulFilterBubble soulFilterBubble;
	public Transform candidatePrefab;

	/// <summary>0 for a dino, 1 for a tower; indexes dbManager.equipDinoSlotCost.</summary>
	public int targetType { get; private set; }
	public int targetID { get; private set; }
	public List<int> targetSoulList { get; private set; }
	/// <summary>The species of the souls worn now.</summary>
	public List<int> targetSoulStaticIDs = new List<int>();
	/// <summary>The slot being bought.</summary>
	public int purchasedSlot { get; private set; }
	/// <summary>The dino whose soul-change wait is being bought off.</summary>
	public int speedUpDinoID { get; private set; }
	/// <summary>The recommended set the list is narrowed to; -1 for none.</summary>
	public int filterSetID = -1;

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private DinoSoulDisplay soulDisplay;
	private UIScrollField listField;
	private SetRecommendScrollAdder setRecommendAdder;
	private List<Transform> candidates = new List<Transform>();
	private List<DinoDynamicInfoObject> shown = new List<DinoDynamicInfoObject>();
	private DinoDynamicInfoObject targetDino;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		soulDisplay = transform.Find("SoulDisplay").GetComponent<DinoSoulDisplay>();
		soulDisplay.initialize();
		for (int i = 0; i < slotCount; i++)
		{
			int slot = i;
			transform.Find("SoulDisplay/Soul" + i).GetComponent<UIEventListener>().OnTapDelegateList += go => slotTapped(slot);
		}
		listField = transform.Find("ScrollField").GetComponent<UIScrollField>();
		setRecommendAdder = transform.Find("SetRecommend").GetComponent<SetRecommendScrollAdder>();
		setRecommendAdder.initializingAdder(this);
		soulFilterBubble.initialize(this);

		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.exit.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
		l = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.back.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.back.turnOn;
		l = transform.Find("ButtonRecommend").GetComponent<UIEventListener>();
		l.OnTapDelegateList += go => soulFilterBubble.show();
		hide();
	}

	/// <summary>Opens on a zoo's dino or on a tower.</summary>
	public void open(bool animated, object target)
	{
		Zoo zoo = target as Zoo;
		if (zoo != null)
		{
			targetType = (int)FilterType.dino;
			targetDino = zoo.dino.dynamicData;
			targetID = targetDino.id;
			targetSoulList = targetDino.equipDinoIds;
		}
		else
		{
			House house = (House)target;
			targetType = (int)FilterType.tower;
			targetDino = null;
			targetID = house.dynamicData.id;
			targetSoulList = house.dynamicData.equipDinoIds;
		}
		while (targetSoulList.Count < slotCount)
			targetSoulList.Add(-2);
		filterSetID = -1;
		show();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void close()
	{
		soulFilterBubble.hide();
		hide();
	}

	public override void show()
	{
		base.show();
		updateInfo();
	}

	public void updateInfo()
	{
		if (targetSoulList == null)
			return;
		targetSoulStaticIDs.Clear();
		foreach (int id in targetSoulList)
		{
			DinoDynamicInfoObject d = id > 0 ? dbManager.tribeInfo.dinos.Find(x => x.id == id) : null;
			if (d != null)
				targetSoulStaticIDs.Add(d.staticDataID);
		}
		soulDisplay.show(targetSoulList, (FilterType)targetType);
		updateCandidates();
		setRecommendAdder.updateInfo();
	}

	/// <summary>
	/// Whether a dino can be worn as a soul here: it is not the target itself, not worn anywhere,
	/// not in a zoo, the arena, the house of chiefs or a discovery, and not waiting after a change.
	/// </summary>
	public bool isEquipable(DinoDynamicInfoObject d)
	{
		if (d == null || d == targetDino || targetSoulList.Contains(d.id))
			return false;
		if (d.dinoZooID > 0 || d.isInHOC || d.discoverId > 0)
			return false;
		DinoFilter free = new DinoFilter(DinoFilterType.unequipped, DinoFilterType.notArena);
		return free.test(d) && !isWaiting(d);
	}

	bool isWaiting(DinoDynamicInfoObject d)
	{
		return d.startEquipCDTime >= 0 && d.startEquipCDTime + dbManager.equipDinoCD > DatabaseManager.now;
	}

	void updateCandidates()
	{
		shown.Clear();
		DinoSetInfoObject set = null;
		if (filterSetID >= 0)
			dbManager.dinoSetTable.TryGetValue(filterSetID, out set);
		foreach (DinoDynamicInfoObject d in dbManager.tribeInfo.dinos)
		{
			if (d == targetDino || targetSoulList.Contains(d.id))
				continue;
			if (set != null && System.Array.FindIndex(set.dinoIds, x => Dino.isSameEvoGroup(x, d.staticDataID, dbManager)) < 0)
				continue;
			if (isEquipable(d) || isWaiting(d))
				shown.Add(d);
		}
		shown.Sort((a, b) => b.soulLevel != a.soulLevel ? b.soulLevel.CompareTo(a.soulLevel) : b.id.CompareTo(a.id));

		for (int i = candidates.Count; i < shown.Count; i++)
		{
			Transform c = Instantiate(candidatePrefab);
			UIComponent comp = c.GetComponent<UIComponent>();
			listField.scrollContent.addChild(comp);
			c.localPosition = new Vector3((i + 0.5f) * (comp.width + 0.1f), -listField.height / 2f, -0.1f);
			c.GetComponent<UIEventListener>().OnTapDelegateList += candidateTapped;
			candidates.Add(c);
		}
		for (int i = 0; i < candidates.Count; i++)
		{
			bool used = i < shown.Count;
			Vector3 p = candidates[i].localPosition;
			p.z = used ? -0.1f : 50f;
			candidates[i].localPosition = p;
			if (!used)
				continue;
			DinoDynamicInfoObject d = shown[i];
			candidates[i].GetComponent<UIComponent>().id = d.id;
			SpriteRenderer icon = candidates[i].Find("Icon").GetComponent<SpriteRenderer>();
			icon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + d.curSkin.ToString("00000"));
			icon.color = isWaiting(d) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
			candidates[i].Find("Level").GetComponent<TextMeshEx>().setText("S.LV" + d.soulLevel);
		}
		float w = candidates.Count > 0 ? candidates[0].GetComponent<UIComponent>().width + 0.1f : 0f;
		listField.scrollContent.width = Mathf.Max(listField.width, shown.Count * w);
		listField.scrollContent.height = listField.height;
	}

	void candidateTapped(GameObject go)
	{
		DinoDynamicInfoObject d = dbManager.tribeInfo.dinos.Find(x => x.id == go.GetComponent<UIComponent>().id);
		if (d == null)
			return;
		if (isWaiting(d))
		{
			speedUpDinoID = d.id;
			dinoDialogs.speedUpEquipCD.turnOn();
			return;
		}
		int free = targetSoulList.FindIndex(x => x == -1);
		if (free < 0 || !isEquipable(d))
			return;
		targetSoulList[free] = d.id;
		d.startEquipCDTime = DatabaseManager.now;
		StartCoroutine(dbManager.changeEquipDinoIds(targetType, targetID, targetSoulList));
		updateInfo();
	}

	void slotTapped(int slot)
	{
		int id = targetSoulList[slot];
		if (id == -2)
		{
			purchasedSlot = slot;
			dinoDialogs.buySoulSlot.turnOn();
			return;
		}
		if (id <= 0)
			return;
		targetSoulList[slot] = -1;
		DinoDynamicInfoObject d = dbManager.tribeInfo.dinos.Find(x => x.id == id);
		if (d != null)
			d.startEquipCDTime = DatabaseManager.now;
		StartCoroutine(dbManager.changeEquipDinoIds(targetType, targetID, targetSoulList));
		updateInfo();
	}
}
