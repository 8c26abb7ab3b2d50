using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Vertical list of battle log rows. Each row shows the opponent, the time, the result and the
/// coins and rank points won or lost; tapping a row hands its log to the record dialog, and a row's
/// revenge (offered at a cost) and try-again buttons hand it over for those. Rows are reused across
/// updates and created only when more are needed.
/// </summary>
public class CombatRecordScrollAdder : UIScrollFieldAdder
{
	public Transform recordPrefab;

	private CombatRecordDialog recordDialog;
	private List<PvPlogSummaryInfoObject> logs = new List<PvPlogSummaryInfoObject>();
	private List<Transform> items = new List<Transform>();

	public void initializingAdder(CombatRecordDialog recordDialog)
	{
		this.recordDialog = recordDialog;
		base.initializingAdder();
	}

	public void setLog(List<PvPlogSummaryInfoObject> logList)
	{
		logs = new List<PvPlogSummaryInfoObject>(logList);
	}

	public void resetContent()
	{
		content.transform.localPosition = Vector3.zero;
	}

	public override void updateInfo()
	{
		for (int i = 0; i < logs.Count; i++) {
			if (i >= items.Count) {
				createNewElement(i);
			}
			showAnItem(items[i]);
			setRow(items[i], logs[i]);
		}
		for (int i = logs.Count; i < items.Count; i++) {
			hideAnItem(items[i]);
		}
		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		for (int i = 0; i < logs.Count; i++) {
			content.height += items[i].GetComponent<UIComponent>().height + margin.y + margin.w;
		}
		content.height = Mathf.Max(content.height, scrollField.height);
	}

	/// <summary>
	/// The row's labels, in child order: opponent name, time past, result, coin and rank.
	/// </summary>
	private void setRow(Transform row, PvPlogSummaryInfoObject log)
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		UILabel[] labels = row.GetComponentsInChildren<UILabel>();
		if (labels.Length > 0) {
			labels[0].text = log.opponentName;
		}
		if (labels.Length > 1) {
			labels[1].text = UILabel.getTimePastString(DatabaseManager.now - log.startTime);
		}
		if (labels.Length > 2) {
			bool isAttacker = log.attackerID == dbManager.tribeInfo.memberID;
			bool isWin = isAttacker ? log.result == 1 : log.result != 1;
			labels[2].text = dbManager.localeString("pvp", "record", isWin ? "win" : "lose");
		}
		if (labels.Length > 3) {
			bool isAttacker = log.attackerID == dbManager.tribeInfo.memberID;
			int coin = isAttacker ? log.atkAddCoin : log.defAddCoin;
			int rank = isAttacker ? log.atkAddRank : log.defAddRank;
			labels[3].text = coin + " / " + rank;
		}
		// Revenge is offered when the log names its cost, try again when the log allows it.
		Transform revenge = row.Find("Revenge");
		if (revenge != null) {
			revenge.gameObject.SetActive(log.revengeCost > 0);
			revenge.Find("Cost").GetComponent<TextMesh>().text = log.revengeCost.ToString();
		}
		Transform tryAgain = row.Find("TryAgain");
		if (tryAgain != null) {
			tryAgain.gameObject.SetActive(log.canTryAgain);
		}
		row.name = "Record_" + log.pvpID;
	}

	protected override void createNewElement(int i)
	{
		Transform row = Instantiate(recordPrefab);
		items.Add(row);
		content.addChild(row.GetComponent<UIComponent>());
		float itemHeight = row.GetComponent<UIComponent>().height;
		float itemWidth = row.GetComponent<UIComponent>().width;
		Vector3 position = new Vector3(padding.x + margin.x + itemWidth / 2.0f, 0, -0.1f);
		position.y = -(padding.y + itemHeight / 2.0f) - i * (itemHeight + margin.y + margin.w);
		row.localPosition = position;
		UIEventListener listener = row.GetComponent<UIEventListener>();
		if (listener == null) {
			listener = row.gameObject.AddComponent<UIEventListener>();
		}
		listener.OnTapDelegateList += onRowTap;
		listenRowButton(row, "Revenge", onRevengeTap);
		listenRowButton(row, "TryAgain", onTryAgainTap);
	}

	private void listenRowButton(Transform row, string name, VoidDelegate handler)
	{
		Transform button = row.Find(name);
		if (button != null) {
			button.GetComponent<UIEventListener>().OnTapDelegateList += handler;
		}
	}

	/// <summary>The log of the row a row button sits on, or null.</summary>
	private PvPlogSummaryInfoObject logOfButton(GameObject button)
	{
		int index = items.IndexOf(button.transform.parent);
		return index >= 0 && index < logs.Count ? logs[index] : null;
	}

	private void onRevengeTap(GameObject go)
	{
		PvPlogSummaryInfoObject log = logOfButton(go);
		if (log != null && recordDialog != null) {
			recordDialog.revenge(log);
		}
	}

	private void onTryAgainTap(GameObject go)
	{
		PvPlogSummaryInfoObject log = logOfButton(go);
		if (log != null && recordDialog != null) {
			recordDialog.tryAgain(log);
		}
	}

	private void onRowTap(GameObject go)
	{
		int index = items.IndexOf(go.transform);
		if (index >= 0 && index < logs.Count && recordDialog != null) {
			recordDialog.selectLog(logs[index]);
		}
	}
}
