using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialogs of the PvE scene. open(PvEDialogEntry.stageSummary, stageId) shows the stage's
/// summary; its "Attack" button moves on to the dino selection, which lists the tribe's dinos that
/// can fight (the first chosen; a tap chooses another), and whose "OKButton" confirms the fight
/// with the chosen dino. The chosen stage and dino stay in selectedStage and selectedDino and
/// attack is turned on for the scene to start the battle. exit closes the flow at any step.
/// </summary>
public class PvEDialogs : DialogEntries
{
	public enum PvEDialogEntry
	{
		stageSummary
	}

	public UIDialog pveStageSummaryDialog;
	public UIDialog dinoSelectDialog;

	public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger attack = new CoroutineUtility.Trigger();

	/// <summary>The stage id ("1-1-1") of the last confirmed fight; empty before one.</summary>
	public string selectedStage { get; private set; }
	/// <summary>The id of the dino chosen to fight; -1 when none can.</summary>
	public int selectedDino { get; private set; }

	/// <summary>Dinos that fight: not out exploring, not worn as a soul, not an experience or soul dino.</summary>
	static readonly DinoFilter fighters = new DinoFilter(DinoFilterType.undiscoverying, DinoFilterType.unequipped, DinoFilterType.notExpAndSoulDino);
	private List<UIComponent> dinoCells = new List<UIComponent>();

	private DatabaseManager dbManager;
	private WindowManager windowManager;
	private bool flowControlInAction;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		selectedStage = string.Empty;
		listen(pveStageSummaryDialog, "Attack", next.turnOn);
		listen(pveStageSummaryDialog, "ButtonCancel", exit.turnOn);
		listen(dinoSelectDialog, "OKButton", go => { if (selectedDino >= 0) next.turnOn(go); });
		listen(dinoSelectDialog, "ButtonCancel", exit.turnOn);
		foreach (UIDialog d in new UIDialog[] { pveStageSummaryDialog, dinoSelectDialog })
		{
			if (d != null)
			{
				d.initialize();
				d.hide();
			}
		}
	}

	static void listen(UIDialog dialog, string childName, VoidDelegate handler)
	{
		Transform child = dialog == null ? null : dialog.transform.Find(childName);
		UIEventListener el = child == null ? null : child.GetComponent<UIEventListener>();
		if (el == null)
			return;
		el.OnTapDelegateList += handler;
		el.OnPressEndDelegateList += handler;
	}

	/// <summary>param[0] is the PvEDialogEntry; stageSummary takes the stage id as param[1].</summary>
	public override void open(params object[] param)
	{
		if (flowControlInAction || param == null || param.Length == 0)
			return;
		if (dbManager == null)
			initialize();
		switch ((PvEDialogEntry)param[0])
		{
		case PvEDialogEntry.stageSummary:
			StartCoroutine(stageSummaryFlow(param.Length > 1 ? (string)param[1] : string.Empty));
			break;
		}
	}

	IEnumerator stageSummaryFlow(string stageId)
	{
		flowControlInAction = true;
		next.reset();
		exit.reset();
		attack.reset();
		windowManager.hideNaviBars();

		Stage stage = new Stage(stageId);
		Transform title = pveStageSummaryDialog.transform.Find("Title");
		if (title != null && title.GetComponent<TextMeshEx>() != null)
			title.GetComponent<TextMeshEx>().setText(stage + " " + dbManager.localeString("pve", "stageNames", stage.ToString()));
		pveStageSummaryDialog.show();
		yield return StartCoroutine(waitNextOrExit());
		pveStageSummaryDialog.hide();

		if (!exit.isOn())
		{
			dinoSelectDialog.show();
			listDinos();
			yield return StartCoroutine(waitNextOrExit());
			dinoSelectDialog.hide();
			clearDinos();
			if (!exit.isOn())
			{
				selectedStage = stageId;
				attack.turnOn();
			}
		}

		windowManager.clearStack();
		windowManager.showNaviBars();
		flowControlInAction = false;
	}

	/// <summary>A cell (icon, level, a mark while chosen) for each dino that can fight, four to a row; the first is chosen.</summary>
	void listDinos()
	{
		List<DinoDynamicInfoObject> dinos = dbManager.tribeInfo.dinos.FindAll(fighters.test);
		for (int i = 0; i < dinos.Count; i++)
		{
			DinoDynamicInfoObject dino = dinos[i];
			UIComponent cell = Instantiate(Resources.Load<GameObject>("UI/DinoDialog/DinoCell")).GetComponent<UIComponent>();
			cell.name = "Dino" + dino.id;
			dinoSelectDialog.addChild(cell);
			cell.transform.localPosition = new Vector3(-2.1f + (i % 4) * 1.4f, 0.9f - (i / 4) * 1.4f, -0.1f);
			cell.id = dino.id;
			cell.transform.Find("Icon").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dino.curSkin.ToString("00000"));
			cell.transform.Find("Level").GetComponent<TextMeshEx>().setText("LV" + dino.level);
			cell.transform.Find("DinoInfoButton").gameObject.SetActive(false);
			cell.GetComponent<UIEventListener>().OnTapDelegateList += go => chooseDino(go.GetComponent<UIComponent>().id);
			dinoCells.Add(cell);
		}
		chooseDino(dinos.Count > 0 ? dinos[0].id : -1);
	}

	void clearDinos()
	{
		foreach (UIComponent cell in dinoCells)
			dinoSelectDialog.removeChild(cell);
		dinoCells.Clear();
	}

	void chooseDino(int dinoId)
	{
		selectedDino = dinoId;
		foreach (UIComponent cell in dinoCells)
			cell.transform.Find("Selected").GetComponent<Renderer>().enabled = cell.id == dinoId;
	}

	IEnumerator waitNextOrExit()
	{
		next.reset();
		while (!next.isOn())
		{
			if (exit.isOn())
			{
				// Set again for the exit checks after the wait.
				exit.turnOn();
				yield break;
			}
			yield return null;
		}
	}
}
