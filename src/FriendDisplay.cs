using UnityEngine;

/// <summary>
/// One player row of the friend pages: the name, the tribal level, the rank, the guild and the
/// picture ("Name", "Level", "Rank", "Guild", "Photo"; each may be missing). A tap on the list page
/// opens its action bubble at this row, a tap on the recommend page asks to add the player.
/// </summary>
public class FriendDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private FriendDialog.FriendPages page;
	private FriendListPage listPage;
	private FriendRecommandPage recommandPage;

	public FriendInfoObject friend { get; private set; }

	public void initialize(FriendDialog.FriendPages page, FriendListPage listPage, FriendRecommandPage recommandPage)
	{
		dbManager = DatabaseManager.getRuntime();
		this.page = page;
		this.listPage = listPage;
		this.recommandPage = recommandPage;

		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onPressed;
		listener.OnPressEndDelegateList += onPressed;
	}

	public void setItem(FriendInfoObject friend)
	{
		this.friend = friend;
		setText("Name", friend.name);
		setText("Level", "Lv." + friend.tribalLevel);
		setText("Rank", friend.rank.ToString());
		setText("Guild", string.IsNullOrEmpty(friend.guildShortName) ? string.Empty : "[" + friend.guildShortName + "]");
		Transform photo = transform.Find("Photo");
		if (photo != null && photo.GetComponent<SpriteRenderer>() != null) {
			SpriteRenderer renderer = photo.GetComponent<SpriteRenderer>();
			if (friend.isFbFriend && !string.IsNullOrEmpty(friend.fbImageURL) && friend.fbImageURL != "-1") {
				FriendInfoObject shown = friend;
				dbManager.socialHub.getFBimage(friend.fbImageURL, s => {
					// The row may show another player by the time the picture comes.
					if (this.friend == shown) {
						renderer.sprite = s;
					}
				});
			} else {
				renderer.sprite = Resources.Load<Sprite>("Totem/Icons/Totem_" + friend.totemId.ToString("00"));
			}
		}
	}

	void setText(string child, string s)
	{
		Transform t = transform.Find(child);
		if (t != null && t.GetComponent<TextMeshEx>() != null) {
			t.GetComponent<TextMeshEx>().setText(s);
		}
	}

	public void onPressed(GameObject go)
	{
		if (friend == null) {
			return;
		}
		if (page == FriendDialog.FriendPages.list && listPage != null) {
			listPage.onAction(this, friend);
		} else if (page == FriendDialog.FriendPages.recommand && recommandPage != null) {
			recommandPage.onAction(friend);
		}
	}
}
