/*
 * Builds the friend-list scroll content. Friends are split into an FB section and a game section,
 * each sorted from high rank to low, and shown as reusable row objects laid out under their
 * section headers. initializingAdder must run first, and it keeps a reference to the hub's
 * myFriendList, so later updateInfo calls see that list's current contents. Rows are created as
 * needed but not destroyed; spare rows are hidden for reuse. The content height follows the last
 * visible row, and a hint text appears when there are no friends.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendListScrollAdder : UIScrollFieldAdder {

	private DatabaseManager dbManager = null;
	private FriendListPage friendListPage = null;
	private Transform fbFriendsLabel;
	private Transform gameFriendsLabel;
	private Transform friendNumLabel;
	private Transform noFriendInfoLabel;
	private TextMeshEx fbFriendsLabelText;
	private TextMeshEx gameFriendsLabelText;
	private TextMeshEx friendNumLabelText;
	private TextMeshEx noFriendInfoLabelText;

	/// <summary>
	/// This prefab is cloned for each row.
	/// </summary>
	public Transform friendDisplayPrefab;
	/// <summary>
	/// This is the number of rows per line: row = index / itemInRow, using integer division.
	/// </summary>
	public int itemInRow = 1;
	private int gameFriendsLimit;
	private int fbFriendsCnt;
	private int gameFriendsCnt;

	/// <summary>
	/// This is the same list object as the hub's myFriendList, not a copy.
	/// </summary>
	private List<FriendInfoObject> data;
	private List<FriendInfoObject> fbFriendsList = new List<FriendInfoObject>();
	private List<FriendInfoObject> gameFriendsList = new List<FriendInfoObject>();
	private List<Transform> items = new List<Transform>();
	
	public void initializingAdder(FriendListPage friendListPalge){
		dbManager = DatabaseManager.getRuntime();
		friendListPage = friendListPalge;
		data = dbManager.socialHub.myFriendList;

		fbFriendsLabel = transform.Find("Content/FBFriends");
		gameFriendsLabel = transform.Find("Content/GameFriends");
		friendNumLabel = transform.Find("Content/FriendNumber");
		noFriendInfoLabel = transform.Find("Content/Hint");

		fbFriendsLabelText = fbFriendsLabel.GetComponent<TextMeshEx>();
		gameFriendsLabelText = gameFriendsLabel.GetComponent<TextMeshEx>();
		friendNumLabelText = friendNumLabel.GetComponent<TextMeshEx>();
		noFriendInfoLabelText = noFriendInfoLabel.GetComponent<TextMeshEx>();

		fbFriendsLabelText.setText(dbManager.localeString("dialogs", "friendList", "fbFriend"));
		gameFriendsLabelText.setText(dbManager.localeString("dialogs", "friendList", "gameFriend"));

		base.initializingAdder();
	}
	
	/// <summary>
	/// The override is empty; refreshing goes through updateInfo.
	/// </summary>
	public override void updateScrollFieldElements(){

	}
	
	public override void updateInfo(){
		// The limit comes with the friend list, which is read each time the friend window opens.
		gameFriendsLimit = dbManager.socialHub.gameFriendsUpperLimit;
		// getList fills the two lists and the counts that every step below depends on.
		getList();

		if(fbFriendsCnt > 0){
			// A section with no friends has its header parked at (0, 0, 50), the same spot new
			// rows get.
			fbFriendsLabel.localPosition = new Vector3(0.15f, -0.15f, -0.1f);
			if(gameFriendsCnt > 0){
				// Integer division is used. With fbFriendsCnt 3 and itemInRow 1: (3+1)/1 = 4, 4 ×
				// -0.86 = -3.44, and -3.44 - 0.5 = -3.94. With itemInRow 2 the result is -2.22.
				gameFriendsLabel.localPosition = new Vector3(0.15f, (fbFriendsCnt + 1) / itemInRow * (- 0.86f) - 0.5f, -0.1f);
				friendNumLabel.localPosition = new Vector3(7.5f, (fbFriendsCnt + 1) / itemInRow * (- 0.86f) - 0.5f, -0.1f);
			}else{
				gameFriendsLabel.localPosition = new Vector3(0, 0, 50f);
				friendNumLabel.localPosition = new Vector3(0, 0, 50f);
			}
		}else{
			fbFriendsLabel.localPosition = new Vector3(0, 0, 50f);
			if(gameFriendsCnt > 0){
				gameFriendsLabel.localPosition = new Vector3(0.15f, -0.15f, -0.1f);
				friendNumLabel.localPosition = new Vector3(7.5f, -0.15f, -0.1f);
			}else{
				gameFriendsLabel.localPosition = new Vector3(0, 0, 50f);
				friendNumLabel.localPosition = new Vector3(0, 0, 50f);
			}
		}

		// Rows are added until there is one per friend, and existing rows are reused.
		if(items.Count < data.Count){
			for(int i = items.Count; i < data.Count; i++){
				createNewElement(i);		
			}
		}

		// Index i maps first to fbFriendsList and then to gameFriendsList at i - fbFriendsCnt;
		// rows past both are hidden. The loop runs in ascending order, so the row above is always
		// placed before the one below.
		for(int i = 0; i < items.Count; i++){
			if(i < fbFriendsCnt){
				items[i].GetComponent<FriendDisplay>().setItem( fbFriendsList[i] );
				updateElementPosition(i);
				showAnItem(items[i]);
			}else if(i - fbFriendsCnt < gameFriendsCnt){
				items[i].GetComponent<FriendDisplay>().setItem( gameFriendsList[i - fbFriendsCnt] );
				updateElementPosition(i);
				showAnItem(items[i]);
			}else{
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;
		if(data != null && data.Count > 0){
			// The height is the last friend's row depth plus 0.4, and never less than the field
			// height. The index data.Count - 1 works because the two section counts add up to
			// data.Count.
			content.height = Mathf.Abs(items[data.Count - 1].localPosition.y) + 0.4f;
			if(content.height < scrollField.height) content.height = scrollField.height;
			noFriendInfoLabelText.setText(string.Empty);
		}else{
			content.height = scrollField.height;
			noFriendInfoLabelText.setText(dbManager.localeString("dialogs", "friendList", "noFriendRemind"));
		}

		// The text shows "count/limit". The count is wrapped in a color tag once it reaches the
		// limit, as with 30/30.
		friendNumLabelText.text = ((gameFriendsCnt >= gameFriendsLimit) ? "<color=#bb0016ff>" + gameFriendsCnt.ToString() + "</color>" : gameFriendsCnt.ToString()) + "/" + gameFriendsLimit.ToString();
	}
	
	public void resetScrollPosition(){
		// This moves the content back to its origin, the top of the list.
		content.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	private void getList(){
		fbFriendsList.Clear();
		gameFriendsList.Clear();

		for(int i = 0; i < data.Count; i++){
			if(data[i].isFbFriend) fbFriendsList.Add(data[i]);
			else gameFriendsList.Add(data[i]);
		}

		// The comparison runs y against x, giving a descending rank order. List.Sort is unstable,
		// so friends of equal rank may swap.
		fbFriendsList.Sort(delegate(FriendInfoObject x, FriendInfoObject y){
			return y.rank.CompareTo(x.rank);
		});

		gameFriendsList.Sort(delegate(FriendInfoObject x, FriendInfoObject y){
			return y.rank.CompareTo(x.rank);
		});

		fbFriendsCnt = fbFriendsList.Count;
		gameFriendsCnt = gameFriendsList.Count;
	}

	/// <summary>
	/// Every row shares x = padding.x + margin.x + w/2. A section's first row sits at header y -
	/// 0.25 - h/2. With the header at -0.15 and h 0.8, that is -0.8. Each later row is placed
	/// padding.y + margin.y + h below the row itemInRow earlier.
	/// </summary>
	private void updateElementPosition(int i){
		Transform targetTransform = items[i];
		Vector3 curPos = new Vector3(0, 0, -0.1f);
		float w = targetTransform.GetComponent<UIComponent>().width;
		float h = targetTransform.GetComponent<UIComponent>().height;
		if(i < fbFriendsCnt){
			int row = i / itemInRow;
			curPos.x = this.padding.x + this.margin.x + w / 2;
			if(row == 0){
				curPos.y = (fbFriendsLabel.localPosition.y - 0.25f) - h / 2;
			}else{
				curPos.y = items[i - itemInRow].localPosition.y;
				curPos.y -= this.padding.y + this.margin.y + h;
			}
		}else if(gameFriendsCnt>0){
			int row = (i - fbFriendsCnt) / itemInRow;
			curPos.x = this.padding.x + this.margin.x + w / 2; 
			if(row == 0){
				curPos.y = (gameFriendsLabel.localPosition.y - 0.25f) - h / 2;
			}else{
				curPos.y = items[i - itemInRow].localPosition.y;
				curPos.y -= h + this.padding.y + this.margin.y;
			}
		}

		targetTransform.localPosition = curPos;
	}

	protected override void createNewElement(int i){
		Transform newFriendDisplay = Object.Instantiate(friendDisplayPrefab);
		newFriendDisplay.GetComponent<FriendDisplay>().initialize(FriendDialog.FriendPages.list, friendListPage, null);
		items.Add(newFriendDisplay);
		content.addChild(newFriendDisplay.GetComponent<UIIcon>());
		// The new row is parked at z 50 until updateInfo positions it.
		newFriendDisplay.localPosition = new Vector3(0, 0, 50f);
	}
}
