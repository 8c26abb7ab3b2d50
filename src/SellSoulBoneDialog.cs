/*
 * Runs the soul bone selling screen: the player filters a scrolling list by name and by position,
 * picks bones, and sees the running sale price before confirming. open resets every filter, the
 * selection and the price, then show redraws the price label and the scroll list. Taps on list
 * entries come back through selectSoulBone, which keeps selectedSoulBoneInList and salePrice in
 * step. The name filter and the position filter both write into the shared soulBoneFilter, which
 * the scroll adder reads when it redraws. After a sale, updateSaleResult empties the selection and
 * zeroes the price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SellSoulBoneDialog : UIDialog
{
    
    DatabaseManager dbManager;
    DinoDialogs dinoDialogs;
    
    [Header("---- Soul Bone List Component handlers --------------------------------")]
    public SellSoulBoneScrollAdder soulBoneScrollAdder;
    public SoulBoneSelectBubble soulBoneSelectBubble;
    [Header("---- Soul Bone List Position Filter Component handlers --------------------------------")]
    public UIIcon soulBonePositionFilterBar;
    public UIIcon[] soulBonePositionFilterIcons;    
    public UIIcon[] soulBonePositionFilterSelectedIcons;
    public TextMesh[] soulBonePositionFilterTexts;

    [Header("---- Soul Bone Set Info Component handlers --------------------------------")]    
    public TextMeshEx salePriceLabel;
    public int salePrice = 0;

    /// <summary>
    /// Bones picked for sale; salePrice always holds the summed getSalePrice of these entries.
    /// </summary>
    public List<SoulBoneInfoObject> selectedSoulBoneInList = new List<SoulBoneInfoObject>();
    public SoulBoneName soulBoneNameFilter = SoulBoneName.All;
    public SoulBoneFilter soulBoneFilter = new SoulBoneFilter();
    /// <summary>
    /// Also used as an index into the position icon and text arrays, so any nonzero value must be a
    /// valid index there.
    /// </summary>
    int soulBonePositionFilter = 0;         // Filter is not applied if it is '0'

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();        
        dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
                
        transform.Find("SellButton/Label").GetComponent<TextMeshEx>().setText(
            dbManager.localeString("dialogs", "sell"));

        transform.Find("TypeButton/Label").GetComponent<TextMeshEx>().setText(
            dbManager.localeString("dialogs", "soulBone", "nameFilter"));

        soulBoneScrollAdder.initializingAdder(this);
        soulBoneSelectBubble.initialize();

        UIEventListener uie;
        // Index 0 of the position icons gets no listeners; only indices 1 and up act as position
        // buttons.
        for (int i = 1; i < soulBonePositionFilterIcons.Length; i++)
        {            
            uie = soulBonePositionFilterIcons[i].GetComponent<UIEventListener>();
            uie.OnTapDelegateList += selectSoulBonePositionByBar;
            uie.OnPressEndDelegateList += selectSoulBonePositionByBar;
        }

        uie = transform.Find("SellButton").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += onSell;
        uie.OnPressEndDelegateList += onSell;

        uie = transform.Find("TypeButton").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += showFilter;
        uie.OnPressEndDelegateList += showFilter;

        uie = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        // Back and cancel buttons call straight into the shared DinoDialogs switches rather than
        // handling anything here.
        uie.OnTapDelegateList += dinoDialogs.back.turnOn;
        uie.OnPressEndDelegateList += dinoDialogs.back.turnOn;

        uie = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += dinoDialogs.goBackToArenaZoo.turnOn;
        uie.OnPressEndDelegateList += dinoDialogs.goBackToArenaZoo.turnOn;
        
        // The dialog starts hidden; open is the call that makes it visible.
        hide();
    }
    
    public void open(bool animated)
    {
        soulBoneNameFilter = SoulBoneName.All;
        soulBonePositionFilter = 0;
        // The filter is rebuilt from scratch on each open, so settings from a previous visit never
        // carry over.
        soulBoneFilter.resetFilter();
        soulBoneFilter.addEquipped(2);
        soulBoneFilter.addLocked(2);            
        resetSoulBonePostionFilter();
        // Selection and price are cleared together so the label shown by show starts at 0.
        selectedSoulBoneInList.Clear();
        salePrice = 0;

        show();
        if (animated)
        {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    void updateInfo()
    {      
        salePriceLabel.setText(salePrice.ToString());
        soulBoneScrollAdder.updateInfo();        
    }

    public override void show()
    {
        updateInfo();
        for (int i = 1; i < soulBonePositionFilterIcons.Length; i++)
        {
            soulBonePositionFilterIcons[i].show();
        }

        base.show();
    }    

    private void showFilter(GameObject go)
    {       
        // The camera filter is placed just behind the bubble (0.1 further along z) while the name
        // picker is open.
        StartCoroutine(showFilterAnim());
        CameraControl.getRuntime().showFilter(soulBoneSelectBubble.transform.position.z + 0.1f);
    }

    private IEnumerator showFilterAnim()
    {
        // Waits until the bubble closes; its callback stores the picked name into
        // soulBoneNameFilter before the filter is rebuilt below.
        yield return StartCoroutine(soulBoneSelectBubble.open(
            soulBoneNameFilter, delegate (SoulBoneName x) { soulBoneNameFilter = x; }));

        // Clears only the name part, so the position filter stays as it was.
        soulBoneFilter.resetNameFilter();
        soulBoneFilter.add(soulBoneNameFilter);

        updateInfo();
        // Restores the camera filter depth once the picker is done.
        CameraControl.getRuntime().showFilter(-5f);        
    }    

    public void selectSoulBone(SoulBoneInfoObject data, bool isAdd)
    {
        // When isAdd is false the bone is appended and its price added; when true the entry with
        // the same soulBoneID is removed and its price subtracted. A bone that is not in the list
        // leaves the price unchanged.
        if (isAdd == false)
        {            
            selectedSoulBoneInList.Add(data) ;
            int amountToAdd = SoulBoneInfoObject.getSalePrice(data.level, data.star);
            salePrice += amountToAdd;
            salePriceLabel.setText(salePrice.ToString());
        }
        else
        {
            SoulBoneInfoObject found = selectedSoulBoneInList.Find(x => x.soulBoneID == data.soulBoneID);
            if (found != null)
            {   
                selectedSoulBoneInList.Remove(found);
                // Uses the stored entry's level and star, so the amount subtracted matches what
                // was added for it.
                int amountToSubtract = -SoulBoneInfoObject.getSalePrice(found.level, found.star);
                salePrice += amountToSubtract;
                salePriceLabel.setText(salePrice.ToString());
            }
        }
    }
    
    /// <summary>
    /// Acts as a toggle across the bar. From 0, tapping icon 3 sets the filter to 3 and highlights
    /// it; tapping 3 again unhighlights it and sets 0; tapping 5 while 3 is active unhighlights 3
    /// and highlights 5.
    /// </summary>
    public void selectSoulBonePositionByBar(GameObject go)
    {
        if (soulBonePositionFilter > 0)
        {
            // The current highlight is cleared before the value changes, because
            // hideSelectedSoulBonePositionIcon reads soulBonePositionFilter to find which icon to
            // hide.
            hideSelectedSoulBonePositionIcon();
            int iconId = go.GetComponent<UIIcon>().id;

            if (soulBonePositionFilter == iconId)
            {
                soulBonePositionFilter = 0;
            }
            else
            {
                soulBonePositionFilter = iconId;
                showSelectedSoulBonePositionIcon();
            }
        }
        else
        {
            int iconId = go.GetComponent<UIIcon>().id;
            soulBonePositionFilter = iconId;
            showSelectedSoulBonePositionIcon();
        }
                
        // The new value, including 0 after a toggle off, is passed to the shared filter before the
        // list refresh.
        soulBoneFilter.add(soulBonePositionFilter);
        // Refreshes only the list; the price label is unaffected by filtering.
        soulBoneScrollAdder.updateInfo();        
    }    

    /// <summary>
    /// Does nothing while no position is selected.
    /// </summary>
    void showSelectedSoulBonePositionIcon()
    {
        if (soulBonePositionFilter > 0)
        {
            soulBonePositionFilterSelectedIcons[soulBonePositionFilter].show();
            soulBonePositionFilterTexts[soulBonePositionFilter].color = setSoulBonePositionFilterTextColor(true);
        }
    }

    void hideSelectedSoulBonePositionIcon()
    {
        if (soulBonePositionFilter > 0)
        {
            soulBonePositionFilterSelectedIcons[soulBonePositionFilter].hide();
            soulBonePositionFilterTexts[soulBonePositionFilter].color = setSoulBonePositionFilterTextColor(false);
        }
        else
        {
            // With no position selected there is no single icon to hide, so every highlight is
            // cleared instead.
            resetSoulBonePostionFilter();
        }
    }

    /// <summary>
    /// Clears the value and greys out every position label from index 1 up, matching the icons that
    /// have listeners.
    /// </summary>
    void resetSoulBonePostionFilter()
    {
        soulBonePositionFilter = 0;
        for (int i = 1; i < soulBonePositionFilterSelectedIcons.Length; i++)
        {
            soulBonePositionFilterSelectedIcons[i].hide();
            soulBonePositionFilterTexts[i].color = setSoulBonePositionFilterTextColor(false);
        }
    }

    void onSell(GameObject go)
    {
        // Selling is ignored while nothing is selected; otherwise the shared sell dialog takes
        // over.
        if (selectedSoulBoneInList.Count <= 0)
        {
            return;
        }
        else
        {
            dinoDialogs.sell.turnOn();
        }
    }

    /// <summary>
    /// Called once a sale is done: the sold bones leave the selection and the list is redrawn.
    /// </summary>
    public void updateSaleResult()
    {
        selectedSoulBoneInList.Clear();
        salePrice = 0;
        updateInfo();
    }
    
    /// <summary>
    /// Returns the label colour for a selected or unselected position, with channel values given on
    /// a 0–255 scale and divided by 255.
    /// </summary>
    Color setSoulBonePositionFilterTextColor(bool isSelected = false)
    {
        Color textColor;

        if (isSelected)
        {
            textColor = new Color(45.0f / 255.0f, 255.0f / 255.0f, 164.0f / 255.0f);
        }
        else
        {
            textColor = new Color(133.0f / 255.0f, 133.0f / 255.0f, 133.0f / 255.0f);
        }

        return textColor;
    }
    
    public override void hide()
    {
        // Also closes the filter bar and name bubble so they do not stay visible over other
        // dialogs.
        soulBonePositionFilterBar.hide();
        soulBoneSelectBubble.hide();
        base.hide();
    }
}
