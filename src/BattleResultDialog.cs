/*
 * Runs the end-of-battle result sequence: gameStepUse closes the dialog when there are no battle
 * settings or the mode is replay, and on the GameOverShow step starts playOpenResultAnimation.
 * That coroutine runs openResult to show the title, the info panel, the soldier stamina panel and
 * the PvE stars. It then shows the buttons and waits for the next trigger. In rank mode it plays
 * the chest stage and waits again. If soul bones were won, it plays their animation and waits
 * again. It then calls backToSLG. The skip, next and unlockChest triggers are flags set by input
 * handlers and polled by the coroutines every frame; initialize has to run before any of this.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DVDGameManager;


public class BattleResultDialog : MonoBehaviour {

	/// <summary>
	/// dbManager also marks the dialog as initialized: initialize returns at once when it is set,
	/// so Start and an explicit call do not subscribe the listeners twice.
	/// </summary>
	private DatabaseManager	dbManager;
	public ResultTitlePanel	resultTitlePanel;
	public ResultInfoPanel	resultInfoPanel;
    public UIButton okButton;
    public UIButton retryButton;
	public Transform	gameOverShotBG; 

	public BattleChestControl 	chest; 
	public BattleChestControl 	hocChest; 
	public UIIcon				chestBg;
	public UIButton				okButtonForChest;
	public UILabel				chestHint;
	public UILabel				hocChestHint;
	public SoulBoneGetAnimationController soulBoneGetAnimationer;

    /// <summary>
    /// Tap or press-end on the chest background turns skip on, and so does animSequence when the
    /// chest animations end; playChestesAnimation polls it.
    /// </summary>
    CoroutineUtility.Trigger skip = new CoroutineUtility.Trigger();
    /// <summary>
    /// Turned on by taps or press-ends on whichever OK button is wired at the time; each stage of
    /// playOpenResultAnimation waits until it reports on.
    /// </summary>
    CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();

	[HideInInspector]
	public CoroutineUtility.Trigger unlockChest = new CoroutineUtility.Trigger();

	private GameResultInfo				resultInfo;
	private PVPGameManager				pvpManager;
	private bool 						buttomShow = false;

	/// <summary>
	/// Indexed by the rank chest type id in setChestData, which clamps ids past the end to the last
	/// element.
	/// </summary>
	public Transform[] chestsPrefab;
	public Transform grayChestPrefab;

	void Start(){
		initialize();
	}

	#region init
	public void initialize(){
		if(dbManager != null)
			return;
		dbManager = DatabaseManager.getRuntime();
		pvpManager = PVPGameManager.getRuntime();

		this.resultTitlePanel.initialize();
		this.resultInfoPanel.initialize();
		this.chest.initialize(this);
		this.hocChest.initialize(this);
		okButton.transform.Find("Label").gameObject.GetComponent<TextMesh>().text 		= dbManager.localeString("dialogs", "confirm");
		okButtonForChest.transform.Find("Label").gameObject.GetComponent<TextMesh>().text 		= dbManager.localeString("dialogs", "confirm");
		retryButton.transform.Find("Label").gameObject.GetComponent<TextMesh>().text 	= dbManager.localeString("dialogs","retry");
		// Retry fights the PvE stage again.
		this.retryButton.GetComponent<UIEventListener>().OnTapDelegateList += new VoidDelegate(pvpManager.retry);
		this.chestHint.textEx 		= dbManager.localeString("dialogs", "pvp", "chestLabel");	
		this.hocChestHint.textEx 	= dbManager.localeString("dialogs", "pvp", "hocChestLabel");
		this.hocChestHint.color		= dbManager.getCurrencyColor(DatabaseManager.ItemType.hocPoint);
		
		// The chest background swallows touch, press, drag and deep-press events so input does not
		// reach what lies under the chests; a tap or press end turns skip on instead.
		var chestBgListener = this.chestBg.GetComponent<UIEventListener>();
		chestBgListener.OnTouchStartDelegateList += new VoidDelegate(UIEventListener.blockTouchStartEvent);
		chestBgListener.OnPressStartDelegateList += new FloatDelegate(UIEventListener.blockPressStartEvent);
		chestBgListener.OnDragStartDelegateList += new VectorDelegate(UIEventListener.blockDragEvent);
		chestBgListener.OnDeepPressDelegateList += new DeepPressDelegate(UIEventListener.blockDeepPressEvent);
		chestBgListener.OnTapDelegateList += new VoidDelegate(this.skip.turnOn);
		chestBgListener.OnPressEndDelegateList += new VoidDelegate(this.skip.turnOn);
		this.soulBoneGetAnimationer.initialize();
		this.soulBoneGetAnimationer.setEndTapUse = false;
		this.soulBoneGetAnimationer.hide();
		
		// Everything starts hidden until showBattleResultDialog runs.
		closeResult();
	}
	public void setResultInfo(GameResultInfo resultInfo,  List<ItemInfoObject> passGiftList,  List<ItemInfoObject> firstTimeGiftList,  List<ItemInfoObject> plusGiftList, bool isPlusGiftBlackShow){
		this.resultInfo = resultInfo;
		this.resultInfoPanel.setResultInfo(resultInfo, passGiftList, firstTimeGiftList, plusGiftList, isPlusGiftBlackShow);
		this.soulBoneGetAnimationer.setSoulBoneInfoList (resultInfo.soulBoneInfos);
	}
	#endregion
	#region gameEnd
	public void closeResult (){
		this.resultTitlePanel.hide();
		this.resultInfoPanel.hide();
		this.okButton.hide();
		this.okButtonForChest.hide();
		this.retryButton.hide ();
		this.chestBg.hide();
	}

	/// <summary>
	/// Shows OK, keeping its y and setting z to -3; PvE also shows Retry, placed side by side at x
	/// -1.103 and 1.054, while other modes center OK at x -0.024.
	/// </summary>
	public void resultniCompleted(bool isPVEShowType){
		okButton.show ();

		if(isPVEShowType){
			retryButton.show();
			okButton.transform.localPosition = new Vector3(-1.103f, okButton.transform.localPosition.y, -3f);
			retryButton.transform.localPosition = new Vector3(1.054f, retryButton.transform.localPosition.y, -3f);

			int curTutorialStage = dbManager.missionCenter.getTutorialStage ();
			// In PvE, while the tutorial stage is at most 1025, Retry stays visible but is
			// disabled and its label alpha set to 0.5 so it looks dimmed.
			if(dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.PvE && curTutorialStage <= 1025){
				retryButton.enabled = false ;
				TextMesh retryButtonText = retryButton.transform.Find("Label").gameObject.GetComponent<TextMesh>();
				retryButtonText.color = new Color(retryButtonText.color.r, retryButtonText.color.g, retryButtonText.color.b, 0.5f);

			}
		}
		else{
			okButton.transform.localPosition = new Vector3(-0.024f, okButton.transform.localPosition.y, -3f);
		}
	}

	public void gameStepUse(PVPGameManager.PVPGameStep targetGameStep){
		if(dbManager.pvpSetInfoObject == null){
			this.closeResult();
			return;
		}

		if (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.replay) {
			this.closeResult();
			return;
		}

		//Result
		if (targetGameStep == PVPGameManager.PVPGameStep.GameOverShow) {
			this.showBattleResultDialog ();
		}
	}

	public void showBattleResultDialog(){
		StartCoroutine (this.playOpenResultAnimation());
	}

	private IEnumerator playOpenResultAnimation(){
		// Blocks until the title, info, stamina and star animations are done.
		yield return StartCoroutine (this.openResult (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.PvE));

		// PvE gets the two-button layout with Retry.
		this.resultniCompleted (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.PvE);

		var uie = this.okButton.GetComponent<UIEventListener>();
		// Both tap and press end turn on next, so either one advances the sequence.
		uie.OnTapDelegateList += new VoidDelegate(next.turnOn);
		uie.OnPressEndDelegateList += new VoidDelegate(next.turnOn);
		while(true){
			if(next.isOn())
				break;
			yield return null;
		}
		this.closeResult ();

		// The chest stage shows okButtonForChest instead of okButton, so the next handlers are
		// moved to that button before the chests play.
		if(dbManager.pvpSetInfoObject.isRankMode()){
			uie.OnTapDelegateList.Remove(new VoidDelegate(next.turnOn));
			uie.OnPressEndDelegateList.Remove(new VoidDelegate(next.turnOn));
			uie = this.okButtonForChest.GetComponent<UIEventListener>();
			uie.OnTapDelegateList += new VoidDelegate(next.turnOn);
			uie.OnPressEndDelegateList += new VoidDelegate(next.turnOn);

			yield return StartCoroutine (this.playChestesAnimation ());
			while(true){
				if(next.isOn())
					break;
				yield return null;
			}
			this.chest.gameObject.SetActive(false);
			this.hocChest.gameObject.SetActive(false);
			this.closeResult ();
		}

		// Moves the next handlers back to okButton; after the soul bone animation,
		// resultniCompleted shows OK again (with Retry in PvE) for the last wait.
		if (pvpManager.gameResultInfo.soulBoneInfos.Count != 0) {
			uie.OnTapDelegateList.Remove(new VoidDelegate(next.turnOn));
			uie.OnPressEndDelegateList.Remove(new VoidDelegate(next.turnOn));
			uie = this.okButton.GetComponent<UIEventListener>();
			uie.OnTapDelegateList += new VoidDelegate(next.turnOn);
			uie.OnPressEndDelegateList += new VoidDelegate(next.turnOn);


			yield return StartCoroutine (this.soulBoneGetAnimationer.playAnimation ());
			resultniCompleted(dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.PvE);

			while(true){
				if(next.isOn())
					break;
				yield return null;
			}
		}

		// Reached on every path once the last wait ends.
		pvpManager.backToSLG(this.gameObject);
	}

	private IEnumerator openResult(bool isPVE = false){
		// Reads the Dino component from the battle's dino, so pvpManager.dino must be set by now.
		resultInfoPanel.DinoInfo.setDinoIconSprite( pvpManager.dino.GetComponent<Dino>() );
		
		GameResultInfo	resultInfo = pvpManager.gameResultInfo;
		// The plus-gift black overlay flag is the inverse of isPlus, so non-plus players see it.
		this.setResultInfo(resultInfo, resultInfo.passGifts, resultInfo.firstTimeGifts, resultInfo.plasGifts, !resultInfo.isPlus);
		if(this.resultInfo != null){
			// The title animation is started without waiting, so it plays alongside the info
			// panel, which is awaited.
			StartCoroutine(this.resultTitlePanel.show(resultInfo.gameResult, isPVE ? ResultTitlePanel.ShowType.PVE : ResultTitlePanel.ShowType.PVP));
			yield return StartCoroutine(this.resultInfoPanel.show());

			// The stamina panel appears after a 0.3-second pause, and only when at least one
			// soldier exists and the mode is not practice, vsfriend or nationWar.
			if(PVPGameManager.getRuntime().soldier_01 != null || PVPGameManager.getRuntime().soldier_02 != null ){
				if(DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode != PvpModeSet.practice && 
				   DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode != PvpModeSet.vsfriend &&
                   DatabaseManager.getRuntime().pvpSetInfoObject.pvpMode != PvpModeSet.nationWar ){
                    
					yield return new WaitForSeconds(0.3f);
					yield return StartCoroutine(this.resultInfoPanel.soldierStaminaPanelShow());
				}
			}

			if(PvpModeSet.PvE == dbManager.pvpSetInfoObject.pvpMode) {
				yield return new WaitForSeconds(0.3f);
				// Negative star levels show as zero stars; for example, -1 gives 0.
				this.resultInfoPanel.StarPanel.setStars(Mathf.Max(pvpManager.pveStarLevel, 0));
				yield return StartCoroutine(this.resultInfoPanel.StarPanel.starAnimationPlay());
			}	
			
			
			
		}
	}

	/// <summary>
	/// Fills both chests from the battle result; a win picks rankWinChestType and a loss
	/// rankLoseChestType. Ids past the end of chestsPrefab fall back to the last prefab: with 3
	/// prefabs, type 5 becomes index 2.
	/// </summary>
	public void setChestData(){
		GameResultInfo m_result = pvpManager.gameResultInfo; 
		List<ItemInfoObject> normalRewards				= new List<ItemInfoObject>();
		List<ItemInfoObject> hocRewards					= new List<ItemInfoObject>();
		int chestTypeId									= 0;	
		if(resultInfo.gameResult){
			normalRewards.AddRange(m_result.chestRewards);
			hocRewards.AddRange(m_result.hocChestRewards);
			chestTypeId 								= dbManager.pvpSetInfoObject.rankWinChestType;
		}
		else if(!resultInfo.gameResult){
			normalRewards.AddRange(m_result.chestRewards);
			hocRewards.AddRange(m_result.hocChestRewards);
			chestTypeId 								= dbManager.pvpSetInfoObject.rankLoseChestType;;
		}

		chestTypeId = chestTypeId >= chestsPrefab.Length ? chestsPrefab.Length-1 : chestTypeId;

		chest.setRewards(normalRewards, chestsPrefab[chestTypeId]);
		// Without plus, the hoc chest gets the gray prefab and is locked; with plus it uses the
		// same prefab as the normal chest.
		if(!resultInfo.isPlus){
			hocChest.setRewards(hocRewards, grayChestPrefab);
			hocChest.setLock();
		} 	
		else{
			hocChest.setRewards(hocRewards, chestsPrefab[chestTypeId]);
		}	
	}
	
	/// <summary>
	/// Shows the chests and polls each frame. While unlockChest is on, the hoc chest info dialog
	/// opens with the filter 2 units in front of this dialog and is awaited, then the filter goes
	/// back to -5. On skip it stops the sequence, snaps both chests to their end state and shows
	/// the chest OK button.
	/// </summary>
	private IEnumerator playChestesAnimation(){
		setChestData();
		this.chestBg.show();

		Coroutine animSequenceISR = StartCoroutine(this.animSequence());
		while(true){
			if(unlockChest.isOn()){
				// 잠긴 보물상자 안내 팝업 표시.
				CameraControl.getRuntime().showFilter(this.transform.position.z - 2.0f);
				string dialog_hocChestlock = dbManager.localeString("dialogs", "pvp", "hocChestInfo");
				yield return StartCoroutine(SystemDialog.confirmDialog(dialog_hocChestlock, ""));
				CameraControl.getRuntime().showFilter(-5.0f);
			}
			else if(skip.isOn()){
				StopCoroutine(animSequenceISR);
				chest.skipAnim();
				hocChest.skipAnim();
				okButtonForChest.show();
				// With the background collider off, later taps no longer hit the skip handler and
				// can reach okButtonForChest.
				this.chestBg.collider2D.enabled = false;
				break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// The hoc chest fall starts alongside the main chest's, with 0.2 passed for it against 0.0.
	/// The main chest's fall and open and then the hoc chest's open run in order, and turning skip
	/// on at the end makes playChestesAnimation finish as if the player had skipped.
	/// </summary>
	private IEnumerator animSequence(){
		StartCoroutine(hocChest.playFallingAnimation(0.2f));
		yield return StartCoroutine(chest.playFallingAnimation(0.0f));
		yield return StartCoroutine(chest.playOpenAnimation());
		yield return StartCoroutine(hocChest.playOpenAnimation());
		skip.turnOn();
	}
	#endregion gameEnd
}
