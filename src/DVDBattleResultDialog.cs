/*
 * Plays the arena result screen in order. It fills the title, dino and gift panels from the game
 * manager's result and waits for the gift items to show. If any soul bones were won, it plays
 * their animation. It then waits for OK before going back to the village.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The arena result screen: the attacker's dino with its HP left, the rewards, and the soul bones
/// won, then back to the village on OK.
/// </summary>
public class DVDBattleResultDialog : MonoBehaviour
{
	public ResultTitlePanel resultTitlePanel;
	public ResultDinoInfo dinoInfo;
	public ResultGiftPanel giftPanel;
	public SoulBoneGetAnimationController soulBoneGetAnimationer;
	public UIButton okButton;

	private bool okPressed;

	public void showBattleResultDialog()
	{
		StartCoroutine(playOpenResultAnimation());
	}

	private IEnumerator playOpenResultAnimation()
	{
		DVDGameManager manager = DVDGameManager.getRuntime();
		DVDGameManager.GameResultInfo result = manager.gameResultInfo;
		resultTitlePanel.initialize();
		dinoInfo.initialize();
		giftPanel.initialize();
		if (okButton != null) {
			okButton.hide();
			UIEventListener listener = okButton.GetComponent<UIEventListener>();
			if (listener != null) {
				listener.OnTapDelegateList += onOkPressed;
			}
		}
		if (result.playerDino != null) {
			dinoInfo.setDinoIconSprite(result.playerDino);
		}
		dinoInfo.setResultInfo(result);
		giftPanel.setItemInfo(result.passGifts, true);

		// The title animation runs on its own coroutine and is not awaited; only the gift items
		// are waited on.
		StartCoroutine(resultTitlePanel.show(result.gameResult, ResultTitlePanel.ShowType.PVP));
		dinoInfo.show();
		giftPanel.show();
		yield return StartCoroutine(giftPanel.itemShow());

		if (soulBoneGetAnimationer != null && result.soulBoneInfo.Count != 0) {
			soulBoneGetAnimationer.initialize();
			soulBoneGetAnimationer.setSoulBoneInfoList(result.soulBoneInfo);
			yield return StartCoroutine(soulBoneGetAnimationer.playAnimation());
		}

		// okPressed is reset just before the button shows, so only a tap made after that point
		// ends the wait.
		okPressed = false;
		if (okButton != null) {
			okButton.show();
			// With no OK button the wait is skipped and the dialog returns to the village at once.
			while (!okPressed) {
				yield return null;
			}
		}
		manager.backToSLG(gameObject);
	}

	private void onOkPressed(GameObject go)
	{
		okPressed = true;
	}
}
