/*
 * Runs the battle screen's HUD across game steps. Start hooks the exit button to the manager's
 * exitToDummyDVD and registers five one-shot step listeners. GameStart prepares and hides the
 * panels; GameCountDown starts the fight text and slides the panels in. GameOver hides the panels
 * and shows the win or lose banner, and GameOverShow opens the result dialog. The manager
 * reference is cached in Start, so every handler relies on Start having run first.
 */
using System.Collections;
using UnityEngine;

public class DVDUIController : MonoBehaviour
{
    private DVDGameManager dvdGameManager;
    public DVDDionInfoUI offensiveDinoInfoUI;
    public DVDDionInfoUI defenceDinoInfoUI;
    public DVDBattlePointUIController battlePointUI;
    public DVDBattleResultDialog battleResultUI;
    public UIButton exitButton;
    public DVDFightSignController fightText;
    public DVDCountDownText countDownText;
    public GameObject deathBloodBG;

	private void Start ()
	{
		this.dvdGameManager = DVDGameManager.getRuntime();
		// Subscribed with +=, so the exit handler is added alongside any delegates already on the
		// list.
		this.exitButton.GetComponent<UIEventListener>().OnTouchStartDelegateList += new VoidDelegate(this.dvdGameManager.exitToDummyDVD);
		// The second argument true makes each listener one-shot, so each handler runs at most once
		// through its listener.
		DVDGameStepListener.createListener(DVDGameManager.DVDGameStep.GameStart, true, new System.Action<DVDGameManager.DVDGameStep>(this.setGameStartUI));
		// Two listeners wait for GameCountDown, so the fight text and the panel slide-in both
		// start from that same step.
		DVDGameStepListener.createListener(DVDGameManager.DVDGameStep.GameCountDown, true, new System.Action<DVDGameManager.DVDGameStep>(this.fightTextShow));
		DVDGameStepListener.createListener(DVDGameManager.DVDGameStep.GameCountDown, true, new System.Action<DVDGameManager.DVDGameStep>(this.setGamePlayUI));
		DVDGameStepListener.createListener(DVDGameManager.DVDGameStep.GameOver, true, new System.Action<DVDGameManager.DVDGameStep>(this.dinoInfoHide));
		DVDGameStepListener.createListener(DVDGameManager.DVDGameStep.GameOverShow, true, new System.Action<DVDGameManager.DVDGameStep>(this.battleResultShow));
	}

	private void Update ()
	{
	}

	private void setGameStartUI(DVDGameManager.DVDGameStep step)
	{
		// The panels stay hidden until gamePlayAnimation reveals them; their info is filled in
		// now, so it is ready by then.
		this.battlePointUI.init();
		this.battlePointUI.gameObject.SetActive(false);
		this.countDownText.gameObject.SetActive(false);
		this.offensiveDinoInfoUI.gameObject.SetActive(false);
		this.defenceDinoInfoUI.gameObject.SetActive(false);
        // Each panel gets its own dino first and the opposing dino second.
        this.offensiveDinoInfoUI.setDVDInfo(this.dvdGameManager.dinoCreateManager.offensiveDino, this.dvdGameManager.dinoCreateManager.defenceDino);
        this.defenceDinoInfoUI.setDVDInfo(this.dvdGameManager.dinoCreateManager.defenceDino, this.dvdGameManager.dinoCreateManager.offensiveDino);
        // Without arena or user info, only the player names and images are skipped; the dino info
        // above is already set.
        if (DatabaseManager.getRuntime().arenaSetInfoObject == null || DatabaseManager.getRuntime().userInfo == null)
            return;
        // Null image URLs become empty strings before being passed on.
        string FBimageUrl = DatabaseManager.getRuntime().userInfo.fbImageURL == null ? string.Empty : DatabaseManager.getRuntime().userInfo.fbImageURL;
        string oponentFBimageUrl = DatabaseManager.getRuntime().arenaSetInfoObject.memberInfo.img == null ? string.Empty : DatabaseManager.getRuntime().arenaSetInfoObject.memberInfo.img;
		offensiveDinoInfoUI.setPlayerInfo(DatabaseManager.getRuntime().userInfo.name, FBimageUrl, DatabaseManager.getRuntime().tribeInfo.photoID_Totem);
		defenceDinoInfoUI.setPlayerInfo(DatabaseManager.getRuntime().arenaSetInfoObject.memberInfo.memberNameInfoObject.nameStr, oponentFBimageUrl, DatabaseManager.getRuntime().enemyTribeInfo.photoID_Totem);
	}

	private void fightTextShow(DVDGameManager.DVDGameStep step)
	{
		this.fightText.startFightTextShow();
	}

	private void setGamePlayUI(DVDGameManager.DVDGameStep step)
	{
		this.StartCoroutine(this.gamePlayAnimation());
	}

	private IEnumerator gamePlayAnimation()
	{
		// Waits 3 s after GameCountDown before revealing the panels.
		yield return new WaitForSeconds(3f);
		// Records the panels' resting positions so they can be tweened back to them.
		UnityEngine.Vector3 battlePointUIStartPostion = new UnityEngine.Vector3(this.battlePointUI.transform.position.x, this.battlePointUI.transform.position.y, this.battlePointUI.transform.position.z);
		UnityEngine.Vector3 offensiveDinoInfoUIPostion = new UnityEngine.Vector3(this.offensiveDinoInfoUI.transform.position.x, this.offensiveDinoInfoUI.transform.position.y, this.offensiveDinoInfoUI.transform.position.z);
		UnityEngine.Vector3 defenceDinoInfoUIPostion = new UnityEngine.Vector3(this.defenceDinoInfoUI.transform.position.x, this.defenceDinoInfoUI.transform.position.y, this.defenceDinoInfoUI.transform.position.z);
		// The offsets start the point bar 2 units below its resting spot and the dino panels 3
		// units to the left and right. A panel resting at x = 0 starts at x = -3 and slides back
		// to 0 over 1 s.
		this.battlePointUI.transform.position = battlePointUIStartPostion + new UnityEngine.Vector3(0f, -2f, 0f);
		this.offensiveDinoInfoUI.transform.position = offensiveDinoInfoUIPostion + new UnityEngine.Vector3(-3f, 0f, 0f);
		this.defenceDinoInfoUI.transform.position = defenceDinoInfoUIPostion + new UnityEngine.Vector3(3f, 0f, 0f);
		this.battlePointUI.gameObject.SetActive(true);
		this.offensiveDinoInfoUI.gameObject.SetActive(true);
		this.defenceDinoInfoUI.gameObject.SetActive(true);
		iTween.MoveTo(this.battlePointUI.gameObject, iTween.Hash(new object[]
		{
			"x",
			battlePointUIStartPostion.x,
			"y",
			battlePointUIStartPostion.y,
			"z",
			battlePointUIStartPostion.z,
			"time",
			1f,
			"easetype",
			iTween.EaseType.easeOutExpo
		}));
		iTween.MoveTo(this.offensiveDinoInfoUI.gameObject, iTween.Hash(new object[]
		{
			"x",
			offensiveDinoInfoUIPostion.x,
			"y",
			offensiveDinoInfoUIPostion.y,
			"z",
			offensiveDinoInfoUIPostion.z,
			"time",
			1f,
			"easetype",
			iTween.EaseType.easeOutExpo
		}));
		iTween.MoveTo(this.defenceDinoInfoUI.gameObject, iTween.Hash(new object[]
		{
			"x",
			defenceDinoInfoUIPostion.x,
			"y",
			defenceDinoInfoUIPostion.y,
			"z",
			defenceDinoInfoUIPostion.z,
			"time",
			1f,
			"easetype",
			iTween.EaseType.easeOutExpo
		}));
		// The scale is saved, set to zero, then tweened back over 0.5 s with easeOutBack, which
		// overshoots slightly so the countdown text pops in.
		Vector3 countDownTextLocalScale = new Vector3(this.countDownText.transform.localScale.x, this.countDownText.transform.localScale.y, this.countDownText.transform.localScale.z);
		this.countDownText.transform.localScale = default(Vector3);
		this.countDownText.gameObject.SetActive(true);
		iTween.ScaleTo(this.countDownText.gameObject, iTween.Hash(new object[]
		{
			"x",
			countDownTextLocalScale.x,
			"y",
			countDownTextLocalScale.y,
			"z",
			countDownTextLocalScale.z,
			"time",
			0.5f,
			"easetype",
			iTween.EaseType.easeOutBack
		}));
		yield break;
	}

	private void battleResultShow(DVDGameManager.DVDGameStep step)
	{
		// The dialog object is activated before showBattleResultDialog is called on it.
		this.battleResultUI.gameObject.SetActive(true);
		this.battleResultUI.showBattleResultDialog();
	}

	private void dinoInfoHide(DVDGameManager.DVDGameStep step)
	{
		this.offensiveDinoInfoUI.gameObject.SetActive(false);
		this.defenceDinoInfoUI.gameObject.SetActive(false);
		this.battlePointUI.gameObject.SetActive(false);
		this.countDownText.gameObject.SetActive(false);
		// A gameResult of 1 selects the attack-win banner; any other value shows attack-lose.
		this.fightText.gameOverTextShow(this.dvdGameManager.gameResult == 1);
	}
}
