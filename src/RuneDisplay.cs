/*
 * Shows up to five equipped rune icons, each with a description bubble that opens while the icon
 * is touched. show packs the positive rune ids into the first slots and clears the rest. Touching
 * a filled slot opens its bubble, and Update closes every bubble on the next left-button release.
 * initialize finds the five slots by child name and must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneDisplay : MonoBehaviour
{
	private DatabaseManager dbManager;
	private bool isHiding;
	private bool isShowingBubble;
	
	SpriteRenderer[] runeIcons = new SpriteRenderer[5];
	UIIcon[] bubbles = new UIIcon[5];
	TextMeshEx[] infos = new TextMeshEx[5];
	
	#region initialize
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		// coponent
		for(int i = 0 ; i < 5 ; i ++)
		{
			// Children must be named Rune0 to Rune4 and RuneInfo0 to RuneInfo4, and each bubble
			// needs a Desc child.
			runeIcons[i] = transform.Find("Rune" + i.ToString("0")).GetComponent<SpriteRenderer>();
			bubbles[i] = transform.Find("RuneInfo" + i.ToString("0")).GetComponent<UIIcon>();
			infos[i] = bubbles[i].transform.Find("Desc").GetComponent<TextMeshEx>();
		}

		// function
		runeIcons[0].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo0;
		runeIcons[1].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo1;
		runeIcons[2].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo2;
		runeIcons[3].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo3;
		runeIcons[4].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo4;

		// initial
		hide();
	}
	#endregion
	
	#region Update
	void Update () {
		if(!isHiding && isShowingBubble) {
			if(Input.GetMouseButtonUp(0)) {
				hideAllInfoBubbles();
			}
		}
	}
	#endregion
	
	#region updateInfo
	
	public void show(List<int> runeIDs)
	{
		List<int> runeList = new List<int>();
		foreach(int i in runeIDs)
		{
			// Ids of 0 or less are skipped and the rest move forward, e.g. [0, 12, 0, 15] fills
			// slots 0 and 1; ids past the fifth are not shown.
			if(i > 0) {
				runeList.Add(i);
			}
		}
		for(int i = 0 ; i < 5 ;i ++)
		{
			if(i < runeList.Count)
			{
				runeIcons[i].sprite = dbManager.getItemIcon(runeList[i]);
				infos[i].setText(dbManager.getItemDesc(runeList[i]));
			}
			else
				runeIcons[i].sprite = null;

			// Empty slots stay enabled and touchable, but their handlers open no bubble while the
			// sprite is null.
			runeIcons[i].GetComponent<Renderer>().enabled = true;
			runeIcons[i].GetComponent<BoxCollider2D>().enabled = true;
		}
		isHiding = false;
	}

	public void hideAllInfoBubbles()
	{
		for(int i = 0; i < 5; i++) {
			bubbles[i].hide();
		}
		isShowingBubble = false;
	}

	public void hide()
	{
		hideAllInfoBubbles();
		for(int i = 0 ; i < 5 ;i ++)
		{
			runeIcons[i].GetComponent<Renderer>().enabled = false;
			runeIcons[i].GetComponent<BoxCollider2D>().enabled = false;
		}
		isHiding = true;
	}
	#endregion
	
	#region Click Event

	public void showRuneInfo0(GameObject go)
	{
		// A slot with no sprite opens nothing, so old description text left in an empty slot is
		// never seen.
		if(runeIcons[0].sprite != null) {
			bubbles[0].show();
			isShowingBubble = true;
		}
	}

	public void showRuneInfo1(GameObject go)
	{
		if(runeIcons[1].sprite != null) {
			bubbles[1].show();
			isShowingBubble = true;
		}
	}

	public void showRuneInfo2(GameObject go)
	{
		if(runeIcons[2].sprite != null) {
			bubbles[2].show();
			isShowingBubble = true;
		}
	}

	public void showRuneInfo3(GameObject go)
	{
		if(runeIcons[3].sprite != null) {
			bubbles[3].show();
			isShowingBubble = true;
		}
	}

	public void showRuneInfo4(GameObject go)
	{
		if(runeIcons[4].sprite != null) {
			bubbles[4].show();
			isShowingBubble = true;
		}
	}
	#endregion
}
