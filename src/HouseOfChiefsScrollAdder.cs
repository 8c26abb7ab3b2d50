/*
 * Lays out the rows of the honour hall list for whichever page setInfoPage last chose: boost
 * targets or the player's own boost log. updateInfo creates rows only when the list outgrows the
 * pool, fills each row and stacks it below the one before, hides the rest, and sizes the scroll
 * content to the last shown row. On the target page, rows get clan, friend and suggested headers,
 * and all rows are hidden once no boosts are left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HouseOfChiefsScrollAdder : UIScrollFieldAdder
{
	public GameObject houseOfChiefsMemberDisplayPrefab;
	
	private DatabaseManager dbManager;

	private HouseOfChiefsDialog houseOfChiefsDialog;

	private HouseOfChiefsDialog.PageType pageType;

	/// <summary>
	/// The row pool grows to the largest count seen and never shrinks. Rows it does not need are
	/// hidden.
	/// </summary>
	private List<Transform> items = new List<Transform> ();

	public void initializingAdder(HouseOfChiefsDialog houseOfChiefsDialog)
	{
		dbManager = DatabaseManager.getRuntime ();

		this.houseOfChiefsDialog = houseOfChiefsDialog;

		base.initializingAdder ();
	}

	public override void updateInfo()
	{
		// The count comes from the list for the current page, so setInfoPage must be called first.
		int count = pageType == HouseOfChiefsDialog.PageType.Assistance ? dbManager.hocAssistanceList.Count : dbManager.hocMyAssistedLogList.Count;

		// Create objects in need
		while (items.Count < count)
		{
			createNewElement (items.Count);
		}
		
		// Each header appears only above the first row of its group, so grouping is right only
		// when each group lies together in the list.
		bool needFriend = true;
		bool needClanMan = true;
		bool needNoRelation = true;
		
		float height = 0;
		
		//Hide those without content
		for (int i = 0; i < items.Count; i++)
		{
			if (i < count)
			{
				if(pageType == HouseOfChiefsDialog.PageType.Assistance)
				{
					// Limit to show the assistant
					if(dbManager.tribeInfo.hocMemberInfo.assistanceNum < dbManager.assistanceNumLimit)
					{
						bool showCategory = false;
						string categoryText = string.Empty;

						//prepare the sorting category
						if (dbManager.hocAssistanceList[i].clansMan && needClanMan)
						{
							showCategory = true;
							categoryText = dbManager.localeString (new object[]{"dialogs", "chat", "bandTag"});

							needClanMan = false;
						}
						else if (dbManager.hocAssistanceList[i].friend && !dbManager.hocAssistanceList[i].clansMan && needFriend)
						{
							showCategory = true;
							categoryText = dbManager.localeString (new object[]{"dialogs", "friendList", "friend"});

							needFriend = false;
						}
						else if (!dbManager.hocAssistanceList[i].friend && !dbManager.hocAssistanceList[i].clansMan && needNoRelation)
						{
							showCategory = true;
							categoryText = dbManager.localeString (new object[]{"dialogs", "friendList", "recommand"});

							needNoRelation = false;
						}

						items[i].GetComponent<HouseOfChiefsScrollDisplay>().setInfo(dbManager.hocAssistanceList[i]);
						
						setItemPosition(i, showCategory, categoryText);
						
						// Tracks the bottom edge of the last row shown.
						height = items[i].localPosition.y - items[i].GetComponent<UIComponent>().height;
						showAnItem(items[i]);
					}
					else
					{
						// With no boosts left, every row is hidden but still positioned, because
						// each row's position is taken from the row before it.
						setItemPosition(i, false, string.Empty);
						hideAnItem (items[i]);
					}
				}
				else // (pageType == PageType.AssistedLog)
				{
					// Progress to show messages
					items[i].GetComponent<HouseOfChiefsScrollDisplay>().setInfo(dbManager.hocMyAssistedLogList[i]);

					setItemPosition(i, false, string.Empty);
					
					height = items[i].localPosition.y - items[i].GetComponent<UIComponent>().height;
					showAnItem(items[i]);
				}
			}
			else
			{
				setItemPosition(i, false, string.Empty);
				hideAnItem (items[i]);
			}
		}
		
		this.content.width = scrollField.width;
		// Content is never shorter than the visible field. With no rows shown it equals the field
		// height.
		this.content.height = Mathf.Max(Mathf.Abs(height), scrollField.height);
	}

	public void setInfoPage(HouseOfChiefsDialog.PageType pageType)
	{
		this.pageType = pageType;
	}

	protected override void createNewElement(int i)
	{
		GameObject member = UnityEngine.Object.Instantiate(houseOfChiefsMemberDisplayPrefab);
		
		member.GetComponent<HouseOfChiefsScrollDisplay>().initialize (houseOfChiefsDialog);
		
		items.Add (member.transform);
		content.addChild (member.GetComponent<UIComponent>());
	}

	private void setItemPosition(int i, bool showCategory, string categoryText)
	{
		Vector3 newPos = new Vector3 (0, 0, -0.01f);
		
		float height = items[i].GetComponent<UIComponent>().height;
		
		// Example: padding.y 0.1 and margin.y 0.05 put row 0 at -0.15. A row of height 1 with
		// margin.w 0.05 then sits at -0.15 - 1.1 = -1.25. The step uses this row's height, not the
		// previous row's.
		if (i == 0)
		{
			newPos.y = -(padding.y + margin.y);
		}
		else
		{
			newPos.y = items[i - 1].localPosition.y;
			newPos.y -= height + margin.w + margin.y;
		}

		HouseOfChiefsScrollDisplay scrollDisplay = items [i].GetComponent<HouseOfChiefsScrollDisplay> ();

		if (showCategory)
		{
			// A header pushes the row further down by the header's own offset plus 0.05.
			newPos.y -= scrollDisplay.categoryText.transform.localPosition.y + 0.05f;
			
			scrollDisplay.categoryText.GetComponent<UIComponent>().show();
			
			scrollDisplay.categoryText.setText(categoryText);
		}
		else
		{
			scrollDisplay.categoryText.GetComponent<UIComponent>().hide();
		}
		
		items[i].localPosition = newPos;
	}
}
