/*
 * Fills the recommendation scroll field with search results followed by recommended players, all
 * in one data list whose first searchCnt entries are the search results. Each refresh copies both
 * hub lists, creates rows until there is one per entry, assigns and positions the shown rows,
 * hides the spare ones, and sizes the content to the last row. The section headers are positioned
 * only when there is at least one search result.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendRecommandScrollAdder : UIScrollFieldAdder {
	
	private DatabaseManager dbManager = null;
	private FriendRecommandPage friendRecommandPage = null;
	
	private Transform searchLabel;
	private Transform recommandLabel;

	public Transform friendDisplayPrefab;
	public int itemInRow = 2;
	/// <summary>
	/// This is the number of leading entries in data that came from searchResult.
	/// </summary>
	private int searchCnt;
	

	/// <summary>
	/// getList rebuilds this list on every refresh.
	/// </summary>
	private List<FriendInfoObject> data = new List<FriendInfoObject>();
	private List<Transform> items = new List<Transform>();
	
	public override void initializingAdder(){
		dbManager = DatabaseManager.getRuntime();
		friendRecommandPage = transform.parent.GetComponent<FriendRecommandPage>();

		searchLabel = transform.Find("Content/SearchResult");
		recommandLabel = transform.Find("Content/RecommandResult");
		
		searchLabel.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "recommand", "searchResult"));
		recommandLabel.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "recommand", "recommandList"));

		base.initializingAdder();
	}
	
	public override void updateScrollFieldElements(){
		getList();

		if(searchCnt > 0){
			searchLabel.localPosition = new Vector3(0.15f, -1f, -0.1f);
			// With searchCnt 1: (1+3)/2 = 2, 2 × -0.86 = -1.72, and -1.72 - 0.5 = -2.22. With
			// searchCnt 3 the result is -3.08.
			recommandLabel.localPosition = new Vector3(0.15f, (searchCnt + 3) / 2 * (- 0.86f) - 0.5f, -0.1f);
		}else{
			searchLabel.position = new Vector3(0, 0, 50f);
			recommandLabel.position = new Vector3(0, 0, 50f);
		}

		if(items.Count < data.Count){
			for(int i = items.Count; i < data.Count; i++){
				createNewElement(i);		
			}
		}
		for(int i = 0; i < items.Count; i++){
			if(i < data.Count){
				items[i].GetComponent<FriendDisplay>().setItem(data[i]);
				// Rows are placed in ascending order, because each later row copies its y from the
				// row itemInRow earlier.
				updateElementPosition(i);
				showAnItem(items[i]);
				// After positioning, each shown row moves a further 1 along -z.
				items[i].localPosition += new Vector3(0, 0, -1f);
			}else{
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;
		if(data != null && data.Count > 0){
			// The height is the last entry's row depth plus 0.4, and never less than the field
			// height.
			content.height = Mathf.Abs(items[data.Count - 1].localPosition.y) + 0.4f;
			if(content.height < scrollField.height) content.height = scrollField.height;
		}else{
			content.height = scrollField.height;
		}
	}

	private void getList(){
		// The search results are counted before the copy so that they stay first in data.
		searchCnt = dbManager.socialHub.searchResult.Count;
		data.Clear();
		data.AddRange(dbManager.socialHub.searchResult);
		data.AddRange(dbManager.socialHub.recommendList);
	}

	private void updateElementPosition(int i){
		Transform targetTransform = items[i];
		Vector3 curPos = new Vector3(0, 0, -0.1f);
		float w = targetTransform.GetComponent<UIComponent>().width;
		float h = targetTransform.GetComponent<UIComponent>().height;
		if(i < searchCnt){
			int row = i / itemInRow;
			curPos.x = this.padding.x + this.margin.x + w / 2;
			if(row == 0){
				// The first search row sits at -0.9 - (padding.y + margin.y + h/2) - 0.25. Later
				// rows step down by h + margin.w + margin.y.
				curPos.y = -0.9f - (this.padding.y + this.margin.y + h / 2);
				if(searchCnt > 0) curPos.y -= 0.25f;
			}else{
				curPos.y = items[i - itemInRow].localPosition.y;
				curPos.y -= h + this.margin.w + this.margin.y;
			}
		}else{
			int row = (i - searchCnt) / itemInRow;
			curPos.x = this.padding.x + this.margin.x + w / 2;
			if(row == 0){
				// With search results, the first recommended row hangs 0.25 + h/2 under its
				// header. Without them, it takes the top slot, minus the extra 0.25 offset.
				if(searchCnt > 0){
					curPos.y = (recommandLabel.localPosition.y - 0.25f) - h / 2;
				}else{
					curPos.y = -0.9f - (padding.y + margin.y + h / 2);
				}
			}else{
				curPos.y = items[i - itemInRow].localPosition.y;
				curPos.y -= h + this.margin.w + this.margin.y;
			}
		}

		targetTransform.localPosition = curPos;
	}

	protected override void createNewElement(int i){
		Transform newFriendDisplay = Object.Instantiate(friendDisplayPrefab);
		// These rows get the recommendation page and no list page.
		newFriendDisplay.GetComponent<FriendDisplay>().initialize(FriendDialog.FriendPages.recommand, null, friendRecommandPage);
		items.Add(newFriendDisplay);
		content.addChild(newFriendDisplay.GetComponent<UIIcon>());
		newFriendDisplay.localPosition = new Vector3(0, 0, 50f);
	}
}
