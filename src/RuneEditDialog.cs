using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune window of a dino: its five rune slots (RuneDisplay) and the runes of the backpack that
/// pass runeFilter. A backpack rune dragged onto the slots goes into the first free one; the
/// remove button takes every rune off again for soul gems. Each change is sent to the server.
/// </summary>
public class RuneEditDialog : UIDialog
{
	public const int slotCount = 5;
	/// <summary>Soul gems for taking one rune off a dino.</summary>
	public int removeCostPerRune = 10;

	public RuneFilter runeFilter = new RuneFilter();

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private RuneDisplay runeDisplay;
	private BackpackRuneScrollAdder scrollAdder;
	private Collider2D slotsArea;
	private DinoDynamicInfoObject targetDino;
	private ItemInfoObject draggingRune;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		runeDisplay = transform.Find("RuneDisplay").GetComponent<RuneDisplay>();
		runeDisplay.initialize();
		slotsArea = runeDisplay.GetComponent<Collider2D>();
		scrollAdder = transform.Find("ScrollField").GetComponent<BackpackRuneScrollAdder>();
		scrollAdder.initializingAdder(this);

		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "rune", "title"));
		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.exit.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
		l = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.back.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.back.turnOn;
		l = transform.Find("ButtonShop").GetComponent<UIEventListener>();
		l.OnTapDelegateList += dinoDialogs.gotoShop.turnOn;
		l.OnPressEndDelegateList += dinoDialogs.gotoShop.turnOn;
		l = transform.Find("ButtonRemove").GetComponent<UIEventListener>();
		l.OnTapDelegateList += removeAll;
		l.OnPressEndDelegateList += removeAll;
		hide();
	}

	public void open(bool animated, DinoDynamicInfoObject targetDino, RuneFilter runeFilter)
	{
		this.targetDino = targetDino;
		this.runeFilter = runeFilter ?? new RuneFilter();
		while (targetDino.runeID.Count < slotCount)
			targetDino.runeID.Add(-1);
		show();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void close()
	{
		draggingRune = null;
		hide();
	}

	public override void show()
	{
		base.show();
		updateInfo();
	}

	public override void hide()
	{
		runeDisplay.hide();
		base.hide();
	}

	public void updateInfo()
	{
		if (targetDino == null)
			return;
		runeDisplay.show(targetDino.runeID);
		scrollAdder.updateScrollFieldElements();
	}

	public void startDragFromBackpack(ItemInfoObject rune)
	{
		draggingRune = rune;
	}

	/// <summary>A rune let go over the slots goes into the first free slot and leaves the backpack.</summary>
	public void stopDrag()
	{
		ItemInfoObject rune = draggingRune;
		draggingRune = null;
		if (rune == null || targetDino == null)
			return;
		Vector3 p = CameraControl.convertMousePositionToWorld(Input.mousePosition, slotsArea.transform.position.z);
		if (!slotsArea.OverlapPoint(p))
			return;
		int free = targetDino.runeID.FindIndex(x => x <= 0);
		if (free < 0)
			return;
		targetDino.runeID[free] = rune.type;
		ItemInfoObject stack = dbManager.tribeInfo.backpack.Find(x => x.type == rune.type);
		if (stack != null)
		{
			stack.amount--;
			if (stack.amount <= 0)
				dbManager.tribeInfo.backpack.Remove(stack);
		}
		StartCoroutine(dbManager.regainRune(targetDino.id, targetDino.runeID.ToArray(), 0));
		updateInfo();
	}

	/// <summary>Takes every rune off the dino back into the backpack, for soul gems per rune.</summary>
	void removeAll(GameObject go)
	{
		if (targetDino == null)
			return;
		List<int> removed = targetDino.runeID.FindAll(x => x > 0);
		int cost = removed.Count * removeCostPerRune;
		if (removed.Count == 0 || dbManager.tribeInfo.soulGem < cost)
			return;
		foreach (int rune in removed)
			new ItemInfoObject(rune, 1).addToTribe(dbManager.tribeInfo);
		for (int i = 0; i < targetDino.runeID.Count; i++)
			targetDino.runeID[i] = -1;
		dbManager.tribeInfo.soulGem -= cost;
		StartCoroutine(dbManager.regainRune(targetDino.id, targetDino.runeID.ToArray(), cost));
		updateInfo();
	}
}
