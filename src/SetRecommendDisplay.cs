/*
 * Shows one recommended dino set: three dino portraits with name bubbles, the set's ability icon,
 * name and description, and a button that applies the set as a filter. setItem stores the set and
 * a per-dino availability array, and updateInfo draws from both, greying portraits that are not
 * available. Touching a portrait shows its bubble, and any mouse release hides all bubbles again.
 * Colliders are switched on and off with show and hide so a hidden display takes no touches.
 */
using UnityEngine;

public class SetRecommendDisplay : UIIcon
{

    DatabaseManager dbManager;
    SoulFilterBubble soulFilterBubble;

    [Header("---- Component Handlers ---------------------------")]
    public SpriteRenderer setIcon;

    public SpriteRenderer[] dinoIcons;
    public BoxCollider2D[] colliders;
    public UIIcon[] infoBubbles;
    public TextMeshEx[] infoTexts;
    public TextMeshEx nameLbl;
    public TextMeshEx descLbl;

    public UIButton activateBtn;

    [Header("---- Resources ------------------------------------")]
    public Material spriteDefault;
    public Material spriteGray;
    public Sprite emptySetIcon;

    DinoSetInfoObject setInfo;
    /// <summary>
    /// Per-slot flags from the scroll adder; updateInfo reads the first three entries, one for each
    /// slot of the set.
    /// </summary>
    bool[] available;

    public void initialize(SoulEquipDialog soulEquipDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        soulFilterBubble = soulEquipDialog.soulFilterBubble;
        activateBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "soulEquip", "set", "filter"));

        UIEventListener uie;
        for (int i = 0; i < dinoIcons.Length; i++)
        {
            uie = dinoIcons[i].GetComponent<UIEventListener>();
            // Only touch start is wired here; Update hides the bubbles again on release.
            uie.OnTouchStartDelegateList += onShowInfo;
        }
        uie = activateBtn.GetComponent<UIEventListener>();
        uie.OnTapDelegateList += onActivate;
        uie.OnPressEndDelegateList += onActivate;

        // Starts hidden until the scroll adder shows it.
        hide();
    }

    public void setItem(DinoSetInfoObject setInfo, bool[] available)
    {
        this.setInfo = setInfo;
        // Both values are kept so updateInfo can redraw the same set later.
        this.available = available;
        updateInfo();
    }

    private void updateInfo()
    {
        // Nothing is drawn before setItem has given a set.
        if(setInfo == null)
        {
            return;
        }
        bool notEmpty = false;
        for (int i = 0; i < 3; i++)
        {
            // Each portrait comes from the dino's default skin id padded to five digits, e.g. skin
            // 42 becomes "00042".
            dinoIcons[i].sprite =  Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dbManager.dinoSettings[setInfo.dinoIds[i]].defaultSkinId.ToString("00000"));
            infoTexts[i].setText(dbManager.localeString("dinos", setInfo.dinoIds[i], "name"));
            if (available[i])
            {                
                dinoIcons[i].GetComponent<UIIcon>().cutoffMaterial = spriteDefault;
                // Set when at least one slot is available, which decides whether the activate
                // button is enabled.
                notEmpty = true;
            }
            else
            {
                dinoIcons[i].GetComponent<UIIcon>().cutoffMaterial = spriteGray;
            }
        }
        setIcon.sprite = dbManager.abilitySettings[setInfo.abilityID].icon;
        // Falls back to emptySetIcon when the ability has no icon.
        if (setIcon.sprite == null)
        {
            setIcon.sprite = emptySetIcon;
        }
        nameLbl.setText(dbManager.localeString("abilities", setInfo.abilityID.ToString(), "name"));
        descLbl.setText(dbManager.localeStringWithValue(0, "abilities", setInfo.abilityID.ToString(), "desc"));

        if (notEmpty)
        {
            UIButton.enableLabeledButton(activateBtn, activateBtn.transform.Find("Label").GetComponent<UILabel>(), Color.white);
        }
        else
        {
            UIButton.disableLabeledButton(activateBtn, activateBtn.transform.Find("Label").GetComponent<UILabel>(), new Color(1, 1, 1, 0.5f));
        }

    }

    private void Update()
    {
        // dbManager is null until initialize runs, so this skips frames before setup and while
        // hidden.
        if (dbManager == null || isHiding())
        {
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            hideAllInfoBubble();
        }        
    }

	override public void show()
	{
		// Colliders go on with the display and off again in hide.
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = true;
		}
		base.show();
	}

	override public void hide()
	{
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
		hideAllInfoBubble();
		base.hide();
	}
    
    private void hideAllInfoBubble()
    {
        for (int i = 0; i < infoBubbles.Length; i++)
        {
            infoBubbles[i].hide();
        }
    }

    public void onActivate(GameObject go)
    {
        // Passes the set id to the filter bubble of the dialog given to initialize.
        soulFilterBubble.onSetBtnPressed(setInfo.id);
        return;
    }

    public void onShowInfo(GameObject go)
    {
        // The touched portrait's UIComponent id picks the bubble, so each portrait id must match
        // its bubble's index.
        int i = go.GetComponent<UIComponent>().id;
        infoBubbles[i].show();        
    }

    
}
