/*
 * Builds a scrolling list of recommended dino sets for the soul equip dialog. updateInfo scores
 * every set in the database table, keeps sets scoring 0 or more in descending score order, creates
 * display items on demand, and fills or hides them. A set whose target type differs from the
 * dialog's scores -1 and drops out. Otherwise each of its dinos in the same evolution group as one
 * of the dialog's target souls scores 1.1, each other dino the tribe holds in an equipable form
 * scores 1.0, and dinos the tribe lacks score nothing and are marked unavailable. Items are only
 * ever added, never destroyed, so extra ones are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetRecommendScrollAdder : UIScrollFieldAdder
{
    DatabaseManager dbManager;

    SoulEquipDialog soulEquipDialog;
    
    List<DinoSetScore> setList = new List<DinoSetScore>();
    List<Transform> items = new List<Transform>();
    public Transform setDisplayPrefab;
    
    public void initializingAdder(SoulEquipDialog soulEquipDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.soulEquipDialog = soulEquipDialog;
        base.initializingAdder();
    }

    /// <summary>
    /// Intentionally empty; all layout work happens in updateInfo and createNewElement.
    /// </summary>
    public override void updateScrollFieldElements() { }

    public override void updateInfo()
    {
        getSetList();
        // Missing items are created in index order so createNewElement can place each below the
        // previous one.
        if (items.Count < setList.Count)
        {
            for (int i = items.Count; i < setList.Count; i++)
            {
                createNewElement(i);
            }
        }
        for (int i = 0; i < items.Count; i++)
        {
            if (i < setList.Count)
            {
                items[i].GetComponent<SetRecommendDisplay>().setItem(setList[i].data, setList[i].available);
                items[i].GetComponent<UIComponent>().show();
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;
        // Three sets or fewer fill the visible field. With more, height is padding plus 1.06 per
        // set plus both margins per set; for 5 sets that is padding.y + padding.w + 5.3 + 5 ×
        // (margin.y + margin.w).
        if (setList.Count <= 3)
        {
            content.height = scrollField.height;
        }
        else
        {
            content.height = padding.y + padding.w;
            content.height += 1.06f * setList.Count;
            content.height += (margin.y + margin.w) * setList.Count;
        }


    }
    private void getSetList()
    {
		setList.Clear();

        List<DinoSetScore> allSet = new List<DinoSetScore>();

        foreach (var a in dbManager.dinoSetTable)
        {
            allSet.Add(score(a.Value));
        }

        // Sorts highest score first by comparing y to x.
        allSet.Sort((DinoSetScore x, DinoSetScore y) =>
         {
             return y.score.CompareTo(x.score);
         });

        for (int i = 0; i < allSet.Count; i++)
        {
            // Mismatched target types carry -1 and are left out here.
            if(allSet[i].score >= 0){
                setList.Add(allSet[i]);
            }
        }
    }

    public class DinoSetScore
    {
        public DinoSetInfoObject data;
        public float score;
        public bool[] available;
        public DinoSetScore(DinoSetInfoObject data, float score, bool[] available)
        {
            this.data = data;
            this.score = score;
            this.available = available;
        }
    }

	private DinoSetScore score(DinoSetInfoObject s)
    {
        // All slots start available; only dinos the tribe lacks get marked false below.
        DinoSetScore result = new DinoSetScore(s, -1, new bool[] { true, true, true });
        if (s.targetType != soulEquipDialog.targetType)
        {
            return result;
        }
        List<int> targetStaticID = soulEquipDialog.targetSoulStaticIDs;

        List<int> notEquipped = new List<int>();
        notEquipped.AddRange(s.dinoIds);
        // Walks backwards so RemoveAt does not skip the next entry.
        for (int i = notEquipped.Count - 1; i >= 0; i--)
        {
            for (int obj = 0; obj < targetStaticID.Count; obj++)
            {
                if (Dino.isSameEvoGroup(targetStaticID[obj], notEquipped[i], dbManager))
                {
                    notEquipped.RemoveAt(i);
                    break;
                }
            }
        }

        // Example: a set of three where one dino matches a target soul gives (3 - 2) × 1.1 = 1.1
        // here.
        result.score = (3 - notEquipped.Count) * 1.1f;

        for (int i = notEquipped.Count - 1; i >= 0; i--)
        {
            // Counts as possessed when any tribe dino in the same evolution group can be equipped
            // according to the dialog.
            bool possess = (dbManager.tribeInfo.dinos.FindIndex(x => Dino.isSameEvoGroup(x.staticDataID, notEquipped[i], dbManager) && soulEquipDialog.isEquipable(x)) >= 0);
            if (!possess)
            {
                // The slot is found by dino id in the set's own order, so the flag lines up with
                // the portrait drawn for that slot.
                result.available[System.Array.FindIndex(s.dinoIds, x => x == notEquipped[i])] = false;
                notEquipped.RemoveAt(i);
            }
        }

        // Continuing the example: if one of the two remaining dinos is possessed, the total
        // becomes 1.1 + 1.0 = 2.1, and the other slot is unavailable.
        result.score += notEquipped.Count * 1.0f;


        return result;

    }

    protected override void createNewElement(int i)
    {
        Transform nt = GameObject.Instantiate(setDisplayPrefab);
        nt.GetComponent<SetRecommendDisplay>().initialize(soulEquipDialog);
        items.Add(nt);
        content.addChild(nt.GetComponent<UIComponent>());

        // Items sit 0.1 in front of the content along z.
        Vector3 addPos = new Vector3(0, 0, -0.1f);
        float itemHeight = 1.06f;
        if (i == 0)
        {
            addPos.y = padding.y + margin.y;
        }
        else
        {
            // Each item goes one item height plus both margins below the previous one, so items[i
            // - 1] must already exist.
            addPos.y = items[i - 1].localPosition.y;
            addPos.y -= (itemHeight + margin.w + margin.y);
        }

        nt.localPosition = addPos;
    }
}
