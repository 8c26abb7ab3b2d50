/*
 * Initialize wires the buttons, and from then on one of the two pages is kept visible. The tabs
 * and show both go through showListPage or showRecommandPage, which record curPage, disable the
 * current page's tab and hide the other page. updateInfo replays curPage, so showing the window
 * again returns to the last page chosen. Cancel and Back only turn on the parent MenuDialogs' exit
 * and back triggers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The friends window under MenuDialogs: the friend list page and the search and recommend page,
/// switched by two tabs ("ListTab", "RecommandTab"). open reads the friend list and the
/// recommended players, then shows the asked page.
/// </summary>
public class FriendDialog : UIDialog
{
	public enum FriendPages
	{
		list,
		recommand
	}

	private DatabaseManager dbManager;
	public MenuDialogs menuDialogs;

	public FriendListPage friendListPage;
	public FriendRecommandPage friendRecommandPage;
	public UIButton listTab;
	public UIButton recommandTab;

	public FriendPages curPage { get; private set; }

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		// menuDialogs is taken from the parent, so this object must sit under the MenuDialogs
		// object before initialize; the Cancel and Back wiring below uses it.
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();

		friendListPage.initialize();
		friendRecommandPage.initialize();

		listTab.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "listTag"));
		recommandTab.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "recommandTag"));

		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		// Each button answers both a tap and the end of a press, calling the same handler.
		listener.OnTapDelegateList += menuDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += menuDialogs.back.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.back.turnOn;
		listener = listTab.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showListPage;
		listener.OnPressEndDelegateList += showListPage;
		listener = recommandTab.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showRecommandPage;
		listener.OnPressEndDelegateList += showRecommandPage;

		hide();
	}

	public IEnumerator open(bool animated, FriendPages page)
	{
		SystemDialog.showConnectingSplash();
		yield return StartCoroutine(dbManager.readFriendList());
		yield return StartCoroutine(dbManager.readRecommend());
		SystemDialog.hideConnectingSplash();

		// curPage is set only after both reads finish; show then calls updateInfo, which opens
		// that page.
		curPage = page;
		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void updateInfo()
	{
		if (curPage == FriendPages.list) {
			showListPage(gameObject);
		} else {
			showRecommandPage(gameObject);
		}
	}

	public void showListPage(GameObject go)
	{
		curPage = FriendPages.list;
		// Disabling the shown page's tab leaves only the other tab active.
		listTab.enabled = false;
		recommandTab.enabled = true;
		friendRecommandPage.hide();
		friendListPage.show();
	}

	public void showRecommandPage(GameObject go)
	{
		curPage = FriendPages.recommand;
		listTab.enabled = true;
		recommandTab.enabled = false;
		friendListPage.hide();
		friendRecommandPage.show();
	}

	public override void show()
	{
		base.show();
		updateInfo();
	}

	public override void hide()
	{
		friendListPage.hide();
		friendRecommandPage.hide();
		base.hide();
	}

	public void close()
	{
		// Stops the picture loading that the rows start for friends' photos; plain hide leaves it
		// running.
		dbManager.socialHub.stopFBImageLoader();
		hide();
	}
}
