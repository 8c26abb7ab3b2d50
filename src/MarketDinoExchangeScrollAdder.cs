/*
 * Builds the exchange list. getData gathers backpack entries typed 1000 to 1999 with a positive
 * amount, largest first. updateInfo grows the pooled rows to match, binds each to an entry and
 * hides the spare ones. Rows are never destroyed, so items.Count only grows and can exceed
 * data.Count; row i always shows data[i].
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketDinoExchangeScrollAdder : UIScrollFieldAdder
{
    private DatabaseManager dbManager;
    private SLGgameManager slgGameManager;
    private MarketDinoExchangePage dinoExchangePage;
    private TextMeshEx hint;

    public Transform dinoExchangeDisplayPrefab;

	/// <summary>
	/// Pool of rows, index-aligned with data up to data.Count.
	/// </summary>
	private List<Transform> items = new List<Transform>();
    private List<ItemInfoObject> data = new List<ItemInfoObject>();

    public void initialize(MarketDinoExchangePage dinoExchangePage)
    {
        dbManager = DatabaseManager.getRuntime();
        slgGameManager = SLGgameManager.getRuntime();
        this.dinoExchangePage = dinoExchangePage;

        // The page must have a child named Hint.
        hint = dinoExchangePage.transform.Find("Hint").GetComponent<TextMeshEx>();

        initializingAdder();
        scrollField.GetComponent<UIEventListener>().OnDragStartDelegateList += hideAllAbilityInfoBubble;
    }

    public override void updateScrollFieldElements() 
    {
    }

	public override void updateInfo()
	{
        getData();

        if(data.Count <= 0)
        {
            hint.setText(dbManager.localeString(new object[]{"dialogs", "market", "noDinoPieces"}));
        }
        else
        {
            hint.setText(string.Empty);
        }

        // New rows are created in index order, which createNewElement relies on when it reads the
        // previous row's position.
        if(items.Count < data.Count)
        {
            for(int i = items.Count; i < data.Count; i++)
            {
                createNewElement(i);
            }
        }

        for(int i = 0; i < items.Count; i++)
        {
            if(i < data.Count)
            {
                items[i].GetComponent<MarketDinoExchangeDisplay>().setData(data[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;
        // Two or fewer rows just fill the view. Otherwise paddings 0.1 and 0.1, row height 1,
        // margins 0.05 and 0.05 and three rows give 0.2 + 3 + 0.3 = 3.5.
        if(data.Count <= 2)
        {
            content.height = scrollField.height;
        }
        else
        {
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * data.Count;
            content.height += (margin.y + margin.w) * data.Count;
        }
    }

    private void getData()
    {
        data.Clear();

        foreach(ItemInfoObject item in dbManager.tribeInfo.backpack)
        {
            if(1000 <= item.type && item.type < 2000 && item.amount > 0)
            {
                data.Add(item);
            }
        }

        // Largest stacks first; List.Sort is not stable, so equal amounts may swap order between
        // refreshes.
        data.Sort((ItemInfoObject x, ItemInfoObject y) => {return y.amount.CompareTo(x.amount);});

        if(slgGameManager.missionTutorialTutor == null)
        {
            return;
        }
        if(dbManager.missionCenter.isMissionTutorialFinished(510))
        {
            return;
        }
    }

    protected override void createNewElement(int i)
    {
        Transform newItem = Instantiate(dinoExchangeDisplayPrefab);

        // Binding to the page lets the row's button and icon reach exchangeDino and the name
        // bubble.
        newItem.GetComponent<MarketDinoExchangeDisplay>().initialize(dinoExchangePage);

        items.Add(newItem);
        content.addChild(newItem.GetComponent<UIIcon>());
        Vector3 tempV = new Vector3(0.02f, 0f, -0.1f);
        float itemHeight = newItem.GetComponent<UIComponent>().height;

        int index = i;

        // The first row sits below the top padding and margin; each later row sits a row height
        // plus both vertical margins under the previous one. With padding 0.1, height 1 and
        // margins 0.05 that gives -0.15, then -1.25.
        if(index == 0)
        {
            tempV.y -= padding.y + margin.y;
        }
        else
        {
            tempV.y = items[i - 1].localPosition.y;
            tempV.y -= itemHeight + margin.w + margin.y;
        }

        newItem.localPosition = tempV;
    }

    /// <summary>
    /// Returns the row showing the given type, or null if no current entry has it; rows past
    /// data.Count are skipped because they hold old data.
    /// </summary>
    public MarketDinoExchangeDisplay getSpecificElement(int type)
    {
        for(int i = 0; i < items.Count; i++)
        {
            if(i < data.Count && data[i].type == type)
            {
                return items[i].GetComponent<MarketDinoExchangeDisplay>();
            }
        }

        return null;
    }

    public void hideAllAbilityInfoBubble(GameObject go, Vector2 delta)
	{
        // Loops only to data.Count, which after updateInfo never exceeds items.Count.
        for(int i = 0; i < data.Count; i++)
        {
            items[i].GetComponent<MarketDinoExchangeDisplay>().dinoAbilityDesc.hideAllInfoBubble();
        }
    }
}
