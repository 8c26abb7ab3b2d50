using UnityEngine;

/// <summary>
/// The evo workshop's productions, one slot each (Slot0 …, from EvoItemKind.SoulHotSpring on): the
/// relic, how many one production makes, and the time left. An idle slot starts producing, a running
/// one is finished for soul gems, a finished one is collected; each button turns on its HouseDialogs
/// trigger with the slot's production in selected.
/// </summary>
public class EvoWorkshopDialog : UIDialog
{
	DatabaseManager dbManager;
	HouseDialogs houseDialogs;
	Transform[] slots = new Transform[5];

	public TribalInfoObject.EvoItemProductionInfo selected { get; private set; }

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "evoWorkshop", "title"));
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = transform.Find("Slot" + i);
			wire(slots[i].Find("ProduceButton"), i, houseDialogs.produceEvoItem);
			wire(slots[i].Find("SpeedUpButton"), i, houseDialogs.speedUpEvoItem);
			wire(slots[i].Find("CollectButton"), i, houseDialogs.collectEvoItem);
		}
		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.exit.turnOn;
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.back.turnOn;
		hide();
	}

	void wire(Transform button, int slot, CoroutineUtility.Trigger trigger)
	{
		button.GetComponent<UIEventListener>().OnTapDelegateList += go => {
			selected = production(slot);
			trigger.turnOn();
		};
	}

	TribalInfoObject.EvoItemProductionInfo production(int slot)
	{
		return dbManager.tribeInfo.evoItemProductionInfos[(int)EvoItemKind.SoulHotSpring + slot];
	}

	public void open(bool animated)
	{
		show();
		if (animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	/// <summary>Each slot's relic and amount are set on showing; its time and buttons follow the clock.</summary>
	public override void show()
	{
		base.show();
		for (int i = 0; i < slots.Length; i++)
		{
			TribalInfoObject.EvoItemProductionInfo info = production(i);
			slots[i].Find("Icon").GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(info.id);
			slots[i].Find("Name").GetComponent<TextMeshEx>().setText(dbManager.getItemName(info.id) + " x" + dbManager.evoItemSettings[info.id].amountPerProduction);
		}
		updateTime();
	}

	void updateTime()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			TribalInfoObject.EvoItemProductionInfo info = production(i);
			long left = EvoWorkshop.doneTime(info) - DatabaseManager.now;
			slots[i].Find("Time").GetComponent<TextMeshEx>().setText(info.startTime > 0 && left > 0 ? UILabel.getTimeCostString(left, "HMS") : string.Empty);
			slots[i].Find("ProduceButton").GetComponent<UIButton>().showIf(info.startTime <= 0);
			slots[i].Find("SpeedUpButton").GetComponent<UIButton>().showIf(info.startTime > 0 && left > 0);
			slots[i].Find("CollectButton").GetComponent<UIButton>().showIf(info.startTime > 0 && left <= 0);
		}
	}

	void Update()
	{
		if (!isHiding())
			updateTime();
	}
}
