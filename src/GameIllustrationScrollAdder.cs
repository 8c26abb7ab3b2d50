/*
 * Builds the help tip list for a building type. IllustrationList maps a type string to the key
 * used for lookups and its ordered tip titles. getIllustration stores both and calls updateInfo,
 * which grows a pool of GameIllustrationDisplay rows, fills or hides them, scrolls back to the top
 * and sizes the content. Each row is placed once when created, one stride below the row before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IllustrationList{
	public string illustrationType;
	public string[] illustrationTitles;
	
	/// <summary>
	/// Any type not listed here leaves both fields null. "arena" reuses the "zoo" key with its
	/// first three titles, so its text and pictures come from the zoo tips.
	/// </summary>
	public IllustrationList(string type){
		switch (type) {
			case "totem":
				illustrationType = "totem";
				illustrationTitles = new string[3]{"changeTotem", "totemBlessing", "tribeInfo"};
				break;
				
			case "zoo":
				illustrationType = "zoo";
				illustrationTitles = new string[4]{"leveling", "growing", "evolute", "explore"};
				break;
				
			case "mailBox":
				illustrationType = "mailBox";
				illustrationTitles = new string[1]{"inbox"};
				break;
				
			case "evoWorkshop":
				illustrationType = "evoWorkshop";
				illustrationTitles = new string[3]{"workshop", "craft", "battleItem"};
				break;
				
			case "watchtower":
				illustrationType = "watchtower";
				illustrationTitles = new string[3]{"explore", "upgrade", "backPack"};
				break;
				
			case "house":
				illustrationType = "house";
				illustrationTitles = new string[4]{"element", "upgrade", "move", "soulEquip"};
				break;
				
			case "arena":
				illustrationType = "zoo";
				illustrationTitles = new string[3]{"leveling", "growing", "evolute"};
				break;	
		}
	}
}

public class GameIllustrationScrollAdder : UIScrollFieldAdder {	
	
	public Transform illustrationDisplayPrefab;
	
	private string[] illustrationTitles;
	
	private string illustrationType;
	
	/// <summary>
	/// Rows are only ever added; rows past the current title count are hidden, not destroyed.
	/// </summary>
	private List<Transform> itemsList = new List<Transform>();	
	
	public override void initializingAdder(){
		base.initializingAdder ();
	}
	
	public override void updateInfo(){
		// Needs getIllustration to have set illustrationTitles first.
		if (itemsList.Count < illustrationTitles.Length) {
			for (int i = itemsList.Count; i < illustrationTitles.Length; i++) {
				createNewElement(i);
			}
		}
		
		for (int j = 0; j < itemsList.Count; j++) {
			if(j < illustrationTitles.Length){
				itemsList[j].GetComponent<GameIllustrationDisplay>().setIllustrationInfo(illustrationType,illustrationTitles[j]);
				showAnItem(itemsList[j]);
			}else{
				hideAnItem(itemsList[j]);
			}
		}
		
		// Resetting to zero scrolls back to the top every time a new type is shown.
		content.transform.localPosition = Vector3.zero;
		content.width = scrollField.width;
		float defaultItemHeight = 1.5f; //Because it is the height of pictures
		
		//content height is Ensure to at least be the same as the scrollField.
		if(illustrationTitles.Length <= 2){
			content.height = scrollField.height;
		}else{
			// For 4 titles, padding totalling 0.2 and margins of 0.1 each: 0.2 + 0.8 + 6.0 = 7.0.
			content.height = padding.y + padding.w;
			content.height += (margin.y + margin.w)*(float)illustrationTitles.Length;
			content.height += defaultItemHeight * illustrationTitles.Length;
		}
	}
	
	public void getIllustration (string type){
		IllustrationList iList = getIllustrationList (type);
		illustrationType = iList.illustrationType;
		illustrationTitles = iList.illustrationTitles;

		updateInfo ();
	}

	private IllustrationList getIllustrationList (string type){
		return new IllustrationList (type);
	}

	protected override void createNewElement(int i){
		Transform listItemTran = Instantiate(illustrationDisplayPrefab);
		listItemTran.GetComponent<GameIllustrationDisplay> ().initizlize ();

		itemsList.Add(listItemTran);
		
		content.addChild(listItemTran.GetComponent<UIIcon>());
		Vector3 itemPos = new Vector3(1.44f, 0f, -0.1f);
		float defaultItemHeight = 1.5f; //Because it is the height of picutures
		
		//First item is always at top.
		if (i == 0) {
			// The first row is pushed down by the top padding, its top margin and half of the 1.5
			// row height; with padding.y 0.2 and margin.y 0.1 this gives y = -1.05.
			itemPos.y = 0f - (padding.y + margin.y + defaultItemHeight/2);
		} else {
			itemPos.y = itemsList[i - 1].localPosition.y; 
			// The stride is one row height plus both margins, so rows must be created in index
			// order.
			itemPos.y -= (margin.y + margin.w + defaultItemHeight);
		} 
		
		//apply position
		listItemTran.localPosition = itemPos;	
	}
}
