using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The guild temple's altar: for the altar round (startTime to endTime, then accountTime of
/// accounting) the members give dinos of the kinds it asks for, each kind up to its limit for the
/// guild. It shows what the guild and the player gave, lets the player draw dinos from the guild's
/// reward box (one or ten draws), and receive the contribution rewards not yet taken.
/// </summary>
public class GuildAltarDialog : UIDialog
{
	private DatabaseManager dbManager;
	private GuildDialogs guildDialogs;

	private TextMeshEx title;
	private TextMeshEx timeLabel;
	private UILabel closeBoxLabel;
	private UIButton oneLotteryBtn;
	private UIButton tenLotteryBtn;
	private UIButton receiveBtn;
	private UIScrollField scrollField;
	private UIContent content;

	public Transform devoteDisplayPrefab;
	public Vector4 margin;
	public Vector4 padding;
	private List<Transform> items = new List<Transform>();

	private bool busy;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		guildDialogs = transform.parent.GetComponent<GuildDialogs>();

		title = transform.Find("Title").GetComponent<TextMeshEx>();
		timeLabel = transform.Find("TimeLabel").GetComponent<TextMeshEx>();
		closeBoxLabel = transform.Find("CloseBox/Label").GetComponent<UILabel>();
		oneLotteryBtn = transform.Find("CloseBox/OneLotteryButton").GetComponent<UIButton>();
		tenLotteryBtn = transform.Find("CloseBox/TenLotteryButton").GetComponent<UIButton>();
		receiveBtn = transform.Find("ReceiveButton").GetComponent<UIButton>();
		scrollField = transform.Find("ScrollField").GetComponent<UIScrollField>();
		content = scrollField.scrollContent;
		content.transform.localPosition = Vector3.zero;

		receiveBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "altarDevote", "receive"));

		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += guildDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += guildDialogs.exit.turnOn;
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += guildDialogs.back.turnOn;
		listener.OnPressEndDelegateList += guildDialogs.back.turnOn;
		listener = oneLotteryBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onOneLottery;
		listener.OnPressEndDelegateList += onOneLottery;
		listener = tenLotteryBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onTenLottery;
		listener.OnPressEndDelegateList += onTenLottery;
		listener = receiveBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onReceive;
		listener.OnPressEndDelegateList += onReceive;

		hide();
	}

	/// <summary>Reads the records, the reward box and the rewards not taken, then shows.</summary>
	public IEnumerator open(bool animated)
	{
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(readAll());
		SystemDialog.hideConnectingSplash();

		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	/// <summary>The box and gift reads add to their lists, so these are emptied first.</summary>
	IEnumerator readAll()
	{
		yield return StartCoroutine(dbManager.readAltarDevoteRecord());
		dbManager.guildCloseBoxItemList.Clear();
		yield return StartCoroutine(dbManager.readAltarDevoteCloseBox());
		dbManager.guildReceiveRewardList.Clear();
		yield return StartCoroutine(dbManager.readNeverReceiveDevoteGifts());
	}

	void Update()
	{
		if (!isHiding()) {
			updateTime();
		}
	}

	/// <summary>Time left in the round, then the accounting, then the round is over.</summary>
	void updateTime()
	{
		GuildStaticAltarDevoteInfoObject altar = dbManager.guildStaticAltarDevoteInfo;
		long now = DatabaseManager.now;
		if (now < altar.startTime) {
			timeLabel.setText(dbManager.localeString("dialogs", "altarDevote", "notStarted"));
		} else if (now <= altar.endTime) {
			timeLabel.setText(string.Format(dbManager.localeString("dialogs", "altarDevote", "timeLeft"), UILabel.getTimeLeftString(altar.endTime - now)));
		} else if (now < altar.endTime + altar.accountTime) {
			timeLabel.setText(dbManager.localeString("dialogs", "altarDevote", "onAccounting"));
		} else {
			timeLabel.setText(dbManager.localeString("dialogs", "altarDevote", "finished"));
		}
	}

	/// <summary>True only between the round's start and end: the altar takes dinos then.</summary>
	public bool isDevoting()
	{
		long now = DatabaseManager.now;
		return now >= dbManager.guildStaticAltarDevoteInfo.startTime && now <= dbManager.guildStaticAltarDevoteInfo.endTime;
	}

	/// <summary>How much of an item (sn) the guild, and the player, have given this round.</summary>
	public int guildAmount(int sn)
	{
		int amount = 0;
		if (dbManager.guildAltarCurRecordList != null) {
			foreach (GuildAltarDevoteRecordElements record in dbManager.guildAltarCurRecordList.guildRecordList) {
				if (record.sn == sn) {
					amount += record.amount;
				}
			}
		}
		return amount;
	}

	public int myAmount(int sn)
	{
		int amount = 0;
		if (dbManager.guildAltarCurRecordList != null) {
			GuildAltarDevoteMemberRecordList mine = dbManager.guildAltarCurRecordList.memberRecordList.Find(x => x.memberId == dbManager.userInfo.memberId);
			if (mine != null) {
				foreach (GuildAltarDevoteRecordElements record in mine.recordList) {
					if (record.sn == sn) {
						amount += record.amount;
					}
				}
			}
		}
		return amount;
	}

	private void updateInfo()
	{
		GuildStaticAltarDevoteInfoObject altar = dbManager.guildStaticAltarDevoteInfo;
		title.setText(string.IsNullOrEmpty(altar.name) ? dbManager.localeString("dialogs", "altarDevote", "title") : altar.name);
		updateTime();

		int boxDinos = 0;
		foreach (GuildCloseBoxItemInfoObjec box in dbManager.guildCloseBoxItemList) {
			boxDinos += box.amount;
		}
		closeBoxLabel.text = boxDinos.ToString();
		oneLotteryBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(string.Format(dbManager.localeString("dialogs", "altarDevote", "oneLottery"), altar.oneLottery));
		tenLotteryBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(string.Format(dbManager.localeString("dialogs", "altarDevote", "tenLottery"), altar.tenLottery));
		oneLotteryBtn.enabled = boxDinos >= 1;
		tenLotteryBtn.enabled = boxDinos >= 10;
		receiveBtn.enabled = dbManager.guildReceiveRewardList.Count > 0;

		List<GuildStaticAltarDevoteItemInfoObject> devoteItems = altar.altarDevoteItems;
		for (int i = items.Count; i < devoteItems.Count; i++) {
			createNewElement(i);
		}
		for (int i = 0; i < items.Count; i++) {
			Vector3 p = items[i].localPosition;
			if (i < devoteItems.Count) {
				items[i].GetComponent<GuildAltarDevoteDisplay>().setItem(devoteItems[i]);
				p.z = -0.1f;
			} else {
				p.z = 50f;
			}
			items[i].localPosition = p;
		}

		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		if (devoteItems.Count > 0) {
			content.height += (items[0].GetComponent<UIComponent>().height + margin.y + margin.w) * devoteItems.Count;
		}
		if (content.height < scrollField.height) {
			content.height = scrollField.height;
		}
	}

	private void createNewElement(int i)
	{
		Transform item = Instantiate<Transform>(devoteDisplayPrefab);
		item.GetComponent<GuildAltarDevoteDisplay>().initialize(this);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 position = new Vector3(scrollField.width / 2f, 0f, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		if (i == 0) {
			position.y = -(padding.y + margin.y + height / 2f);
		} else {
			position.y = items[i - 1].localPosition.y - (height + margin.y + margin.w);
		}
		item.localPosition = position;
	}

	/// <summary>
	/// Gives one dino of the kind an altar item asks for. The tribe's dino of that kind that is not
	/// in a zoo is given; the guild's limit for the kind and the round's time are checked first.
	/// </summary>
	public void devote(GuildStaticAltarDevoteItemInfoObject item)
	{
		if (!busy) {
			StartCoroutine(devoteAnim(item));
		}
	}

	IEnumerator devoteAnim(GuildStaticAltarDevoteItemInfoObject item)
	{
		busy = true;
		if (!isDevoting()) {
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "altarDevote", "onAccounting"), string.Empty));
		} else if (item.limits >= 0 && guildAmount(item.sn) >= item.limits) {
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialog", "altarDevoteMax", "description"), string.Empty));
		} else {
			DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.staticDataID == item.dinoId && x.dinoZooID <= 0);
			if (dino == null) {
				yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "altarDevote", "noDino"), string.Empty));
			} else {
				int ok = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "altarDevote", "devoteConfirm"),
					dbManager.localeString("dinos", item.dinoId, "name")), x => ok = x));
				if (ok == YesNoDialog.yes) {
					bool success = false;
					SystemDialog.showConnectingSplash(0.1f);
					yield return StartCoroutine(dbManager.addAltarDevote(item.sn, dino.id, x => success = x));
					SystemDialog.hideConnectingSplash();
					// The altar keeps the dino.
					if (success) {
						dbManager.tribeInfo.dinos.Remove(dino);
					}
				}
			}
		}
		if (!isHiding()) {
			updateInfo();
		}
		busy = false;
	}

	void onOneLottery(GameObject go)
	{
		if (!busy) {
			StartCoroutine(lotteryAnim(1));
		}
	}

	void onTenLottery(GameObject go)
	{
		if (!busy) {
			StartCoroutine(lotteryAnim(10));
		}
	}

	/// <summary>
	/// Draws dinos from the guild's reward box; the dinos drawn join the tribe and are named in a
	/// message. The box is read again afterwards.
	/// </summary>
	IEnumerator lotteryAnim(int times)
	{
		busy = true;
		DinoDynamicInfoObject[] drawn = null;
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.createDinoByCloseBox(times, x => drawn = x));
		dbManager.guildCloseBoxItemList.Clear();
		yield return StartCoroutine(dbManager.readAltarDevoteCloseBox());
		SystemDialog.hideConnectingSplash();

		if (drawn != null && drawn.Length > 0) {
			dbManager.tribeInfo.dinos.AddRange(drawn);
			List<string> names = new List<string>();
			foreach (DinoDynamicInfoObject dino in drawn) {
				names.Add(dbManager.localeString("dinos", dino.staticDataID, "name"));
			}
			yield return StartCoroutine(SystemDialog.confirmDialog(string.Format(dbManager.localeString("dialogs", "altarDevote", "lotteryResult"), string.Join(", ", names.ToArray())), string.Empty));
		}
		if (!isHiding()) {
			updateInfo();
		}
		busy = false;
	}

	void onReceive(GameObject go)
	{
		if (!busy && dbManager.guildReceiveRewardList.Count > 0) {
			StartCoroutine(receiveAnim());
		}
	}

	/// <summary>Takes the contribution rewards; the list is read again, so what was taken leaves it.</summary>
	IEnumerator receiveAnim()
	{
		busy = true;
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(dbManager.receiveNeverReceiveDevoteGifts());
		dbManager.guildReceiveRewardList.Clear();
		yield return StartCoroutine(dbManager.readNeverReceiveDevoteGifts());
		SystemDialog.hideConnectingSplash();
		if (!isHiding()) {
			updateInfo();
		}
		busy = false;
	}

	public void close()
	{
		hide();
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
