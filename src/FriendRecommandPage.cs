/*
 * Runs the friend-recommendation page. It shows the player's own ID, wires the search field and
 * the invite button, and sets up the adder that lists search results and recommendations. Tapping
 * the search field opens a number-pad input dialog; a new, non-empty entry starts a server search
 * by that ID and updates the label. onAction keeps the chosen player in target and opens the
 * add-friend dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendRecommandPage : UIIcon {

	private DatabaseManager dbManager = null;
	private MenuDialogs menuDialogs = null;
	private string searchText;
	private TextMeshEx searchLabel;
	private UIButton fbInviteButton;

	public	FriendInfoObject target;

	public void initialize(){
		dbManager = DatabaseManager.getRuntime();
		menuDialogs = transform.parent.GetComponent<FriendDialog>().menuDialogs;

		searchLabel = transform.Find("ScrollField/Content/FriendSearch_BG/Text").GetComponent<TextMeshEx>();
		transform.Find("ScrollField/Content/FriendSearch_BG/UserIDlabel").GetComponent<TextMeshEx>().setText("ID: " + dbManager.userInfo.showId.ToString());

		FriendRecommandScrollAdder friendRecommandScrollAdder = transform.Find("ScrollField").GetComponent<FriendRecommandScrollAdder>();
		// The adder finds this page through its parent transform, so the scroll field must be a
		// direct child.
		friendRecommandScrollAdder.initializingAdder();

		fbInviteButton = transform.Find("FBinviteButton").GetComponent<UIButton>();
		fbInviteButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "invite"));

		UIEventListener el = transform.Find("ScrollField/Content/FriendSearch_BG").GetComponent<UIEventListener>();
		el.OnTapDelegateList += onInput;
		el.OnPressEndDelegateList += onInput;

		el = fbInviteButton.GetComponent<UIEventListener>();
		el.OnTapDelegateList += onFBinviteBtnPressed;
		el.OnPressEndDelegateList += onFBinviteBtnPressed;

		hide();
	}

	void setSearchLabel(){
		int tempid;
		// Text that parses as an int, such as "123", is shown as it is. Empty text, or text like
		// "12a", shows the grey prompt instead.
		bool isDefault = (!string.IsNullOrEmpty(searchText)) &&
						 int.TryParse(searchText, out tempid);

		searchLabel.setText(  (isDefault)?
							searchText:
							"<color=#808080ff>" + dbManager.localeString("dialogs", "friendList", "recommand", "inputFriendID") + "</color>"
							);
	}

	public override void show(){
		// Each show clears the search so that the prompt appears.
		searchText = string.Empty;
		setSearchLabel();

		base.show();
	}

	public void onInput(GameObject go){
		StartCoroutine(inputAnim());
	}

	public void onFBinviteBtnPressed(GameObject go){
		FBManager.instance.openFBInvite(
			dbManager.localeString("dialogs", "friendList", "invite"),
			dbManager.localeString("dialogs", "friendList", "inviteMessage")
		);
	}
	
	public void onAction(FriendInfoObject target){
		this.target = target;
		menuDialogs.addFriend.turnOn();
	}
	
	IEnumerator inputAnim(){
		yield return StartCoroutine( SystemDialog.inputDialog(dbManager.localeString("dialogs", "friendList", "recommand", "inputFriendID"),
		                                                      string.Empty, TouchScreenKeyboardType.NumberPad, 8, delegate(string r){
			searchText = r;
		}) );

		// The routine stops when the entry is empty or matches the label's current text.
		if(searchLabel.text==searchText || string.IsNullOrEmpty(searchText)) yield break;

		// The search is started but not awaited, so the label updates right away.
		StartCoroutine(dbManager.searchFriend( System.Convert.ToInt32(searchText) ) );
		setSearchLabel();
	}
}
