using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The soul-bone set window of the arena dino: every set of the tribe (SoulBoneSetDisplay), the
/// chosen one outlined. Buttons edit the chosen set, put it on the arena dino, buy one more set
/// for cost soul gems, or go to the shop; the dino flow does the work.
/// </summary>
public class SelectSoulBoneSetDialog : UIDialog
{
	/// <summary>Soul gems for one more set; each set owned makes the next one dearer.</summary>
	public int baseSetCost = 100;
	public Transform setDisplayPrefab;

	public SoulBoneSet selectedSet;

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private UIScrollField scrollField;
	private List<SoulBoneSetDisplay> displays = new List<SoulBoneSetDisplay>();
	private Collider2D editButton;
	private Collider2D equipButton;

	public int cost
	{
		get { return baseSetCost * Mathf.Max(1, dbManager.tribeInfo.soulBoneSetList.Count); }
	}

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		scrollField = transform.Find("ScrollField").GetComponent<UIScrollField>();
		editButton = button("ButtonEdit", dinoDialogs.editSoulBoneSet);
		equipButton = button("ButtonEquip", dinoDialogs.equipSoulBoneSet);
		button("ButtonBuy", dinoDialogs.buySoulBoneSet);
		button("ButtonShop", dinoDialogs.shop);
		button("ButtonCancel", dinoDialogs.exit);
		button("ButtonBack", dinoDialogs.back);
		hide();
	}

	Collider2D button(string name, CoroutineUtility.Trigger trigger)
	{
		Transform t = transform.Find(name);
		UIEventListener l = t.GetComponent<UIEventListener>();
		l.OnTapDelegateList += trigger.turnOn;
		l.OnPressEndDelegateList += trigger.turnOn;
		return t.GetComponent<Collider2D>();
	}

	public void open(bool animated)
	{
		// The set the arena dino wears is chosen first, or else the first set.
		List<SoulBoneSet> sets = dbManager.tribeInfo.soulBoneSetList;
		int arenaDino = dbManager.tribeInfo.arenaAttackerDinoId;
		selectedSet = sets.Find(x => x.dinoID == arenaDino && arenaDino >= 0);
		if (selectedSet == null && sets.Count > 0)
			selectedSet = sets[0];
		show();
		updateInfo();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void updateInfo()
	{
		List<SoulBoneSet> sets = dbManager.tribeInfo.soulBoneSetList;
		for (int i = displays.Count; i < sets.Count; i++)
		{
			SoulBoneSetDisplay d = Instantiate(setDisplayPrefab).GetComponent<SoulBoneSetDisplay>();
			scrollField.scrollContent.addChild(d);
			d.initialize(true, false, true);
			d.selectedEvent += choose;
			d.transform.localPosition = new Vector3(scrollField.width / 2f, -(i + 0.5f) * (d.height + 0.1f), -0.1f);
			displays.Add(d);
		}
		for (int i = 0; i < displays.Count; i++)
		{
			if (i < sets.Count)
			{
				sets[i].setSoulBoneInfos(dbManager.tribeInfo.soulBoneBackPack);
				displays[i].setItem(sets[i], sets[i] == selectedSet);
				displays[i].show();
			}
			else
			{
				displays[i].hide();
			}
		}
		scrollField.scrollContent.width = scrollField.width;
		scrollField.scrollContent.height = Mathf.Max(scrollField.height, displays.Count > 0 ? sets.Count * (displays[0].height + 0.1f) : 0f);
		updateButtons();
	}

	void updateButtons()
	{
		editButton.enabled = selectedSet != null;
		equipButton.enabled = selectedSet != null && selectedSet.dinoID != dbManager.tribeInfo.arenaAttackerDinoId;
	}

	/// <summary>isSelected is the set's state before the tap: a tap chooses a set, or lets go of the chosen one.</summary>
	void choose(SoulBoneSet set, bool isSelected, bool isOpened)
	{
		// The tapped display turns its own frame on or off after this; the others let go.
		selectedSet = isSelected ? null : set;
		foreach (SoulBoneSetDisplay d in displays)
		{
			if (d.data != set && d.isSelected)
				d.diselectCurrentSet();
		}
		updateButtons();
	}

	/// <summary>The set displays are hidden with the window, so they take no touches meant for the windows over it.</summary>
	public override void hide()
	{
		foreach (SoulBoneSetDisplay d in displays)
			d.hide();
		base.hide();
	}
}
