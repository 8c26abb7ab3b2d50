/*
 * Fills the guild hall member list with GuildMemberDisplay rows sorted, highest first, by the
 * figure the current type selects. Rows are pooled in items: new ones are created only when
 * members outnumber them, existing ones are reused, and surplus ones are hidden instead of
 * destroyed. initializingAdder must run before updateInfo, and setDisplayShowType changes the sort
 * key and rebuilds. The content area is then resized to fit the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildMemberScrollAdder : UIScrollFieldAdder
{
    private DatabaseManager dbManager;
    private GuildHallDialog guildHallDialog;

    public Transform guildMemberDisplayPrefab;
    /// <summary>
    /// Kept in creation order; each row's position is computed from the row before it.
    /// </summary>
    private List<Transform> items = new List<Transform>();

    private GuildMemberDisplay.Type type;

    public void initializingAdder(GuildHallDialog guildHallDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.guildHallDialog = guildHallDialog;
        base.initializingAdder();
    }

    public override void updateScrollFieldElements()
    {

    }

    public override void updateInfo()
    {
        // A copy, so sorting does not reorder dbManager.guildDetail.members.
        List<GuildMemberInfoObject> finalZone = new List<GuildMemberInfoObject>(dbManager.guildDetail.members);

        switch (type)
        {
            case GuildMemberDisplay.Type.GuilExp:
                // y is compared with x, so the order is descending: devotes 50, 300 and 120 list
                // as 300, 120, 50.
                finalZone.Sort(delegate (GuildMemberInfoObject x, GuildMemberInfoObject y) { return (y.battleExpDevote + 1).CompareTo(x.battleExpDevote + 1); });
                break;
            case GuildMemberDisplay.Type.GuildSkillExp:
                finalZone.Sort(delegate (GuildMemberInfoObject x, GuildMemberInfoObject y) { return (y.skillExpDevote + 1).CompareTo(x.skillExpDevote + 1); });
                break;
            case GuildMemberDisplay.Type.GuilPVPRank:
                finalZone.Sort(delegate (GuildMemberInfoObject x, GuildMemberInfoObject y) { return (y.rank + 1).CompareTo(x.rank + 1); });
                break;
        }

        // Existing rows get the new type here; rows created below receive it in createNewElement.
        for (int i = 0; i < items.Count; ++i)
        {
            items[i].GetComponent<GuildMemberDisplay>().setDisplayIcon(type);
        }

        if (items.Count < finalZone.Count)
        {
            for (int i = items.Count; i < finalZone.Count; ++ i)
            {
                createNewElement(i);
            }
        }

        // Surplus rows are hidden, not removed: going from 10 members to 7 hides rows 7 to 9.
        for (int i = 0; i < items.Count; ++i)
        {
            if (i < finalZone.Count)
            {
                items[i].GetComponent<GuildMemberDisplay>().setItem(finalZone[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        //---------------------
        // Resize content
        //---------------------
        content.width = scrollField.width;
        // Three or fewer rows simply fill the scroll field's height.
        if (finalZone.Count <= 3) 
        {
            content.height = scrollField.height;
            return;
        }

        // Height is top plus bottom padding plus each row's height and vertical margins. With
        // padding 10/10, rows of 80 and margins 5/5, five rows give 20 + 400 + 50 = 470. It uses
        // items[0]'s height for every row.
        content.height = padding.y + padding.w;
        content.height += items[0].GetComponent<UIComponent>().height * finalZone.Count;
        content.height += (margin.y + margin.w) * finalZone.Count;
    }

    override protected void createNewElement(int i)
    {
        //------------------------
        // Instantiate new object
        //------------------------
        Transform item = GameObject.Instantiate(guildMemberDisplayPrefab);
        // initialize has to run before the row is shown or given data.
        item.GetComponent<GuildMemberDisplay>().initialize(guildHallDialog);
        item.GetComponent<GuildMemberDisplay>().setDisplayIcon(type);
        items.Add(item);
        content.addChild(item.GetComponent<UIIcon>());

        //------------------------
        // Proper Positioning
        //------------------------

        Vector3 localPosition = new Vector3(2.9f, 0, -0.1f);
        float height          = item.GetComponent<UIComponent>().height;
        // The first row's centre sits at -padding.y - margin.y - height/2, and later rows step
        // down by height + margin.y + margin.w. With padding.y 10, margins 5/5 and height 80, the
        // rows sit at -55, -145 and so on.
        if (i == 0)
        {
            localPosition.y = -padding.y - (margin.y + height / 2);
        }
        else
        {
            localPosition.y = items[i - 1].localPosition.y;
            localPosition.y = localPosition.y - height - (margin.y + margin.w);
        }
        
        item.localPosition = localPosition;
    }

    public void setDisplayShowType(GuildMemberDisplay.Type type)
    {
        // Stores the key first, because updateInfo sorts by it.
        this.type = type;
        updateInfo();
    }
}
