/*
 * Drives the guild hall window, filling name, level, member count, summed member rank, bulletin
 * and an experience bar from the guild data held by DatabaseManager, and listing members through
 * guildMemberScrollAdder, which is handed this dialog in initialize. showActionBubble stores a
 * member in activated. The detail, promote, kick and add-friend handlers read that field, and
 * hideActionBubble clears it, so each handler reads it before any call that hides the bubbles.
 * show reruns updateInfo, so the labels match the current data each time the window appears.
 * Refresh, bulletin edits, leaving, kicking and friend invitations run as coroutines, and the
 * edit, leave and kick paths change the local guild data right after starting their requests,
 * without waiting for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene references are assigned in the inspector. The runtime managers are fetched in initialize,
/// which must run before show, Update or any handler, because each of them dereferences dbManager.
/// </summary>
public class GuildHallDialog : UIDialog
{
	private DatabaseManager dbManager;
	private GuildSceneManager guildSceneManager;
	private GuildDialogs guildDialogs;
	private CameraControl cameraCtrl;
	public UIButton refreshBtn;

	public TextMeshEx guildNameLabel;
	public UILabel guildLevelLabel;
	public UILabel guildPopulationLabel;
	public UILabel guildXpLabel;
	public TextMeshEx guildBulletboard;
	public UIButton editBulletinBtn;

	public UIIcon guildListAction;
	public UIIcon guildListActionsBlockBG;
	public UIIcon guildListActionForMember;
	public UIIcon guildListActionBlockBGForMember;
	public UIIcon guildListActionForManager;
	public UIIcon guildListActionBlockBGForManager;

	public UIButton leaveGuildBtn;
	public UIButton promoteBtn;
	public UIButton kickBtn;
	public UIButton detailInfoBtn;
	public UIButton addFriendBtn;

	public UIButton detailInfoForMemberBtn;
	public UIButton addFriednForMemberBtn;

	public UIButton detailInfoForManagerBtn;
	public UIButton kickForManagerBtn;
	public UIButton addFriednForManagerBtn;

	public GuildMemberScrollAdder guildMemberScrollAdder;
	public UILabel guildExpBarLabel;
	public HealthBar guildExpBar;

	[Header("---- Bulletin Info ----------------------------------")]
	public UIIcon bulletinEditDialog;
	public UIButton closeBulletin;
	public TextMeshEx bulletinTitle;
	public TextMeshEx privateBulletinTitle;
	public TextMeshEx publicBulletinTitle;
	public TextMeshEx innerBulletinContent;
	public TextMeshEx outerBulletinContent;
	public UIButton innerBulletinBtn;
	public UIButton outerBulletinBtn;
	public UIButton bulletinConfirm;
	public UIButton bulletinCancel;

	[Header("---- Detail Info ----------------------------------")]
	public UIIcon detailInfoBubble;
	public UIButton detailInfoCloseBtn;
	public UIIcon detialInfoBackGroundCloseBtn;
	public TextMeshEx detailInfoName;
	public TextMeshEx detailGuildExpTitle;
	public TextMeshEx detailGuildSkillExpTitle;
	public TextMeshEx detailGuildExpLabel;
	public TextMeshEx detailGuildSkillExpLabel;

	[Header("---- Detail Info ----------------------------------")]
	public GuildPositionSelectBubble guildPositionSelectBubble;

	[Header("---- Guid Info ------------------------------------")]
	public UIButton expBarInfoButton;
	public UIButton guildInfoButton;
	public UIIcon guildExpBarBubble;
	public UIIcon guildExpBarBubbleBlockBG;
	public UIIcon guildInfoBubble;
	public UIIcon guildInfoBubbleBlockBG;
	public TextMeshEx guildInfoBubbleLabel;
	public TextMeshEx guildExpBarBubbleLabel;

	/// <summary>
	/// Member whose action bubble is open. It is set in showActionBubble and reset to null by
	/// hideActionBubble.
	/// </summary>
	private GuildMemberInfoObject activated;
	/// <summary>
	/// Reference taken in initialize from the social hub. addFriendAnim searches it for an existing
	/// friend with the same showId.
	/// </summary>
	private List<FriendInfoObject> friendList;

	/// <summary>
	/// Tab labels and tab buttons pair by index, 0 to 2. The same index is stored in each button's
	/// id and in showTapType.
	/// </summary>
	public UILabel[] bookmarkLabel = new UILabel[3];
	public UIButton[] bookmarkButton = new UIButton[3];

	/// <summary>
	/// Seconds the refresh button stays disabled after a tap.
	/// </summary>
	const float refreshDelay = 10f;
	/// <summary>
	/// Counts down only while the dialog is visible, because Update returns early while hiding.
	/// Time spent hidden therefore does not shorten the wait.
	/// </summary>
	float refreshTimer;

	[Header("---- Resources ------------------------------------")]
	public Sprite tabSelectSprite;
	public Sprite tabNotSelectSprite;
	/// <summary>
	/// Index of the selected member tab, passed to the scroll adder as a GuildMemberDisplay.Type.
	/// </summary>
	private int showTapType = 0;

	/// <summary>
	/// One-time setup: caches the managers, sets localized texts, wires every listener, selects the
	/// first tab and leaves the dialog hidden.
	/// </summary>
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		guildSceneManager = GuildSceneManager.getRuntime();
		guildDialogs = transform.parent.GetComponent<GuildDialogs>();
		cameraCtrl = CameraControl.getRuntime();

		guildMemberScrollAdder.initializingAdder(this);

		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "title"));
		refreshBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "refresh"));
		transform.Find("TribeBlog/Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "bulletin"));
		leaveGuildBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "quit"));
		promoteBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "promote"));
		kickBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "kick"));
		addFriendBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "addFriend"));
		detailInfoBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "detailInfo"));

		guildListActionForMember.transform.Find("DetailInfo/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "detailInfo"));
		guildListActionForMember.transform.Find("AddFriend/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "addFriend"));

		kickForManagerBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "kick"));
		addFriednForManagerBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "addFriend"));
		detailInfoForManagerBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "detailInfo"));

		bookmarkLabel[0].GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "tagTitle01"));
		bookmarkLabel[1].GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "tagTitle02"));
		bookmarkLabel[2].GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildHall", "tagTitle03"));

		detailGuildExpTitle.setText(dbManager.localeString("dialogs", "guildHall", "detailTotalGuildExpTitle"));
		detailGuildSkillExpTitle.setText(dbManager.localeString("dialogs", "guildHall", "detailTotalGuildSkillExpTitle"));
		// The guild info text is a format string whose placeholder receives the next weekly reset
		// time, converted to local time once here.
		guildInfoBubbleLabel.setText(string.Format(
			dbManager.localeString("dialogs", "guildHall", "guildInfo"),
			UILabel.getLocalTimeZone(DatabaseManager.nextWeeklyResetTime)
		));
		guildExpBarBubbleLabel.setText(dbManager.localeString("dialogs", "guildHall", "guildExpInfo"));

		guildExpBar.initialize();

		guildPositionSelectBubble.initialize(this);

		bulletinTitle.setText(dbManager.localeString("dialogs", "guildHall", "bulletin"));
		privateBulletinTitle.setText(dbManager.localeString("dialogs", "guildHall", "privateBulletin"));
		publicBulletinTitle.setText(dbManager.localeString("dialogs", "guildHall", "publicBulletin"));

		// The same list object is kept, so friend checks later use whatever the social hub holds
		// in it at that time.
		friendList = dbManager.socialHub.myFriendList;

		// Touch start and press end on the dialog body go to the blocking handler.
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		listener.OnPressEndDelegateList += UIEventListener.blockTouchStartEvent;

		// Most buttons register one handler for both tap and press end.
		listener = transform.Find ("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += guildDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += guildDialogs.exit.turnOn;

		listener = transform.Find ("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += guildDialogs.back.turnOn;
		listener.OnPressEndDelegateList += guildDialogs.back.turnOn;

		listener = refreshBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onRefresh;
		listener.OnPressEndDelegateList += onRefresh;

		listener = editBulletinBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showBulletinEditDialog;
		listener.OnPressEndDelegateList += showBulletinEditDialog;

		// The three action bubbles get the blocking touch-start handler. A touch on the scroll
		// field or on any bubble's block background instead calls hideActionBubble, which closes
		// all three.
		listener = guildListAction.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		listener = guildListActionForMember.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		listener = guildListActionForManager.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;

		listener = transform.Find("ScrollField").GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += hideActionBubble;
		listener = guildListActionsBlockBG.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += hideActionBubble;
		listener = guildListActionBlockBGForMember.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += hideActionBubble;
		listener = guildListActionBlockBGForManager.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += hideActionBubble;

		listener = leaveGuildBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onLeave;
		listener.OnPressEndDelegateList += onLeave;
		listener = promoteBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onPromote;
		listener.OnPressEndDelegateList += onPromote;
		listener = kickBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onKick;
		listener.OnPressEndDelegateList += onKick;
		listener = kickForManagerBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onKick;
		listener.OnPressEndDelegateList += onKick;
		listener = addFriendBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onAddFriend;
		listener.OnPressEndDelegateList += onAddFriend;
		listener = addFriednForMemberBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onAddFriend;
		listener.OnPressEndDelegateList += onAddFriend;
		listener = addFriednForManagerBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onAddFriend;
		listener.OnPressEndDelegateList += onAddFriend;
		listener = detailInfoBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showDetailInfoBubble;
		listener.OnPressEndDelegateList += showDetailInfoBubble;
		listener = detailInfoForMemberBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showDetailInfoBubble;
		listener.OnPressEndDelegateList += showDetailInfoBubble;
		listener = detailInfoForManagerBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showDetailInfoBubble;
		listener.OnPressEndDelegateList += showDetailInfoBubble;

		listener = detailInfoBubble.GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		listener.OnPressEndDelegateList += UIEventListener.blockTouchStartEvent;

		// Each tab button's id is set to its array index, which setbookMark reads to choose the
		// tab.
		listener = bookmarkButton[0].GetComponent<UIEventListener>();
		listener.OnTapDelegateList += setbookMark;
		listener.OnPressEndDelegateList += setbookMark;
		bookmarkButton[0].id = 0;
		listener = bookmarkButton[1].GetComponent<UIEventListener>();
		listener.OnTapDelegateList += setbookMark;
		listener.OnPressEndDelegateList += setbookMark;
		bookmarkButton[1].id = 1;
		listener = bookmarkButton[2].GetComponent<UIEventListener>();
		listener.OnTapDelegateList += setbookMark;
		listener.OnPressEndDelegateList += setbookMark;
		bookmarkButton[2].id = 2;

		listener = detailInfoCloseBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hideDetailInfoBubble;
		listener.OnPressEndDelegateList += hideDetailInfoBubble;
		listener = detialInfoBackGroundCloseBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hideDetailInfoBubble;
		listener.OnPressEndDelegateList += hideDetailInfoBubble;

		listener = expBarInfoButton.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showGuildExpBarBubble;
		listener.OnPressEndDelegateList += showGuildExpBarBubble;
		listener = guildExpBarBubbleBlockBG.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hideGuildExpBarBubble;
		listener.OnPressEndDelegateList += hideGuildExpBarBubble;

		listener = guildInfoButton.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showGuildInfoBubble;
		listener.OnPressEndDelegateList += showGuildInfoBubble;
		listener = guildInfoBubbleBlockBG.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hideGuildInfoBubble;
		listener.OnPressEndDelegateList += hideGuildInfoBubble;

		listener = closeBulletin.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hideBulletinEditDialog;
		listener.OnPressEndDelegateList += hideBulletinEditDialog;
		listener = bulletinCancel.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hideBulletinEditDialog;
		listener.OnPressEndDelegateList += hideBulletinEditDialog;
		listener = bulletinConfirm.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onEditFinished;
		listener.OnPressEndDelegateList += onEditFinished;
		listener = innerBulletinBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onEditInner;
		listener.OnPressEndDelegateList += onEditInner;
		listener = outerBulletinBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onEditOuter;
		listener.OnPressEndDelegateList += onEditOuter;

		// Applies the initial tab (0) to the tab sprites and the scroll list before hiding the
		// dialog.
		setbookMarkShow(showTapType);
		hide();
	}

	/// <summary>
	/// Shows the dialog and, when animated, adds a bounce effect and plays a sound on this object.
	/// </summary>
	public void open(bool animated)
	{
		show();
		if (animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	/// <summary>
	/// Re-enables refresh once the timer has run out, but only for a real guild (id above 0). For
	/// example, a tap sets 10; after ten seconds of visible frames the button is enabled and its
	/// label turned white, and this repeats every frame afterwards.
	/// </summary>
	void Update()
	{
		if (isHiding())
			return;
		
		if (refreshTimer > 0f)
		{
			refreshTimer -= Time.deltaTime;
		}
		else if(dbManager.guildSummary.id>0)
		{
			refreshBtn.enabled = true;
			refreshBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(1, 1, 1, 1);
		}

	}

	/// <summary>
	/// Copies the current DatabaseManager guild data into the labels, the member list and the
	/// experience bar. It reads guildDetail.members, so it needs guildDetail to be set.
	/// </summary>
	private void updateInfo()
	{
		GuildSummaryInfoObject guildInfo = dbManager.guildSummary;
		GuildDetailInfoObject guildDetail = dbManager.guildDetail;
		// The XP label shows the sum of every member's rank field, not the guild's exp value.
		int totalXp = 0;
		foreach (var t in guildDetail.members)
			totalXp += t.rank;

		guildNameLabel.setText(guildInfo.name);
		guildLevelLabel.text = guildInfo.level.ToString();
		// Member count over the effect of the guildSettings.skillInfo[1] entry, picked by this
		// guild's own skillInfo[1] value.
		guildPopulationLabel.text = dbManager.guildDetail.members.Count.ToString() + "/" + dbManager.guildSettings.skillInfo[1][guildInfo.skillInfo[1]].effect.ToString();
		guildXpLabel.text = totalXp.ToString();
		guildBulletboard.setText(guildDetail.bulletin);

		guildMemberScrollAdder.updateInfo();

		// A negative limit for the current level makes the bar use the previous level's limit and
		// show as full. Example: limit[10] = -1 and limit[9] = 5000 gives "5000/5000" and a full
		// bar. With limit[3] = 1200 and exp 300, it gives "300/1200" and 0.25.
		int xpLimit = dbManager.guildExpLimit[guildInfo.level] < 0 ?
		              dbManager.guildExpLimit[guildInfo.level - 1] : dbManager.guildExpLimit[guildInfo.level];
		int xp = dbManager.guildExpLimit[guildInfo.level] < 0 ? xpLimit : guildInfo.exp;
		guildExpBarLabel.text = xp.ToString() + "/" + xpLimit.ToString();
		guildExpBar.setHPimmed((float)xp / (float)xpLimit);

		// Only Master and Manager see the edit bulletin button. hide() always hides it, so each
		// show decides afresh.
		if (guildDetail.idType == (int)GuildJobType.Master ||
		    guildDetail.idType == (int)GuildJobType.Manager)
			editBulletinBtn.show();
		else
			editBulletinBtn.hide();
	}

	public void close()
	{
		hide();
	}

	/// <summary>
	/// Labels are filled before base.show, so the dialog never appears with stale values. All
	/// bubbles are then closed.
	/// </summary>
	public override void show()
	{
		updateInfo();
		base.show();

		guildExpBar.show();

		detailInfoBubble.hide();
		guildExpBarBubble.hide();
		guildInfoBubble.hide();
		guildPositionSelectBubble.hide();
		refreshBtn.show();

		// A negative guild id disables leave and refresh. Update only re-enables refresh for an id
		// above 0.
		if (dbManager.guildSummary.id < 0) {
			leaveGuildBtn.enabled = false;

			refreshBtn.enabled = false;
		} else {
			leaveGuildBtn.enabled = true;
		}
	}

	/// <summary>
	/// Closes every bubble and sub-dialog along with the window. hideActionBubble also drops
	/// activated, so no member stays selected across openings.
	/// </summary>
	public override void hide()
	{
		hideActionBubble(gameObject);
		editBulletinBtn.hide();
		detailInfoBubble.hide();
		guildExpBarBubble.hide();
		guildInfoBubble.hide();
		guildPositionSelectBubble.hide();

		guildListActionForMember.hide();
		guildListActionForManager.hide();

		guildExpBar.hide();

		refreshBtn.hide();
		bulletinEditDialog.hide();
		guildPositionSelectBubble.hide();
		base.hide();
	}

	/// <summary>
	/// Disables the button and greys its label for refreshDelay seconds, then starts the fetch.
	/// </summary>
	public void onRefresh(GameObject go)
	{
		refreshTimer = refreshDelay;
		refreshBtn.enabled = false;
		refreshBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1);

		// The coroutine is started by name, so stopping by name cancels a fetch still running from
		// an earlier tap before the new one begins.
		StopCoroutine("refreshAnim");
		StartCoroutine("refreshAnim");
	}

	/// <summary>
	/// Shows the connecting splash while guild status is force-fetched. It redraws only if the
	/// dialog is still visible, since updateInfo is also run by show.
	/// </summary>
	IEnumerator refreshAnim()
	{
		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(guildSceneManager.fetchGuildStatus(force : true));
		SystemDialog.hideConnectingSplash();

		if(!isHiding())
		updateInfo();
	}

	/// <summary>
	/// Picks a bubble from the viewer's own job. Tapping yourself opens the detail bubble directly.
	/// A Master gets the full bubble. A Manager gets the full bubble with kick and promote dimmed
	/// for targets whose type value is at or below Manager. A ViceManager gets the manager bubble
	/// with kick dimmed at or below ViceManager. Anyone else gets the member bubble.
	/// </summary>
	public void showActionBubble(GuildMemberInfoObject target, Vector3 pos)
	{
		activated = target;
		int playerIdType = dbManager.guildDetail.idType;

		if (target.memberId == dbManager.userInfo.memberId)
		{
			showDetailInfoBubble();
		}
		else if (playerIdType == (int)GuildJobType.Master)
		{
			guildListAction.show();
			// Every bubble is placed at the same offset from the position passed in.
			guildListAction.transform.position = pos + new Vector3(-0.4f, 0f, -0.5f);
		}	
		else if (playerIdType == (int)GuildJobType.Manager)
		{

			if (activated.type <= (int)GuildJobType.Manager)
			{
				UIButton.disableLabeledButton(kickBtn, kickBtn.transform.Find("Label").GetComponent<UILabel>(),new Color(0.5f, 0.5f, 0.5f));
				UIButton.disableLabeledButton(promoteBtn, promoteBtn.transform.Find("Label").GetComponent<UILabel>(),new Color(0.5f, 0.5f, 0.5f));
			}
			else
			{
				UIButton.enableLabeledButton(kickBtn, kickBtn.transform.Find("Label").GetComponent<UILabel>(),Color.white);
				UIButton.enableLabeledButton(promoteBtn, promoteBtn.transform.Find("Label").GetComponent<UILabel>(),Color.white);
			}
			guildListAction.show();
			guildListAction.transform.position = pos + new Vector3(-0.4f, 0f, -0.5f);
		}
		else if (playerIdType == (int)GuildJobType.ViceManager)
		{
			if (activated.type <= (int)GuildJobType.ViceManager)
			{
				UIButton.disableLabeledButton(kickForManagerBtn, kickForManagerBtn.transform.Find("Label").GetComponent<UILabel>(),new Color(0.5f, 0.5f, 0.5f));
			}
			else
			{
				UIButton.enableLabeledButton(kickForManagerBtn, kickForManagerBtn.transform.Find("Label").GetComponent<UILabel>(),Color.white);
			}
			guildListActionForManager.show();
			guildListActionForManager.transform.position = pos + new Vector3(-0.4f, 0f, -0.5f);
		}
		else
		{
			guildListActionForMember.show();
			guildListActionForMember.transform.position = pos + new Vector3(-0.4f, 0f, -0.5f);
		}
	}

	/// <summary>
	/// Has a default null argument, so it serves both as a touch handler and as a direct call.
	/// Clearing activated here is why callers must read it first.
	/// </summary>
	public void hideActionBubble(GameObject go = null)
	{
		activated = null;
		guildListAction.hide();
		guildListActionForMember.hide();
		guildListActionForManager.hide();
	}

	/// <summary>
	/// Fills the bubble from activated and only then hides the action bubble, because
	/// hideActionBubble sets activated to null.
	/// </summary>
	public void showDetailInfoBubble(GameObject go = null)
	{
		detailInfoBubble.show();
		detailInfoName.setText(activated.name);
		detailGuildExpLabel.setText(activated.battleExpDevoteTotal.ToString());
		detailGuildSkillExpLabel.setText(activated.skillExpDevoteTotal.ToString());

		hideActionBubble();
	}

	public void hideDetailInfoBubble(GameObject go)
	{
		detailInfoBubble.hide();
	}

	public void showGuildExpBarBubble(GameObject go)
	{
		guildExpBarBubble.show();
	}

	public void hideGuildExpBarBubble(GameObject go)
	{
		guildExpBarBubble.hide();
	}

	public void showGuildInfoBubble(GameObject go)
	{
		guildInfoBubble.show();
	}

	public void hideGuildInfoBubble(GameObject go)
	{
		guildInfoBubble.hide();
	}

	/// <summary>
	/// Seeds both edit fields from the stored inner and outer bulletins, so confirming without
	/// edits sends them back unchanged.
	/// </summary>
	public void showBulletinEditDialog(GameObject go)
	{
		cameraCtrl.showFilter(-7.1f);
		innerBulletinContent.setText(dbManager.guildDetail.bulletin);
		outerBulletinContent.setText(dbManager.guildDetail.outerBulletin);
		bulletinEditDialog.show();
	}

	public void hideBulletinEditDialog(GameObject go)
	{
		cameraCtrl.hideFilter();
		bulletinEditDialog.hide();
	}

	public void onEditInner(GameObject go)
	{
		StartCoroutine(editAnim("inner"));
	}

	public void onEditOuter(GameObject go)
	{
		StartCoroutine(editAnim("outer"));
	}

	/// <summary>
	/// Opens a text input seeded with the stored bulletin for the chosen type. The result arrives
	/// through the callback into newStr and is written into the matching edit field, not into
	/// guildDetail. Only "inner" and "outer" do anything.
	/// </summary>
	IEnumerator editAnim(string type)
	{
		GuildDetailInfoObject data = dbManager.guildDetail;
		string newStr = string.Empty;

		if (type == "inner")
		{
			yield return StartCoroutine(SystemDialog.inputDialog(
				dbManager.localeString("dialogs", "guildHall", "newBulletin"),
				data.bulletin, TouchScreenKeyboardType.Default, 80, x => { newStr = x; }));
			innerBulletinContent.setText(newStr);
		}

		if (type == "outer")
		{
			yield return StartCoroutine(SystemDialog.inputDialog(
				dbManager.localeString("dialogs", "guildHall", "newBulletin"),
				data.outerBulletin, TouchScreenKeyboardType.Default, 80, x => { newStr = x; }));
			outerBulletinContent.setText(newStr);
		}
	}

	/// <summary>
	/// Starts the server update without waiting, then writes both texts into the local guildDetail
	/// and redraws. The board shows the new inner bulletin at once, whatever the request returns.
	/// </summary>
	void onEditFinished(GameObject go)
	{
		StartCoroutine(dbManager.updateGuildBulletin(innerBulletinContent.text, outerBulletinContent.text));
		hideBulletinEditDialog(go);
		dbManager.guildDetail.bulletin = innerBulletinContent.text;
		dbManager.guildDetail.outerBulletin = outerBulletinContent.text;
		updateInfo();
	}

	public void onLeave(GameObject go)
	{
		StartCoroutine(leaveAnim());
	}

	/// <summary>
	/// Leaving is refused while now lies strictly inside the altar accounting window (endTime,
	/// endTime + accountTime). Example: endTime 1000 and accountTime 300 block 1001 to 1299, while
	/// 1000 and 1300 are allowed.
	/// </summary>
	IEnumerator leaveAnim()
	{
		long altarEndTime = dbManager.guildStaticAltarDevoteInfo.endTime;
		long nowTime = DatabaseManager.now;
		if(nowTime >altarEndTime && nowTime < altarEndTime + dbManager.guildStaticAltarDevoteInfo.accountTime){
			StartCoroutine(SystemDialog.confirmDialog(
				dbManager.localeString("dialogs", "altarDevote", "onAccounting"), string.Empty));
		}else{
		int ok = -1;
		yield return StartCoroutine(SystemDialog.yesNoDialog(
			dbManager.localeString("dialogs", "guildHall", "quitConfirm"), x => { ok = x; }, string.Empty, string.Empty));

		// On yes, the quit request starts without waiting. The chat room and the guild dialogs are
		// told, and the local guild state is reset to an empty summary, a null detail and an empty
		// name.
		if (ok == YesNoDialog.yes)
		{
			StartCoroutine(dbManager.quitGuild());
			dbManager.chatRoom.quitGuild();
			guildDialogs.leaveGuild.turnOn();

			dbManager.guildSummary = new GuildSummaryInfoObject();
			dbManager.guildDetail = null;
			dbManager.prvGuildName = string.Empty;
			dbManager.updateMemberData();
		}
		}
	}

	/// <summary>
	/// Passes activated to the position bubble before hideActionBubble clears it, and hides the
	/// house navigation bar while that bubble is open.
	/// </summary>
	public void onPromote(GameObject go)
	{
		guildDialogs.houseNaviBar.hide();
		guildPositionSelectBubble.open(activated);
		hideActionBubble();
	}

	/// <summary>
	/// Undoes onPromote's layout by closing the position bubble and showing the navigation bar
	/// again, then redraws the labels.
	/// </summary>
	public void promoteEnd()
	{
		guildPositionSelectBubble.hide();
		guildDialogs.houseNaviBar.show(4);
		updateInfo();
	}

	/// <summary>
	/// Uses the same accounting-window check as leaveAnim. It serves both kick buttons.
	/// </summary>
	public void onKick(GameObject go)
	{
		long altarEndTime = dbManager.guildStaticAltarDevoteInfo.endTime;
		long nowTime = DatabaseManager.now;
		if(nowTime >altarEndTime && nowTime < altarEndTime + dbManager.guildStaticAltarDevoteInfo.accountTime){
			StartCoroutine(SystemDialog.confirmDialog(
				dbManager.localeString("dialogs", "altarDevote", "onAccounting"), string.Empty));
		}else{
			StartCoroutine(kickAnim());
		}
	}

	/// <summary>
	/// Confirms with the target's name in the message. On yes, it starts the kick request and
	/// removes the member from the local list. Both steps need activated, so the bubble is hidden
	/// only afterwards, and the redraw then shows the new count.
	/// </summary>
	IEnumerator kickAnim()
	{
		int ok = -1;
		yield return StartCoroutine(SystemDialog.yesNoDialog(
			string.Format(dbManager.localeString("dialogs", "guildHall", "kickConfirm"), activated.name),
			x => { ok = x; }, string.Empty, string.Empty));

			if (ok == YesNoDialog.yes)
			{
				StartCoroutine(dbManager.kickGuildMember(activated.memberId));
				dbManager.guildDetail.members.Remove(activated);
				hideActionBubble(gameObject);
				updateInfo();
			}
		
	}

	/// <summary>
	/// Compares showId with the player's own, so a self-invite only shows a message.
	/// </summary>
	public void onAddFriend(GameObject go)
	{
		if (activated.showId == dbManager.userInfo.showId)
		{
			StartCoroutine(SystemDialog.confirmDialog(
				dbManager.localeString("dialogs", "friendList", "recommand", "addSelfMessage"),
				dbManager.localeString("dialogs", "confirm")));
		}
		else {
			StartCoroutine(addFriendAnim());
		}
	}

	IEnumerator addFriendAnim()
	{
		// The friends and their limit are read first: the friend window may not have read them yet.
		yield return StartCoroutine(dbManager.readFriendList());
		// The limit is hit when the count equals or passes it. Example: 50 friends with a limit of
		// 50 shows the limit message.
		if (dbManager.socialHub.gameFriendsNum >= dbManager.socialHub.gameFriendsUpperLimit)
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(
				dbManager.localeString("dialogs", "mail", "gotFriendLimit"), string.Empty));
		}
		else {
			// Matches by showId against the cached list, so an existing friend only gets a notice.
			if (friendList.Find(x => x.showId == activated.showId) != null)
			{
				yield return StartCoroutine(SystemDialog.confirmDialog(
					dbManager.localeString("dialogs", "friendList", "isFriend"), string.Empty));
			}
			else {
				// The invitation request is not awaited. The sent notice appears regardless of its
				// outcome.
				StartCoroutine(dbManager.addFriend(activated.showId));
				yield return StartCoroutine(SystemDialog.confirmDialog(
					dbManager.localeString("dialogs", "friendList", "friendInvitationSend"), string.Empty));
			}
		}
	}

	/// <summary>
	/// Ignores a tap on the tab that is already selected, so the list is not rebuilt for no change.
	/// </summary>
	public void setbookMark(GameObject go)
	{
		var bookMark = go.GetComponent<UIButton>();
		if (bookMark.id != showTapType) {
			setbookMarkShow (bookMark.id);
		}
	}

	/// <summary>
	/// Stores the tab, gives the chosen button the selected sprite and the others the unselected
	/// one for their normal state, and colours the labels. It then switches the scroll list's
	/// display type and rebuilds it.
	/// </summary>
	void setbookMarkShow(int bookMarkType){
		showTapType = bookMarkType;
		for (int i = 0; i < bookmarkButton.Length; i++) {
			if (i == showTapType) {
				bookmarkButton [i].normal = tabSelectSprite;
				bookmarkButton [i].pressed = tabSelectSprite;
				bookmarkButton [i].disabled = tabSelectSprite;
				bookmarkButton [i].GetComponent<SpriteRenderer> ().sprite = tabSelectSprite;
				bookmarkLabel[i].color = new Color(0.51f,0.992f,0.725f);
			} else {
				bookmarkButton [i].normal = tabNotSelectSprite;
				// Pressed and disabled states use the selected sprite on every tab, selected or
				// not.
				bookmarkButton [i].pressed = tabSelectSprite;
				bookmarkButton [i].disabled = tabSelectSprite;
				bookmarkButton [i].GetComponent<SpriteRenderer> ().sprite = tabNotSelectSprite;
				bookmarkLabel[i].color = new Color(0.514f,0.514f,0.514f);
			}
		}
		guildMemberScrollAdder.setDisplayShowType ((GuildMemberDisplay.Type)bookMarkType);
		guildMemberScrollAdder.updateInfo ();
	}
}
