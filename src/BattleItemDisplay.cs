/*
 * Shows three battle item slots. Touching a slot's icon opens that slot's info bubble, and Update
 * closes all bubbles on the next mouse button release. show expects at least three IDs. isHiding
 * stops Update from acting while the whole display is hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class BattleItemDisplay : MonoBehaviour
{
	DatabaseManager dbManager;
	bool isHiding = false;
	bool isShowingBubble = false;

	// Resources
	public Sprite lockIcon;
	public Sprite emptyIcon;

	// Components
	SpriteRenderer[] itemIcons = new SpriteRenderer[3];
	UIIcon[] bubbles = new UIIcon[3];
	TextMeshEx[] infos = new TextMeshEx[3];
	
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		for(int i=0; i<3; i++)
		{
			// Children must be named Slot0 to Slot2 and ItemInfo0 to ItemInfo2, each bubble with a
			// Desc child. The "0" format gives single digits.
			itemIcons[i] = transform.Find("Slot"+i.ToString("0")).GetComponent<SpriteRenderer>();
			bubbles[i] = transform.Find("ItemInfo"+i.ToString("0")).GetComponent<UIIcon>();
			infos[i] = bubbles[i].transform.Find("Desc").GetComponent<TextMeshEx>();
		}
		itemIcons[0].GetComponent<UIEventListener>().OnTouchStartDelegateList += showItemInfo0;
		itemIcons[1].GetComponent<UIEventListener>().OnTouchStartDelegateList += showItemInfo1;
		itemIcons[2].GetComponent<UIEventListener>().OnTouchStartDelegateList += showItemInfo2;
		hide();
	}
	
	void Update()
	{
		if(!isHiding && isShowingBubble)
		{
			// Bubbles open on touch start, so a bubble stays up only until the button is released.
			if(Input.GetMouseButtonUp(0))
			{
				hideAllInfoBubbles();
			}
		}
	}

	/// <summary>
	/// -2 means locked and shows the lock icon at half scale. -1 means empty. Any other ID shows
	/// the item's icon and sets its bubble text.
	/// </summary>
	public void show(List<int> itemIDs)
	{
		for(int i=0; i<3; i++)
		{
			if(itemIDs[i] == -2)
			{
				itemIcons[i].sprite = lockIcon;
			}
			else if(itemIDs[i] == -1)
			{
				itemIcons[i].sprite = emptyIcon;
			}
			else
			{
				itemIcons[i].sprite = dbManager.getItemIcon(itemIDs[i]);
				infos[i].setText(dbManager.getItemDesc(itemIDs[i]));
			}
			// Only IDs above 0 enable the collider, so locked, empty and ID 0 slots cannot open a
			// bubble.
			itemIcons[i].GetComponent<BoxCollider2D>().enabled = itemIDs[i] > 0;
			itemIcons[i].transform.localScale = itemIDs[i] >=-1 ? Vector3.one : new Vector3(0.5f, 0.5f, 1f);
			itemIcons[i].enabled = true;
		}
		
		isHiding = false;
	}
	
	public void hideAllInfoBubbles()
	{
		for(int i=0; i<3; i++)
		{
			bubbles[i].hide();
		}
		isShowingBubble = false;
	}
	/// <summary>
	/// The colliders are disabled too, so hidden slots ignore touches until show runs again.
	/// </summary>
	public void hide()
	{
		hideAllInfoBubbles();
		for(int i=0; i<3; i++)
		{
			itemIcons[i].enabled = false;
			itemIcons[i].GetComponent<BoxCollider2D>().enabled = false;
		}
		isHiding = true;
	}

	#region Show Item Info
	public void showItemInfo0(GameObject go)
	{
		bubbles[0].show();
		isShowingBubble = true;
	}

	public void showItemInfo1(GameObject go)
	{
		bubbles[1].show();
		isShowingBubble = true;
	}

	public void showItemInfo2(GameObject go)
	{
		bubbles[2].show();
		isShowingBubble = true;
	}
	#endregion
}
