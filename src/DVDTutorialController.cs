using UnityEngine;
using System.Collections;

/// <summary>
/// The arena tutorial: once the fight starts it pauses the game and points at the battle-point
/// bar with a talk bubble, then lets the fight go on after a tap.
/// </summary>
public class DVDTutorialController : MonoBehaviour
{
	private DVDGameManager dvdGameManager;
	private DatabaseManager dbManager;

	public void initiailze(DVDGameManager gameManager)
	{
		dvdGameManager = gameManager;
		dbManager = DatabaseManager.getRuntime();
		StartCoroutine(stepCheck());
	}

	private IEnumerator stepCheck()
	{
		while (dvdGameManager.gameStep != DVDGameManager.DVDGameStep.GamePlay) {
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		dvdGameManager.pause = true;
		Transform bubbleObject = Instantiate(Resources.Load<Transform>("PvE/Tutorial/TalkBubble_Small"));
		CutsceneTalkBubble talkBubble = bubbleObject.GetComponent<CutsceneTalkBubble>();
		talkBubble.initialize(null);
		Transform battlePoint = dvdGameManager.uiController.battlePointUI.transform;
		talkBubble.transform.position = battlePoint.position + new Vector3(0, 1.5f, -2f);
		talkBubble.setLine(new CutsceneLine("Stone", dbManager.localeString("tutorial", "dvd-1"), "StoneHead"));
		talkBubble.show();
		yield return new WaitForSeconds(0.5f);
		while (!Input.GetMouseButtonDown(0)) {
			yield return null;
		}
		talkBubble.hide();
		Destroy(bubbleObject.gameObject);
		dvdGameManager.pause = false;
	}
}
