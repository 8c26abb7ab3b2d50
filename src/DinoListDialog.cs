using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of the tribe's dinos that pass a filter, sorted by a chosen option. What a tap does
/// depends on the action: view lets one dino be picked to release or locate, select5 lets up to
/// five be picked as tributes and confirmed. result is -1 while open, 1 when the selection was
/// confirmed and 0 when the list was left otherwise.
/// </summary>
public class DinoListDialog : UIDialog
{
	public enum DinoListDialogAction
	{
		view,
		select1,
		select5
	}

	/// <summary>Sort options: 0 newest, 1 level, 2 star level, 3 soul level, 4 species.</summary>
	public const int sortingOptionCount = 5;

	public DinoDynamicInfoObject dinoInfo { get; private set; }
	public int result = -1;
	public List<int> selectedDino = new List<int>();
	public List<DinoDynamicInfoObject> shownDinos { get; private set; }

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private DinoListScrollAdder scrollAdder;
	private TextMeshEx descLabel;
	private TextMeshEx countLabel;
	private DinoListDialogAction action;
	private DinoFilter filter;
	private int sortingOption;
	/// <summary>Set by the OK button; the result follows it when the list closes.</summary>
	private bool confirmed;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		shownDinos = new List<DinoDynamicInfoObject>();
		scrollAdder = transform.Find("ScrollField").GetComponent<DinoListScrollAdder>();
		scrollAdder.initializingAdder(this);
		descLabel = transform.Find("Desc").GetComponent<TextMeshEx>();
		countLabel = transform.Find("Count").GetComponent<TextMeshEx>();

		button("ButtonCancel", dinoDialogs.exit.turnOn);
		button("ButtonBack", dinoDialogs.back.turnOn);
		button("OKButton", confirm);
		// Release and locate act on the first selected dino: with none selected they do nothing.
		button("SellButton", go => { if (selectedDino.Count > 0) dinoDialogs.sellDino.turnOn(); });
		button("LocateButton", go => { if (selectedDino.Count > 0) dinoDialogs.locateDino.turnOn(); });
		button("BuySpaceButton", dinoDialogs.buyDinoPackage.turnOn);
		for (int i = 0; i < sortingOptionCount; i++)
		{
			Transform t = transform.Find("Sorting" + i);
			if (t == null)
				continue;
			int option = i;
			t.GetComponent<UIEventListener>().OnTapDelegateList += go => sortingOptionBtnPressed(option);
		}
		hide();
	}

	void button(string name, VoidDelegate handler)
	{
		UIEventListener l = transform.Find(name).GetComponent<UIEventListener>();
		l.OnTapDelegateList += handler;
		l.OnPressEndDelegateList += handler;
	}

	public void open(bool animated, DinoListDialogAction action, DinoFilter filter, string desc, int[] selectedDinoIDs)
	{
		this.action = action;
		this.filter = filter ?? new DinoFilter();
		result = -1;
		confirmed = false;
		dinoInfo = null;
		selectedDino.Clear();
		if (selectedDinoIDs != null)
			selectedDino.AddRange(selectedDinoIDs);
		descLabel.setText(desc ?? string.Empty);
		transform.Find("OKButton").gameObject.SetActive(action != DinoListDialogAction.view);
		transform.Find("SellButton").gameObject.SetActive(action == DinoListDialogAction.view);
		transform.Find("LocateButton").gameObject.SetActive(action == DinoListDialogAction.view);
		show();
		updateInfo();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	/// <summary>
	/// The result is given when the list closes (1 when OK was pressed, else 0), so a flow waiting
	/// for it goes on only once the list's own flow has ended.
	/// </summary>
	public void close()
	{
		if (result == -1)
			result = confirmed ? 1 : 0;
		hide();
	}

	public void updateInfo()
	{
		shownDinos.Clear();
		foreach (DinoDynamicInfoObject d in dbManager.tribeInfo.dinos)
		{
			if (filter == null || filter.test(d))
				shownDinos.Add(d);
		}
		sort();
		selectedDino.RemoveAll(id => dbManager.tribeInfo.dinos.Find(x => x.id == id) == null);
		countLabel.setText(dbManager.tribeInfo.dinos.Count + "/" + dbManager.tribeInfo.dinoLimit);
		scrollAdder.updateInfo();
	}

	void sort()
	{
		System.Comparison<DinoDynamicInfoObject> byKey;
		switch (sortingOption)
		{
		case 1: byKey = (a, b) => b.level.CompareTo(a.level); break;
		case 2: byKey = (a, b) => starOf(b).CompareTo(starOf(a)); break;
		case 3: byKey = (a, b) => b.soulLevel.CompareTo(a.soulLevel); break;
		case 4: byKey = (a, b) => a.staticDataID.CompareTo(b.staticDataID); break;
		default: byKey = (a, b) => b.id.CompareTo(a.id); break;
		}
		// Ties keep the newest dino first, so the order does not depend on the unstable sort.
		shownDinos.Sort((a, b) => { int c = byKey(a, b); return c != 0 ? c : b.id.CompareTo(a.id); });
	}

	int starOf(DinoDynamicInfoObject d)
	{
		DinoStaticInfoObject s;
		return dbManager.dinoSettings.TryGetValue(d.staticDataID, out s) ? s.starLevel : 0;
	}

	public void sortingOptionBtnPressed(int option)
	{
		sortingOption = Mathf.Clamp(option, 0, sortingOptionCount - 1);
		sort();
		scrollAdder.updateInfo();
	}

	int maxSelection
	{
		get { return action == DinoListDialogAction.select5 ? 5 : 1; }
	}

	/// <summary>Selects a dino, or unselects it when it was selected; a full single selection is replaced.</summary>
	public void toggleDino(int dinoID)
	{
		if (selectedDino.Contains(dinoID))
			selectedDino.Remove(dinoID);
		else if (selectedDino.Count < maxSelection)
			selectedDino.Add(dinoID);
		else if (maxSelection == 1)
		{
			selectedDino.Clear();
			selectedDino.Add(dinoID);
		}
		scrollAdder.updateInfo();
	}

	public void showDinoInfo(int dinoID)
	{
		dinoInfo = dbManager.tribeInfo.dinos.Find(x => x.id == dinoID);
		if (dinoInfo != null)
			dinoDialogs.dinoInfo.turnOn();
	}

	void confirm(GameObject go)
	{
		confirmed = true;
		dinoDialogs.dinoListConfirm.turnOn();
	}
}
