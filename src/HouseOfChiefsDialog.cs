/*
 * Drives the honour hall screen. It fills the fixed labels and routes every button to a flag on
 * the parent MenuDialogs. On each show it re-attaches the creature info panel and redraws the
 * current page, and updateInfo hands the row list for that page to HouseOfChiefsScrollAdder.
 * updateInFlowControl uses Time.deltaTime, so it expects one call per frame; it re-enables refresh
 * after its cool-down, checks membership expiry and runs a 5–10 second timer that flips the global
 * boost panel to the next entry. globalLogRefreshTime also marks state: -1 means the screen is
 * hidden, and the next updateInfo then fills the global panel without animation.
 */
using UnityEngine;
using System.Collections;
using System;

public class HouseOfChiefsDialog : UIDialog
{
	public SpriteRenderer assistFBHeadRender;
	public SpriteRenderer assistTotemHeadRender;

	public SpriteRenderer assistedFBHeadRender;
	public SpriteRenderer assistedTotemHeadRender;

	public SpriteRenderer btnAssistTagBGRender;
	public SpriteRenderer btnLogTagBGRender;

	public Transform dinoInfoPositionTransform;

	public GameObject globalAssistObj;
	
	public MeshRenderer arrowFlashRender;

	public UIIcon hocInfoDlg;
	public UIScrollField hocInfoScollField;
	public UIContent hocInfoScollContent;

	public UIButton btnCancel;
	public UIButton btnBack;
	public UIButton btnAssistTag;
	public UIButton btnLogTag;
	public UIButton btnMarketTag;
	public UIButton btnRefreshTag;
	public UIButton btnBuyTime;

	public UIButton btnHOCInfo;
	public UIButton btnInfoClose;

	public TextMeshEx titleText;
	
	public TextMeshEx globalName01Text;
	public TextMeshEx globalName02Text;

	public TextMeshEx globalAssistMsgText;

	public TextMeshEx tagAssistNameText;
	public TextMeshEx tagLogNameText;
	public TextMeshEx tagMarketNameText;
	public TextMeshEx tagRefreshNameText;
	
	public TextMeshEx assistMsgText;
	public TextMeshEx assistNumText;
	public TextMeshEx hocQualificationMsgText;
	public TextMeshEx hocQualificationTimeText;

	public TextMeshEx hocInfoText;
	public TextMeshEx assistOverMsgText;

	public HouseOfChiefsScrollAdder hocScrollAdder;

	public Sprite focusTabSprite;
	public Sprite nonFocusTabSprite;

	public Color tagFocusColor;
	public Color tagNonFocusColor;

	[HideInInspector]
	public HouseOfChiefsAssistInfoObject assistTargetInfo;

	[HideInInspector]
	public long refreshTimeStamp;

	private const float REFRESH_COOL_DOWN = 10f;	//The refresh time of hoc dialog can't less than this number

	/// <summary>
	/// Bounds, in seconds, of the random wait between flips of the global boost panel.
	/// </summary>
	private const float GLOBAL_LOG_MIN = 5f;
	private const float GLOBAL_LOG_MAX = 10f;

	public enum PageType
	{
		Assistance,
		AssistedLog,
	}

	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;

	private HocDinoInfoDialog hocDinoInfoDialog;

	private PageType pageType;

	/// <summary>
	/// Seconds until the next flip. -1 marks the panel as stopped (set in hide), and updateInfo
	/// then fills it at once instead of animating.
	/// </summary>
	private float globalLogRefreshTime;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		// MenuDialogs must sit on the parent object, because every button below only raises one of
		// its flags.
		menuDialogs = transform.parent.GetComponent<MenuDialogs> ();

		hocScrollAdder.initializingAdder (this);

		pageType = PageType.Assistance;
		refreshTimeStamp = -1;

		titleText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "title"}));

		globalAssistMsgText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "assistMessage"}));

		tagAssistNameText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "enhance"}));
		tagLogNameText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "assistLog"}));
		tagMarketNameText.setText (dbManager.localeString (new object[]{"dialogs", "mainMenu", "market"}));
		tagRefreshNameText.setText (dbManager.localeString (new object[]{"dialogs", "friendList", "refresh"}));

		hocQualificationMsgText.setText(dbManager.localeString (new object[]{"dialogs", "storeMonthly", "timer"}));
		assistMsgText.setText(dbManager.localeString (new object[]{"dialogs", "hoc", "assistRemain"}));

		assistOverMsgText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "assistOver"}));
		hocInfoText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "info"}));

		hocInfoScollContent.width = hocInfoScollField.width;
		// Content height covers the text plus its downward offset. For example, text 3 units tall
		// placed at y -0.2 gives 3.2, so the last line can scroll into view.
		hocInfoScollContent.height = hocInfoText.getTextHeight () + Mathf.Abs (hocInfoText.transform.localPosition.y);

		UIEventListener btnLsnr = btnCancel.GetComponent<UIEventListener> ();
		
		// Tap and press-end raise the same flag, so either gesture counts as a press.
		btnLsnr.OnTapDelegateList += menuDialogs.exit.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.exit.turnOn;

		btnLsnr = btnBack.GetComponent<UIEventListener> ();
		
		btnLsnr.OnTapDelegateList += menuDialogs.back.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.back.turnOn;
		
		btnLsnr = btnAssistTag.GetComponent<UIEventListener> ();
		
		btnLsnr.OnTapDelegateList += menuDialogs.hocAssist.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.hocAssist.turnOn;

		btnLsnr = btnLogTag.GetComponent<UIEventListener> ();
		
		btnLsnr.OnTapDelegateList += menuDialogs.hocLog.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.hocLog.turnOn;

		btnLsnr = btnMarketTag.GetComponent<UIEventListener> ();

		btnLsnr.OnTapDelegateList += menuDialogs.hocMarket.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.hocMarket.turnOn;

		btnLsnr = btnRefreshTag.GetComponent<UIEventListener> ();
		
		btnLsnr.OnTapDelegateList += menuDialogs.hocRefresh.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.hocRefresh.turnOn;

		btnLsnr = btnBuyTime.GetComponent<UIEventListener> ();
		
		btnLsnr.OnTapDelegateList += menuDialogs.hocBuyTime.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.hocBuyTime.turnOn;

		btnLsnr = btnHOCInfo.GetComponent<UIEventListener> ();
		
		btnLsnr.OnTapDelegateList += menuDialogs.hocInfo.turnOn;
		btnLsnr.OnPressEndDelegateList += menuDialogs.hocInfo.turnOn;

		btnLsnr = btnInfoClose.GetComponent<UIEventListener> ();

		btnLsnr.OnTapDelegateList += closeHocInfoDialog;
		btnLsnr.OnPressEndDelegateList += closeHocInfoDialog;

		btnLsnr = hocInfoDlg.GetComponent<UIEventListener> ();

		// The info panel swallows taps, presses and drag starts so they do not reach the screen
		// behind it.
		btnLsnr.OnTapDelegateList += UIEventListener.blockTapEvent;
		btnLsnr.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		btnLsnr.OnDragStartDelegateList += UIEventListener.blockDragEvent;

		// hide also sets globalLogRefreshTime to -1, so the first show fills the global panel
		// immediately. hocDinoInfoDialog is still null at this point, which is why hide checks it.
		hide ();
	}

	/// <summary>
	/// Keeps the countdown label live every frame, even after expiry has stopped
	/// updateInFlowControl.
	/// </summary>
	void Update()
	{
		if (dbManager == null)
		{
			return;
		}

		updateQualificationTime ();
	}

	public void updateInFlowControl()
	{
		// Once the expiry flag is on, nothing below runs until that flag is cleared.
		if(dbManager == null || menuDialogs.hocExpiryOut.value)
		{
			return;
		}

		if(couldRefresh ())
		{
			// Only re-enables the button. Disabling happens in updateInfo.
			btnRefreshTag.enabled = true;
		}

		// A negative timer means the panel is stopped, so there is no countdown.
		if(globalLogRefreshTime >= 0)
		{
			globalLogRefreshTime -= Time.deltaTime;

			if(globalLogRefreshTime <= 0)
			{
				globalLogRefreshTime = UnityEngine.Random.Range (GLOBAL_LOG_MIN, GLOBAL_LOG_MAX);

				// Entries are shown from the stored index down to 0. After that the index is -1,
				// so the panel keeps its last entry while the timer keeps cycling.
				if(dbManager.hocAllAssistedLogShowIndex >= 0)
				{
					refreshGlobalLog (dbManager.hocAllAssistedLogShowIndex, false);
					
					dbManager.hocAllAssistedLogShowIndex--;
				}
			}
		}

		// Reaching endTime exactly already counts as expired.
		if(DatabaseManager.now >= dbManager.tribeInfo.hocMemberInfo.endTime)
		{
			// Show expired msg
			menuDialogs.hocExpiryOut.turnOn ();
		}

		updateQualificationTime ();
	}

	private void updateQualificationTime ()
	{
		// Times here are in milliseconds, as the cool-down and tick conversion show. Negative
		// remaining time is clamped to 0.
		long leftTime = dbManager.tribeInfo.hocMemberInfo.endTime - DatabaseManager.now;
		
		if (leftTime < 0)
		{
			leftTime = 0;
		}
		
		string leftTimeStr;
		
		// One millisecond equals 10,000 TimeSpan ticks.
		TimeSpan leftTimeSS = new TimeSpan(leftTime * 10000);
		
		// More than two days shows whole days only, so 3.7 days gives "3 " plus the days word. Two
		// days or less uses the shared countdown format.
		if(leftTimeSS.TotalDays > 2)
		{
			leftTimeStr = Mathf.FloorToInt((float)leftTimeSS.TotalDays).ToString () + " " +  dbManager.localeString (new object[]{"dialogs", "storeMonthly", "days"});
		}
		else
		{
			leftTimeStr = UILabel.getTimeLeftString (leftTime);
		}
		
		hocQualificationTimeText.setText (leftTimeStr);
	}

	/// <summary>
	/// Coroutine that shows the info panel and yields each frame until the panel is hidden, either
	/// by its close button through closeHocInfoDialog or by show.
	/// </summary>
	public IEnumerator openHocInfoDialog()
	{
		hocInfoDlg.show ();

		while (!hocInfoDlg.isHiding())
		{
			yield return null;
		}
	}

	private void closeHocInfoDialog(GameObject btnObj)
	{
		hocInfoDlg.hide ();
	}

	public bool couldRefresh()
	{
		// -1 means no refresh has happened yet. Otherwise more than 10,000 ms must have passed:
		// with stamp 50,000, a now of 60,001 allows a refresh and 60,000 does not.
		return refreshTimeStamp == -1 || DatabaseManager.now - refreshTimeStamp > REFRESH_COOL_DOWN * 1000;
	}

	public void open(bool isAnimated)
	{
		show ();
		
		if (isAnimated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			
			SFXspeaker.play (gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void close()
	{
		hide ();
	}

	public void changePage(PageType pageType)
	{
		// Choosing the current page again does nothing, so show calls setPage directly to force a
		// redraw.
		if (pageType != this.pageType)
		{
			setPage(pageType);
		}
	}

	private void setPage(PageType pageType)
	{
		this.pageType = pageType;

		// Exactly one tab gets the focus colour and sprite.
		tagAssistNameText.color = this.pageType == PageType.Assistance ? tagFocusColor : tagNonFocusColor;
		tagLogNameText.color = this.pageType == PageType.AssistedLog ? tagFocusColor : tagNonFocusColor;

		btnAssistTagBGRender.sprite = this.pageType == PageType.Assistance ? focusTabSprite : nonFocusTabSprite;
		btnLogTagBGRender.sprite = this.pageType == PageType.AssistedLog ? focusTabSprite : nonFocusTabSprite;

		updateInfo ();
	}

	public DinoDynamicInfoObject findDinoInHOC()
	{
		// Returns the first creature flagged isInHOC, or null when none is placed.
		for (int i = 0; i < dbManager.tribeInfo.dinos.Count; i++)
		{
			if (dbManager.tribeInfo.dinos[i].isInHOC)
			{
				return dbManager.tribeInfo.dinos[i];
			}
		}

		return null;
	}

	public void updateInfo()
	{
		dbManager.inspectResetTime ();

		HouseOfChiefsMemberInfoObject hocInfo = dbManager.tribeInfo.hocMemberInfo;

		// Shows boosts left over the limit, so a limit of 5 with 2 used gives "3/5".
		assistNumText.setText ((dbManager.assistanceNumLimit - hocInfo.assistanceNum) + "/" + dbManager.assistanceNumLimit);
		
		DinoDynamicInfoObject dinoInHOC = findDinoInHOC();

		// When no creature is placed, null is passed on.
		hocDinoInfoDialog.setCurrentDinoInfo (dinoInHOC);
		
		globalAssistObj.SetActive(true);

		// Only the first fill after show is immediate. Later entries arrive through the timer in
		// updateInFlowControl.
		if(globalLogRefreshTime == -1)
		{
			refreshGlobalLog (dbManager.hocAllAssistedLogShowIndex, true);
		}

		// The adder must know the page before it rebuilds its rows.
		hocScrollAdder.setInfoPage (pageType);
		hocScrollAdder.updateInfo ();

		// Show the over msg
		if (pageType == PageType.Assistance && dbManager.tribeInfo.hocMemberInfo.assistanceNum >= dbManager.assistanceNumLimit)
		{
			assistOverMsgText.GetComponent<UIComponent> ().show ();
		}
		else
		{
			assistOverMsgText.GetComponent<UIComponent> ().hide ();
		}

		// Re-checked here so that a page switch can also disable refresh during its cool-down.
		btnRefreshTag.enabled = couldRefresh (); 
	}

	// We have two types of refresh on Global Assisted Log
	// One is to refresh immediately when index is initialized
	// If there is log, show the first log. If there is no log, hide the unit (and its components)
	// Another is to refresh with animation to show the log with a index
	private void refreshGlobalLog(int index, bool immediate)
	{
		// Resets the tilt so a flip cut short by hide or by a later call does not leave the panel
		// skewed.
		globalAssistObj.transform.localEulerAngles = Vector3.zero;
		
		if(dbManager.hocAllAssistedLogList.Count <= 0 || index < 0)
		{
			this.assistFBHeadRender.gameObject.SetActive(false);
			this.assistTotemHeadRender.gameObject.SetActive(false);
			this.assistedFBHeadRender.gameObject.SetActive(false);
			this.assistedTotemHeadRender.gameObject.SetActive(false);
			
			this.globalName01Text.gameObject.SetActive (false);
			this.globalName02Text.gameObject.SetActive (false);
			
			CocosAction.StopAllActions(arrowFlashRender.gameObject);
			arrowFlashRender.gameObject.SetActive(false);

			return;
		}
		
		HouseOfChiefsLogInfoObject assistedInfo = dbManager.hocAllAssistedLogList [index];

		if(immediate)
		{
			setGlobalLog(assistedInfo);
		}
		else
		{
			CocosAction.StopAllActions(globalAssistObj);
			// The flip tilts the panel 90° over 0.6 s, jumps it to 270°, swaps the content while
			// the panel is edge-on, tilts a further 90° to 360°, then snaps the angles to zero.
			// setGlobalLog is called by its name as a string, so renaming the method breaks the
			// swap.
			CocosAction.RunAction(globalAssistObj, CCSequence.Create(
				CCEaseIn.Create(CCRotateBy.Create(globalAssistObj, 0.6f, new Vector3(90, 0, 0), CCCoordinate.Local), 2),
				CCSetRotation.Create(globalAssistObj, new Vector3(270, 0, 0), CCCoordinate.Local),
				CCCallFunc.Create(this.gameObject, "setGlobalLog", assistedInfo),
				CCEaseOut.Create(CCRotateBy.Create(globalAssistObj, 0.6f, new Vector3(90, 0, 0), CCCoordinate.Local), 2),
				CCCallFunc.Create(onGlobalAnimeEnd)
				));
		}
	}

	// Set the content into the global unit for display (e.g. the names of users), this is a part of callback
	private void setGlobalLog(HouseOfChiefsLogInfoObject assistedInfo)
	{
		this.globalName01Text.gameObject.SetActive (true);
		globalName01Text.setText (assistedInfo.name);
		
		bool assistUserHasFBImage = assistedInfo.img.Contains ("https://");
		
		if (assistUserHasFBImage)
		{
			this.assistFBHeadRender.gameObject.SetActive (true);
			
			// get profile picture via FB api
			dbManager.socialHub.getFBimage(assistedInfo.img, delegate (Sprite x) {
				// The sprite arrives later through this callback, after the renderer is already
				// active.
				assistFBHeadRender.sprite = x;
			});
			
			this.assistTotemHeadRender.gameObject.SetActive (false);
		}
		else
		{
			// The totem number is padded to three digits, so totem 7 loads TotemTop_007 from
			// Resources.
			this.assistTotemHeadRender.gameObject.SetActive (true);
			
			//No SpriteDatabase here, so we make it simpler
			this.assistTotemHeadRender.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + assistedInfo.totem.ToString ("000"));
			
			this.assistFBHeadRender.gameObject.SetActive (false);
		}
		
		this.globalName02Text.gameObject.SetActive (true);
		globalName02Text.setText (assistedInfo.assistedName);
		
		// The same rule applies to the boosted player's picture.
		assistUserHasFBImage = assistedInfo.assistedImg.Contains ("https://");
		
		if (assistUserHasFBImage)
		{
			this.assistedFBHeadRender.gameObject.SetActive (true);
			
			// get profile picture via FB api
			dbManager.socialHub.getFBimage(assistedInfo.assistedImg, delegate (Sprite x) {
				assistedFBHeadRender.sprite = x;
			});
			
			this.assistedTotemHeadRender.gameObject.SetActive (false);
		}
		else
		{
			this.assistedTotemHeadRender.gameObject.SetActive (true);
			
			//No SpriteDatabase here, so we make it simpler
			this.assistedTotemHeadRender.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + assistedInfo.assistedTotem.ToString ("000"));
			
			this.assistedFBHeadRender.gameObject.SetActive (false);
		}

		// The arrow shine restarts from its start position whenever the content changes. The loop
		// waits 2 s, sweeps 0 to 1 over 0.4 s through setFlashPosition (called by name), then
		// waits 2 s again.
		CocosAction.StopAllActions (arrowFlashRender.gameObject);
		arrowFlashRender.gameObject.SetActive(true);
		
		setFlashPosition (0);
		CocosAction.RunAction (arrowFlashRender.gameObject, CCRepeatForever.Create(CCSequence.Create(
			CCDelayTime.Create (2f),
			CCActionTween.Create (0.4f, this.gameObject, "setFlashPosition", 0, 1),
			CCDelayTime.Create (2f)
			)));
	}

	private void onGlobalAnimeEnd()
	{
		// The flip ends at 360°, so the angles are set back to exactly zero.
		globalAssistObj.transform.localEulerAngles = Vector3.zero;
	}

	private void setFlashPosition(double value)
	{
		// Maps 0..1 to a texture x offset from 0.6 to -0.6, so 0.5 gives 0. Writing sharedMaterial
		// shifts the texture on every renderer that uses this material.
		arrowFlashRender.sharedMaterial.mainTextureOffset = new Vector2 (Mathf.Lerp (0.6f, -0.6f, (float)value), 0);
	}

	public override void show()
	{
		base.show ();
		
		// link to the dino info dialog on dino details panel
		hocDinoInfoDialog = HocDinoInfoDialog.getRunTime ();

		// The creature panel is fetched and reparented on every show, then given this screen's
		// callbacks and button layout.
		hocDinoInfoDialog.transform.SetParent (dinoInfoPositionTransform);
		hocDinoInfoDialog.transform.localPosition = Vector3.zero;

		// Bring the related function connecting to this part
		hocDinoInfoDialog.setOnButtonPressed (menuDialogs.hocRemoveDino.turnOn, menuDialogs.hocPutDino.turnOn); 
		hocDinoInfoDialog.show ();

		// Force the button (display) setting
		hocDinoInfoDialog.btnLeft.show ();
		hocDinoInfoDialog.btnRight.show ();
		hocDinoInfoDialog.btnCenter.hide ();

		// For remain message, we need to force it since it is new for all liveDino dialogs
		hocDinoInfoDialog.remainMessageText.setText (dbManager.localeString (new object[]{"dialogs", "hoc", "remain"}));
		hocDinoInfoDialog.remainNumText.GetComponent<UIComponent> ().show ();

		// Hide info
		hocInfoDlg.hide ();

		// Must run while globalLogRefreshTime is still -1 from hide, so the global panel fills at
		// once before the timer is set below.
		setPage (pageType);

		globalLogRefreshTime = UnityEngine.Random.Range (GLOBAL_LOG_MIN, GLOBAL_LOG_MAX);

		// A pending expiry notice is used up once and triggers a member data update.
		if (dbManager.hocExpiredNotified)
		{
			dbManager.hocExpiredNotified = false;
			
			dbManager.updateMemberData ();
		}
	}

	// For switch to other dialog
	public override void hide()
	{
		base.hide ();
		
		// This is null before the first show, because initialize calls hide.
		if (hocDinoInfoDialog != null)
		{
			hocDinoInfoDialog.hide ();
		}

		globalAssistObj.SetActive(false);
		CocosAction.StopAllActions(globalAssistObj);
		
		CocosAction.StopAllActions(arrowFlashRender.gameObject);
		arrowFlashRender.gameObject.SetActive(false);

		// Stops the countdown and marks the panel for an immediate fill on the next show.
		globalLogRefreshTime = -1;
	}
}
