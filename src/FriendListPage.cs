/*
 * Drives the friend-list page. initialize finds the child objects, sets the localized labels,
 * wires tap and press-end handlers and hides the page, so it must run before show. Each show
 * refreshes the scroll adder, rebuilds the list of friends who are due a clover, and sets whether
 * the link button is enabled. onAction receives a row and its friend, places the action bubble
 * beside that row and keeps the friend in target for the practice and delete dialogs. Sending
 * clovers and linking FB both run as coroutines behind the connecting splash, and each ends by
 * disabling its own button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListPage : UIIcon {

	private DatabaseManager dbManager = null;
	private MenuDialogs menuDialogs = null;
	private	UIIcon actionBubble = null;

	private FriendListScrollAdder listScrollAdder = null;
	private UIButton sendCloverButton = null;
	private UIButton linkFBButton = null;

	public	FriendInfoObject target;
	private List<long> sendCloverList = new List<long>();
	

	public void initialize(){
		dbManager = DatabaseManager.getRuntime();
		// menuDialogs is read from the FriendDialog on the parent transform, so this page must sit
		// directly under that dialog.
		menuDialogs = transform.parent.GetComponent<FriendDialog>().menuDialogs;

		actionBubble = transform.Find("FriendListActions").GetComponent<UIIcon>();

		listScrollAdder = transform.Find("ScrollField").GetComponent<FriendListScrollAdder>();
		// The adder passes this page on to every row it creates.
		listScrollAdder.initializingAdder(this);

		//action bubble 初始化
		Transform practice = actionBubble.transform.Find("Practice");
		practice.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "practice"));
		Transform delFriend = actionBubble.transform.Find("DeleteFriend");
		delFriend.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "deleteFriend"));

		sendCloverButton = transform.Find("CloverButton").GetComponent<UIButton>();
		sendCloverButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "sendAll"));

		linkFBButton = transform.Find("FBlinkButton").GetComponent<UIButton>();
		linkFBButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "linkFB"));

		//事件訂閱
		UIEventListener el = practice.GetComponent<UIEventListener>();
		// Each button routes both tap and press-end to the same handler.
		el.OnTapDelegateList += onPracticeBtnPressed;
		el.OnPressEndDelegateList += onPracticeBtnPressed;

		el = delFriend.GetComponent<UIEventListener>();
		el.OnTapDelegateList += onDelFriendBtnPressed;
		el.OnPressEndDelegateList += onDelFriendBtnPressed;

		el = actionBubble.GetComponent<UIEventListener>();
		// Touches that start on the bubble go to blockTouchStartEvent, while touches that start on
		// the scroll field hide the bubble.
		el.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;

		el = transform.Find("ScrollField").GetComponent<UIEventListener>();
		el.OnTouchStartDelegateList += hideActionBubble;

		el = sendCloverButton.GetComponent<UIEventListener>();
		el.OnTapDelegateList += onSendCloverBtnPressed;
		el.OnPressEndDelegateList += onSendCloverBtnPressed;

		el = linkFBButton.GetComponent<UIEventListener>();
		el.OnTapDelegateList += onLinkFBBtnPressed;
		el.OnPressEndDelegateList += onLinkFBBtnPressed;


		// The page starts hidden; show fills in the data later.
		hide();
	}

	public void updateInfo(bool resetPosition = true){
		// Passing false keeps the current scroll offset and refreshes only the rows.
		if(resetPosition) listScrollAdder.resetScrollPosition();
		listScrollAdder.updateInfo();
		getSendCloverList();		

		// The button stays enabled only while fbImageURL is exactly "-1"; any other value disables
		// it, an empty one included.
		linkFBButton.enabled = (dbManager.userInfo.fbImageURL=="-1") ? true : false;
	}

	public void onAction(FriendDisplay active, FriendInfoObject target){
		this.target = target;
		// The bubble is offset from the tapped row by 1.7 on x, -0.06 on y and -0.1 on z.
		actionBubble.transform.position = active.transform.position + new Vector3(1.7f, -0.06f, -0.1f);
		actionBubble.show();
	}

	public void onPracticeBtnPressed(GameObject go)
	{
		// Until the tutorial is finished the tap does nothing and the bubble stays open.
		if(dbManager.missionCenter.isTutorialFinished())
		{
			actionBubble.hide();
			menuDialogs.practice.turnOn();
		}
	}
	
	public void onDelFriendBtnPressed(GameObject go){
		if(dbManager.missionCenter.isTutorialFinished())
		{
			actionBubble.hide();
			menuDialogs.delFriend.turnOn();
		}
	}

	public void onSendCloverBtnPressed(GameObject go){
		StartCoroutine(sendClover());
	}

	IEnumerator sendClover(){
		SystemDialog.showConnectingSplash();

		// The ids are copied into an array, and the splash stays up until the server call ends.
		yield return StartCoroutine(dbManager.giveClover( sendCloverList.ToArray() ));
		dbManager.mailbox.justSentSomething = true;

		SystemDialog.hideConnectingSplash();

		//daily order statistics
		dbManager.missionCenter.updateMissionProgress( MissionCenter.MissionGroup.dailyOrderSendClover, sendCloverList.Count );
		yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "mail", "cloverSended")));
		// The local send times change only after the confirm dialog closes. sendCloverList is not
		// rebuilt here, so it keeps these ids until the next updateInfo.
		dbManager.socialHub.updateSendCloverTime(sendCloverList.ToArray());

		sendCloverButton.enabled = false;
	}

	void getSendCloverList(){ //取得上次寄送時間超過1天的好友列表
		// A friend is due when their last send is strictly earlier than one day before
		// dailyResetTime. A send at exactly that cutoff does not count.
		long tempLastDayTime = dbManager.dailyResetTime - DatabaseManager.millisecondsPerDay;
		// The list is cleared before each rebuild so that ids are not added twice.
		sendCloverList.Clear();

		foreach(FriendInfoObject i in dbManager.socialHub.myFriendList){
			if( i.lastSendCloverTime < tempLastDayTime ) sendCloverList.Add(i.showId);
		}

		// The button is enabled only when at least one friend is due.
		if(sendCloverList.Count>0)sendCloverButton.enabled = true;
		else sendCloverButton.enabled = false;
	}

	public void onLinkFBBtnPressed(GameObject go){
		SystemDialog.showConnectingSplash();
		// The handler is subscribed before linkFB runs, and linkFBFinish removes it on its first
		// call.
		FBManager.instance.linkFBEvent += linkFBFinish;
		FBManager.instance.linkFB();
	}

	public void linkFBFinish(string error, FBInfoObject fbInfo, List<FBInfoObject> fbInfoList){
		FBManager.instance.linkFBEvent -= linkFBFinish;
		// On an error the splash is hidden, the error is logged and no user data is changed.
		if(!string.IsNullOrEmpty(error)) {
			SystemDialog.hideConnectingSplash();
			Debug.LogError(error);
			return;
		}

		// Both the user's info and the friend list must be present. If either is null, only the
		// splash is hidden.
		if(fbInfo!=null && fbInfoList!=null){
			dbManager.socialHub.setUserFBInfo(fbInfo);

			// These fields are written before sendFBInfo, which builds its FBInfoObject from them.
			dbManager.userInfo.fbId = fbInfo.id;
			dbManager.userInfo.fbName = fbInfo.name;
			dbManager.userInfo.fbImageURL = fbInfo.photoURL;

			dbManager.socialHub.setFBFriend(fbInfoList);

			StartCoroutine(sendFBInfo());
		}else{
			SystemDialog.hideConnectingSplash();
		}
	}

	IEnumerator sendFBInfo(){
		FBInfoObject userFBInfo = new FBInfoObject(dbManager.userInfo.fbId, dbManager.userInfo.fbName, dbManager.userInfo.fbImageURL);

		// The steps are: upload, clear the hub's FB data, then reread the friend list. The splash
		// stays up for all of them.
		yield return StartCoroutine(dbManager.sendFBInfo(userFBInfo, dbManager.socialHub.fbInvitedFriendList));

		dbManager.socialHub.cleanFBInfo();

		yield return StartCoroutine(dbManager.readFriendList());

		linkFBButton.enabled = false;

		SystemDialog.hideConnectingSplash();
		yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "friendList", "getFriendFBInfo")));
	}

	/// <summary>
	/// The parameter defaults to null, so this works both as a touch handler and as a direct call.
	/// </summary>
	public void hideActionBubble(GameObject go = null)
	{
		actionBubble.hide();
	}

	public	override void show(){
		// The data is refreshed before the base show.
		updateInfo();

		base.show();
	}
	
	public	override void hide(){
		hideActionBubble();
		base.hide();
	}
}
