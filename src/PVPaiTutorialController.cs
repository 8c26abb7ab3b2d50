/*
 * Runs a scripted PVP tutorial step. Once the house manager reports at least three houses, it
 * pauses the game, blocks input behind a full-screen collider, reveals and points at the AI
 * button, and shows two talk-bubble lines that each wait for a full click. initiailze must run
 * first: it caches the managers, camera control, blocker and talk bubble that the coroutines use,
 * and it starts the sequence itself. The steps run strictly one after another because each
 * coroutine is awaited with yield return StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVPaiTutorialController : MonoBehaviour {
	public PVPGameManager pvpGameManager;
	public PVPHouseCreateManger pvpHouseCreateManger;
	private DatabaseManager dbManager;
	private CameraControl cameraCtrl;
	public PVPDino pvpDino;
	private Transform pointStill;
	
	private Transform uiBlocker;
	private CutsceneTalkBubble talkBubble;
	
	// Use this for initialization
	public void initiailze(PVPGameManager gameManager) {
		pvpGameManager = gameManager;
		pvpHouseCreateManger = gameManager.pvpHouseCreateManger;
		dbManager = DatabaseManager.getRuntime();
		
		pvpGameManager.closeButtonUse = false;
		cameraCtrl = GameObject.Find ("CameraPivot").GetComponent<CameraControl>();
		
		
		pointStill = Resources.Load<Transform> ("PVP/PVPPointerStill");
		uiBlocker = Instantiate(Resources.Load<Transform>("PVP/PVPUIBlocker"),new Vector3(0,0,0),Quaternion.identity);
		Transform standardAnchor = cameraCtrl.transform.Find("UIAnchors/Center");
		// The blocker sits -2.5 on z from the center UI anchor and is parented to it, so it moves
		// with the camera.
		uiBlocker.position = standardAnchor.position + new Vector3(0,0,-2.5f);
		uiBlocker.parent = standardAnchor;
		
		// Converts pixels to world units: orthographicSize is half the view height, so size 5 on a
		// 1080-pixel-high screen gives 5/540 ≈ 0.0093. The collider then spans the full screen
		// width and height.
		float scale = Camera.main.orthographicSize/(Screen.height/2f);
		uiBlocker.GetComponent<BoxCollider2D>().size = new Vector2(scale * Screen.width, scale*Screen.height);
		uiBlocker.gameObject.SetActive(false);
		
		Transform _talkBubbleObj = Instantiate(Resources.Load<Transform>("PvE/Tutorial/TalkBubble_Small"));
		_talkBubbleObj.parent = cameraCtrl.transform;
		talkBubble = _talkBubbleObj.GetComponent<CutsceneTalkBubble>();
		talkBubble.initialize(null);
		talkBubble.hide();
		
		StartCoroutine(setpCheck());
	}
	
	//셋업계속체크
	private IEnumerator setpCheck()
	{
		yield return StartCoroutine (waitTillXHouseStands(3));
		yield return StartCoroutine (showingCombatAiSwitch());
	}
	
	/// <summary>
	/// 	튜토리얼 1
	/// </summary>
	private IEnumerator waitTillXHouseStands(int x)
	{
		// Polls once per frame with no timeout, so the tutorial waits for as long as fewer than x
		// houses exist.
		while(true)
		{
			if (pvpHouseCreateManger.getHouseCount() >= x)
				break;
			yield return null;
		}
	}
	
	//전투 자동패턴 보여주기
	private IEnumerator showingCombatAiSwitch()
	{
		yield return new WaitForSeconds(1.2f);
		pvpGameManager.pause = true;
		uiBlockerShow();
		
		PVPSkillUI ui =  GameObject.Find ("CameraPivot/UIAnchors/BottomLeft/PVPSkillUI").GetComponent<PVPSkillUI>();
		
		ui.aiBtn.gameObject.SetActive(true);
		ui.aiBtn.show();
		// Moved 2 units along -z here and moved back by the same amount after the dialogue, so the
		// net offset is zero.
		ui.aiBtn.transform.position += Vector3.back * 2f ;
		
		// Parented to the button so the pointer follows it, and it is destroyed when the dialogue
		// ends.
		Transform aiBtnPointClick = Instantiate(pointStill, ui.aiBtn.transform.position + new Vector3(-0.1f,0.8f, -0.1f), new Quaternion(0,0,180,0));
		aiBtnPointClick.parent = ui.aiBtn.transform;
		// Both lines use the same offset from the button, so the bubble stays in place between
		// lines.
		yield return StartCoroutine (showTalkBubble(talkBubble,new Vector3(ui.aiBtn.transform.position.x + 2.9f,ui.aiBtn.transform.position.y + 0.21f,ui.aiBtn.transform.position.z + -2.4f), new CutsceneLine("Stone",dbManager.localeString("tutorial","ins3-d-3"),"StoneHead")));
		yield return StartCoroutine (showTalkBubble(talkBubble,new Vector3(ui.aiBtn.transform.position.x + 2.9f,ui.aiBtn.transform.position.y + 0.21f,ui.aiBtn.transform.position.z + -2.4f), new CutsceneLine("Stone",dbManager.localeString("tutorial","ins3-d-4"),"StoneHead")));
		
		uiBlockHide();
		ui.aiBtn.transform.position += Vector3.forward* 2f;
		if (aiBtnPointClick != null)
			Destroy (aiBtnPointClick.gameObject);
		
		pvpGameManager.pause = false;
	}
	
	private void uiBlockerShow()
	{
		// The camera filter is placed 0.5 past the blocker on z.
		cameraCtrl.showFilter(uiBlocker.position.z + 0.5f);
		uiBlocker.gameObject.SetActive(true);
	}
	
	private void uiBlockHide()
	{
		cameraCtrl.hideFilter();
		uiBlocker.gameObject.SetActive(false);
	}
	
	//잠시 대사를 보여준다.
	private IEnumerator showTalkBubble(CutsceneTalkBubble target, Vector3 pos, CutsceneLine line)
	{
		target.transform.position = pos;
		target.setLine(line);
		target.show();
		// The next button appears only after half a second.
		yield return new WaitForSeconds(0.5f);
		target.nxtBtn.show();
		
		yield return StartCoroutine(waitForClick());
		target.hide();
	}
	
	private IEnumerator waitForClick()
	{
		
		// A press and then a release are both required. A button already held when the wait starts
		// still needs a fresh press, and ending on end-of-frame lets that frame's release finish
		// first.
		while(true)
		{
			if (Input.GetMouseButtonDown(0))
				break;
			
			yield return null;
		}
		while(true)
		{
			if (Input.GetMouseButtonUp(0))
				break;
			
			yield return null;
		}
		yield return new WaitForEndOfFrame();
	}
}
