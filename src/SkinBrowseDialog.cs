/*
 * Lets the player browse a series of dino skins, showing the centred skin's name, ability totals
 * and, when it can be bought, its price or discounted price with a countdown. open moves the
 * chosen skin to the front of the series, maps each skin to the dino that lists it, and resets the
 * scroll. setCenteredSkin then sets the sale state (0 none, 1 for sale, 2 on sale) and redraws.
 * While on sale, Update refreshes the countdown every frame and drops to state 1 once the discount
 * ends. Both buy buttons open the shared purchase dialog.
 */
using UnityEngine;

public class SkinBrowseDialog : UIDialog
{
    DatabaseManager dbManager;
    DinoDialogs dinoDialogs;

	[Header("---- Component Handlers ---------------------------")]
	public TextMeshEx title;
	public SkinBrowserScrollAdder skinBrowserScrollAdder;
	public PageHintBarController pageHint;

	[Header("---- Ability Display ------------------------------")]
	public Transform abilityBGtop;
	public Transform abilityBGmid;
	public Transform abilityLabel;
	public SkinAbilityList abilityList;

	[Header("---- 'For Sale' Display ---------------------------")]
	public UIIcon forSaleDispaly;
	public UIIcon forSaleSoulgem;
	public UILabel forSaleCost;
	public UIButton forSaleBtn;

	[Header("---- 'On Sale' Display ----------------------------")]
	public UIIcon onSaleDisplay;
    public UIIcon onSaleOriginSoulgem;
    public UILabel onSaleOriginCost;
    public UIIcon onSaleOriginBtn;
    public UIIcon onSaleSoulgem;
	public UILabel onSaleCost;
    public UIButton onSaleBtn;
	public UILabel onSaleDiscount;
	public TextMeshEx onSaleTime;
    
    [Header("---- Data -----------------------------------------")]
    public int centeredSkinID = 0;
    public int centeredStaticID = 0;
	public int[] currentSeries;
	public int[] staticIDs;

    /// <summary>
    /// Set only by setCenteredSkin, and changed from 2 to 1 by updateTime when the discount runs
    /// out.
    /// </summary>
    public int currentSalingState = 0; //0: cant buy, 1:for sale, 2:on sale

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

        skinBrowserScrollAdder.initializingAdder(this);

        abilityLabel.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "equipSkin", "totalBuff"));

        onSaleDisplay.transform.Find("PriceOffBG/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "skinBrowser", "onSale"));
        forSaleDispaly.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "skinBrowser", "forSale"));

        UIEventListener uie = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += dinoDialogs.exit.turnOn;
        uie.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
        uie = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += dinoDialogs.back.turnOn;
        uie.OnPressEndDelegateList += dinoDialogs.back.turnOn;

        uie = forSaleDispaly.transform.Find("BuyBtn").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += dinoDialogs.purchaseSkin.turnOn;
        uie.OnPressEndDelegateList += dinoDialogs.purchaseSkin.turnOn;
        uie = onSaleDisplay.transform.Find("BuyBtn").GetComponent<UIEventListener>();
        uie.OnTapDelegateList += dinoDialogs.purchaseSkin.turnOn;
        uie.OnPressEndDelegateList += dinoDialogs.purchaseSkin.turnOn;

        // Starts hidden; open makes the dialog visible.
        hide();
    }


	public void updateInfo()
	{
		skinBrowserScrollAdder.updateInfo();
    }

    private void updateSkinInfo()
    {
        abilityList.setData(dbManager.dinoSkinsStatic[centeredSkinID].skills);

        // The background grows with the ability list: two rows give list height 0.62 and
        // abilityHeight 1.02, so the middle piece is scaled to (1.02 - 0.12) × 100 = 90 on y.
        float abilityHeight = 0.4f + abilityList.height;

        abilityLabel.localPosition = new Vector3(0, abilityHeight - 0.2f, -0.1f);
        abilityList.transform.localPosition = abilityLabel.localPosition + new Vector3(-0.54f, -0.14f, 0);
        abilityBGtop.localPosition = new Vector3(0, abilityHeight - 0.06f, 0);
        abilityBGmid.localPosition = new Vector3(0, abilityHeight * 0.5f, 0);
        abilityBGmid.localScale = new Vector3(150f, (abilityHeight - 0.12f) * 100f, 1f);

        DinoSkinStaticInfoObject s = dbManager.dinoSkinsStatic[centeredSkinID];

        switch (currentSalingState)
        {
            case 0:
                forSaleDispaly.hide();
                onSaleDisplay.hide();
                break;
            case 1:
                forSaleDispaly.show();
                onSaleDisplay.hide();
                forSaleCost.text = s.cost.ToString();
                UILabel.centerWithIcon(forSaleSoulgem, forSaleCost, forSaleBtn.transform.position + Vector3.back * 0.1f, 0.08f);
                break;
            case 2:
                forSaleDispaly.hide();
                onSaleDisplay.show();
                onSaleOriginCost.text = s.cost.ToString();
                UILabel.centerWithIcon(onSaleOriginSoulgem, onSaleOriginCost, onSaleOriginBtn.transform.position + Vector3.back * 0.1f, 0.08f);
                // Discounted price is rounded down, e.g. cost 300 with discount 0.25 gives 225 and
                // the label "25%\nOFF".
                onSaleCost.text = Mathf.FloorToInt(s.cost * (1 - s.discount)).ToString();
                UILabel.centerWithIcon(onSaleSoulgem, onSaleCost, onSaleBtn.transform.position + Vector3.back * 0.1f, 0.08f);
                onSaleDiscount.text = (s.discount * 100).ToString("#") + "%\nOFF";

                // Draws the countdown at once rather than waiting for the next Update.
                updateTime();
                break;
        }
        title.setText(dbManager.localeString("dinos", centeredStaticID.ToString(), "name"));
    }

    private void Update()
    {
        if (isHiding())
        {
            return;
        }
        if (currentSalingState == 2)
        {
            updateTime();
        }
    }

    private void updateTime()
    {
        DinoSkinStaticInfoObject s = dbManager.dinoSkinsStatic[centeredSkinID];
        // The end time and now are used as millisecond values, which is why the difference is
        // scaled by TicksPerMillisecond.
        System.TimeSpan leftTime = new System.TimeSpan((s.discountEndTime - DatabaseManager.now) * System.TimeSpan.TicksPerMillisecond);
        // Once the discount has passed the skin is shown at full price again; the early return
        // skips the countdown text.
        if (s.discountEndTime < DatabaseManager.now)
        {
            currentSalingState = 1;
            updateSkinInfo();
            return;
        }

        // Days counts whole days only, so the day-count text appears from 2 days left; 1 day 20
        // hours uses the full time-left string.
        if(leftTime.Days > 1)
        {
            onSaleTime.setText(string.Format(dbManager.localeString("dialogs", "skinBrowser", "countdown"), leftTime.Days));
        }
        else
        {

            onSaleTime.setText(UILabel.getTimeLeftString(s.discountEndTime - DatabaseManager.now));
        }
    }

	public void open(bool animated, int skinID, int[] series)
	{
        // -1 marks that no skin is centred yet.
        centeredSkinID = -1;
        currentSeries = series;
        
        // skinID must be in series, otherwise FindIndex returns -1 and indexing the array throws.
        // The swap puts the chosen skin at index 0 and changes the caller's array.
        int skinGridId = System.Array.FindIndex(series, (int x) => x == skinID);
        int temp = series[skinGridId];
        series[skinGridId] = series[0];
        series[0] = temp;

        // staticIDs lines up with series index by index, after the swap.
        staticIDs = new int[series.Length];
        for(int i = 0; i < staticIDs.Length; i++){
			staticIDs[i] = findDinoBySkin(series[i]);
		}

		// Resets the scroll before show so updateInfo draws the list from the start.
		skinBrowserScrollAdder.resetScroll();

		show();
		if (animated)
        {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
	}

	/// <summary>
	/// Returns the first dino id from 0 to 999 whose available skins include skinID, or -1 if none
	/// does.
	/// </summary>
	private int findDinoBySkin(int skinID)
	{
		int result = -1;
		for (int i = 0; i < 1000; i++)
		{
			if (!dbManager.dinoSettings.ContainsKey(i))
			{
				continue;
			}
			if (dbManager.dinoSettings[i].availableSkinIdList.FindIndex(x => x == skinID) >= 0)
			{
				result = i;
                break;
			}
		}
		return result;
	}

    public void close()
    {
        hide();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    public override void hide()
    {
        pageHint.hide();
        forSaleDispaly.hide();
        onSaleDisplay.hide();
        base.hide();
    }

    public void setCenteredSkin(int centeredSkinID, int centeredStaticID)
    {
        this.centeredSkinID = centeredSkinID;
        this.centeredStaticID = centeredStaticID;
        DinoSkinStaticInfoObject s = dbManager.dinoSkinsStatic[centeredSkinID];
        currentSalingState = 0;
        // An owned skin keeps state 0, so neither price panel appears.
        if (dbManager.possessDinoSkinsList.Contains(centeredSkinID))
        {
        }
        else if(s.cost > 0 && s.sellEndTime > DatabaseManager.now)
        {
            currentSalingState = 1;
            if(s.discount > 0 && s.discountEndTime > DatabaseManager.now)
            {
                currentSalingState = 2;
            }
        }
        updateSkinInfo();
    }
}
