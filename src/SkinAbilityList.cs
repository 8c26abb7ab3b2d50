/*
 * Shows a vertical list of skin abilities, merging entries with the same target and type into one
 * summed row. Rows are sorted by target and then by type, and extra rows are cloned from the first
 * item, each 0.3 below the one before. Unused rows are pushed back along z instead of being
 * destroyed, and height is set to match the rows shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinAbilityList : UIIcon
{
    
    public List<SkinAbilityDisplay> items = new List<SkinAbilityDisplay>();
    /// <summary>
    /// Working copy that is rebuilt on every setData call.
    /// </summary>
    private List<DinoSkinSkillInfo> data = new List<DinoSkinSkillInfo>();

    public void setData(List<DinoSkinSkillInfo> skillList)
	{
        data.Clear();

        foreach(DinoSkinSkillInfo i in skillList)
        {
            // Matching on target and type means two attack bonuses for the same target become one
            // row with the values added.
            DinoSkinSkillInfo found = data.Find(x => x.target == i.target && x.type == i.type);
            if (found != null)
            {
                found.value += i.value;
            }
            else
            {
                data.Add(new DinoSkinSkillInfo(i));
            }
        }

        data.Sort((a, b) => 
        {
            // Sort key is target plus type × 0.1, e.g. target 2 with type 1 gives 2.1, so rows
            // group by target and then by type.
            float aa = a.target + ((int)a.type) * 0.1f;
            float bb = b.target + ((int)b.type) * 0.1f;
            return aa.CompareTo(bb);
        });

        if (items.Count < data.Count)
        {
            for (int i = items.Count; i < data.Count; i++)
            {
                // The first item acts as the template, so the list must hold at least one item
                // before setData is called.
                Transform nt = GameObject.Instantiate(items[0].transform);
                addChild(nt.GetComponent<UIComponent>());
                items.Add(nt.GetComponent<SkinAbilityDisplay>());
                nt.localPosition = items[i - 1].transform.localPosition
                    + Vector3.down * 0.3f;
            }
        }
        for (int i = 0; i < items.Count; i++)
        {
            
            if(i < data.Count){
                items[i].GetComponent<SkinAbilityDisplay>().setData(data[i]);
                showAnItem(items[i].transform);
            }
            else
            {
                // Rows beyond the data count stay in the list for later reuse.
                hideAnItem(items[i].transform);
            }
        }

        // 0.32 for the first row plus 0.3 for each further row, e.g. 3 rows give 0.92.
        height = 0.32f + 0.3f * (data.Count - 1);
	}

    void hideAnItem(Transform i)
    {
        Vector3 pos = i.localPosition;
        // Moves the row to z = 50 to take it out of view; showAnItem puts it back at z = 0.
        pos.z = 50f;
        i.localPosition = pos;
    }

    void showAnItem(Transform i)
    {
        Vector3 pos = i.localPosition;
        pos.z = 0f;
        i.localPosition = pos;
    }


    
}
