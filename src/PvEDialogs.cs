using System.Collections;
using UnityEngine;

/// <summary>
/// The dialogs of the PvE scene. open(PvEDialogEntry.stageSummary, stageId) shows the stage's
/// summary; its "Attack" button moves on to the dino selection, whose "OKButton" confirms the
/// fight. The chosen stage stays in selectedStage and attack is turned on for the scene to start
/// the battle. exit closes the flow at any step.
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
		listen(dinoSelectDialog, "OKButton", next.turnOn);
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
			yield return StartCoroutine(waitNextOrExit());
			dinoSelectDialog.hide();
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
