/*
 * Drives the PvP screen that previews one opponent before the player attacks, skips to another
 * opponent or leaves. initialize must run first. It pins the anchor groups to the window corners,
 * caches child components, creates the minimap, sets localized text, wires the buttons to the
 * pvpDialogs triggers and the info-bubble handlers, and then hides the dialog.
 * setOpponentTribalManager supplies the opponent's houses for the minimap, so it should be called
 * before show. Each show runs updateInfo, which reads enemy and mode data from DatabaseManager.
 * While visible, Update runs a countdown and turns on the abort trigger once it reaches zero.
 */
using UnityEngine;
using System;

public class PvPOpponentSelectDialog : UIDialog {

    private DatabaseManager dbManager;
    private PvPDialogs pvpDialogs;

    private UILabel coin;
    private UILabel exp;
    private UILabel stone;
    private UILabel wood;
    private UILabel rank;
    /// <summary>
    /// Public, but initialize overwrites it with the Top/Countdown child, so any value set in the
    /// inspector is replaced.
    /// </summary>
    public TextMeshEx timeoutLabel;
    private PvPGuildInfoDisplay guildInfo;
    private TextMesh opponentRank;

    /// <summary>
    /// Created in initialize from a Resources prefab and only populated by updateInfo when
    /// tribalManager has been set.
    /// </summary>
    public HouseMiniMapIconCreater miniMap { get; private set; }
    public UIIcon TrophyGroup;
    public UIIcon enemyInfoGroup;
    private SpriteRenderer enemyHeadFB;
    private SpriteRenderer enemyHeadTotem;
    private SpriteRenderer countryMark;
    private SpriteRenderer realCountryMark;
    private TextMeshEx nameLabel;
    private TextMeshEx levelLabel;

    public UIButton attackBtn;
    public UIButton refreshBtn;
    public UIButton exitBtn;

    private UIIcon refreshBtnCoinIcon;
    private UIIcon refreshBtnSoulgemIcon;

    private UIButton infoBtn;
    private UIIcon infoBubble;
    public UIButton infoCancelBtn;
    public UIIcon infoCoin;
    public UIIcon infoRank;
    public UIIcon infoStone;
    public UIIcon infoWood;
    public UIIcon infoExp;
    public UIIcon enemyInfo;
    public UIIcon investigateTitleBarLeft;
    public UIIcon investigateTitleBarRight;
    public SpriteRenderer buffAtk;
    public SpriteRenderer buffHp;

    public UIIcon investigateRaidPanel;
    public UIIcon investigateRankPanel;
    public UILabel resourceLabel;
    public UILabel resourceRankLabel;
    public NumberAddAnimation resourceRaidCoin;
    public NumberAddAnimation resourceRaidSoulgem;
    public NumberAddAnimation resourceRankSoulgem;
    

    public Sprite buffAtkOff;
    public Sprite buffHpOff;
    public Sprite buffAtkOn;
    public Sprite buffHpOn;

    /// <summary>
    /// Opponent's tribal manager, used only for the minimap. It stays null until
    /// setOpponentTribalManager is called, and updateInfo skips the minimap while it is null.
    /// </summary>
    private TribalManager tribalManager;
    #region Initialize
    public void initialize(WindowManager windowManager)
    {
        dbManager = DatabaseManager.getRuntime();
        pvpDialogs = transform.parent.GetComponent<PvPDialogs>();

        // Four groups get the matching window anchor position shifted 0.1 along -z. Top is instead
        // shifted 0.4 down, with no z change.
        transform.Find("Left").transform.position = windowManager.topLeft.position  + Vector3.back * 0.1f;
        transform.Find("Right").transform.position = windowManager.topRight.position + Vector3.back * 0.1f;
        transform.Find("Top").transform.position = windowManager.top.position + new Vector3(0, -0.4f, 0);
        transform.Find("BottomLeft").transform.position = windowManager.bottomLeft.position + Vector3.back * 0.1f;
        transform.Find("BottomRight").transform.position = windowManager.bottomRight.position + Vector3.back * 0.1f;


        // These lookups depend on the inspector-assigned info icons having children with exactly
        // these names.
        coin = infoCoin.transform.Find("Coin").GetComponent<UILabel>();
        rank = infoRank.transform.Find("Rank").GetComponent<UILabel>();
        stone = infoStone.transform.Find("Stone").GetComponent<UILabel>();
        wood = infoWood.transform.Find("Wood").GetComponent<UILabel>();
        exp = infoExp.transform.Find("Exp").GetComponent<UILabel>();


        timeoutLabel = transform.Find("Top/Countdown").GetComponent<TextMeshEx>();

        guildInfo = transform.Find("Right/GuildInfo").GetComponent<PvPGuildInfoDisplay>();
        guildInfo.initialize();

        opponentRank = transform.Find("Right/RankInfo/Rank").GetComponent<TextMesh>();


        attackBtn = transform.Find("BottomRight/Attack").GetComponent<UIButton>();
        refreshBtn = transform.Find("BottomRight/Refresh").GetComponent<UIButton>();
        refreshBtnCoinIcon = transform.Find("BottomRight/Refresh/Gold_Small").GetComponent<UIIcon>();
        refreshBtnSoulgemIcon = transform.Find("BottomRight/Refresh/SoulStone_Small").GetComponent<UIIcon>();

        infoBtn = transform.Find("BottomLeft/InfoBtn").GetComponent<UIButton>();
        infoBubble = transform.Find("InfoBubble").GetComponent<UIIcon>();

        infoCancelBtn = transform.Find("InfoBubble/CancelBtn").GetComponent<UIButton>();

        enemyHeadFB = enemyInfo.transform.Find("Head/FBHead").GetComponent<SpriteRenderer>();
        enemyHeadTotem = enemyInfo.transform.Find("Head/TotemHead").GetComponent<SpriteRenderer>();
        countryMark = enemyInfo.transform.Find("TribeFlag").GetComponent<SpriteRenderer>();
        realCountryMark = enemyInfo.transform.Find("CountryFlag").GetComponent<SpriteRenderer>();

        nameLabel = enemyInfo.transform.Find("PlayerName").GetComponent<TextMeshEx>();
        levelLabel = enemyInfo.transform.Find("Level").GetComponent<TextMeshEx>();

        // Parenting under Top with unit local scale and zero local position makes the minimap
        // follow Top's anchored position set above.
        miniMap = Instantiate(Resources.Load("PVP/HouseMiniMapIconCreater") as GameObject).GetComponent<HouseMiniMapIconCreater>();
        miniMap.transform.SetParent(transform.Find("Top"));
        miniMap.transform.localScale = Vector3.one;
        miniMap.transform.localPosition = Vector3.zero;

        transform.Find("Left/LootLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "opponentSelect", "loot"));
        transform.Find("Right/EnemyInfoLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "opponentSelect", "enemy"));
        refreshBtn.transform.Find("RefreshLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "opponentSelect", "refreshOpponent"));
        attackBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "attack"));
        infoBubble.transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "opponentInfoName"));
        resourceLabel.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "opponentSelect", "resource"));
        resourceRankLabel.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "pvp", "opponentSelect", "resource"));

        // Each button registers the same handler on both the tap list and the press-end list.
        UIEventListener el = exitBtn.GetComponent<UIEventListener>();
        el.OnTapDelegateList += pvpDialogs.back.turnOn;
        el.OnPressEndDelegateList += pvpDialogs.back.turnOn;

        el = attackBtn.GetComponent<UIEventListener>();
        el.OnTapDelegateList += pvpDialogs.attack.turnOn;
        el.OnPressEndDelegateList += pvpDialogs.attack.turnOn;

        el = refreshBtn.GetComponent<UIEventListener>();
        el.OnTapDelegateList += pvpDialogs.refresh.turnOn;
        el.OnPressEndDelegateList += pvpDialogs.refresh.turnOn;

        el = infoBtn.GetComponent<UIEventListener>();
        el.OnTapDelegateList += showInfoBubble;
        el.OnPressEndDelegateList += showInfoBubble;

        el = infoCancelBtn.GetComponent<UIEventListener>();
        el.OnTapDelegateList += closeInfoBubble;
        el.OnPressEndDelegateList += closeInfoBubble;

        // The bubble and both resource panels get blocking handlers, so touches on them are
        // absorbed rather than used by whatever lies behind.
        el = infoBubble.GetComponent<UIEventListener>();

        el.OnTapDelegateList += UIEventListener.blockTapEvent;
        el.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;

        el = investigateRaidPanel.GetComponent<UIEventListener>();
        el.OnTapDelegateList += UIEventListener.blockTapEvent;
        el.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        el.OnTouchStartDelegateList += UIEventListener.blockTapEvent;

        el = investigateRankPanel.GetComponent<UIEventListener>();
        el.OnTapDelegateList += UIEventListener.blockTapEvent;
        el.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        el.OnTouchStartDelegateList += UIEventListener.blockTapEvent;

        #region Invest buff
        // The prefab's current buff sprites become the "off" state, replacing any inspector value.
        // updateInfo then switches between these and the On sprites.
        buffAtkOff = buffAtk.sprite;
        buffHpOff = buffHp.sprite;
        
        #endregion


        // Must stay last, because hide touches infoBtn, infoBubble, guildInfo and the refresh
        // icons, which are only looked up above.
        hide();
    }

    #endregion

    public void setOpponentTribalManager(TribalManager tribalManager)
    {
        this.tribalManager = tribalManager;
    }

    /// <summary>
    /// Runs every frame but does nothing while the dialog is hidden.
    /// </summary>
    private void Update()
    {
        if (isHiding())
            return;


        // A countdown exists only once an opponent candidate time has been recorded. Without one,
        // only rank mode animates its soul-gem counter.
        if (pvpDialogs.lastOpponentCandidatesTime > 0)
        {
            TimeSpan span = new TimeSpan();
            // For any mode other than raid, rankTryAgain or rankRevenge, span stays zero, so the
            // check below treats the countdown as already expired.
            if (dbManager.pvpSetInfoObject.isRaidMode() || dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.rankTryAgain || dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.rankRevenge)
            {
                long due;
                 // The deadline is 121000 ms after the candidates time. Example: candidates at
                 // 1,000,000 and now at 1,060,000 give due 1,121,000 and 61,000 ms left.
                 // Multiplied by TicksPerMillisecond (10,000), that is a TimeSpan of 61 s.
                 due = pvpDialogs.lastOpponentCandidatesTime + 121000 * 1;
                 
                span = new TimeSpan(
                            (due - DatabaseManager.now) * TimeSpan.TicksPerMillisecond
                            );
            }

            if (span.TotalSeconds <= 0)
            {

                // This fires on every frame in which the dialog is still shown with an expired
                // countdown.
                pvpDialogs.abort.turnOn();
            }
            else
            {
                // Keeps the raid counters heading toward the player's current coin and soul-gem
                // totals. The counters start from the values passed to init in updateInfo.
                resourceRaidCoin.changeTargetNumber(dbManager.tribeInfo.coin, 1);
                resourceRaidSoulgem.changeTargetNumber(dbManager.tribeInfo.soulGem, 1);
            }

            // Minutes are unpadded and seconds are two digits, so 61 s becomes "1:01". An expired
            // count shows "-:--". Hours are ignored, which cannot matter within a 121-second
            // window.
            var timeText = span.TotalSeconds <= 0 ? "-:--" : span.Minutes.ToString("0") + ":" + span.Seconds.ToString("00");
            timeoutLabel.setText(timeText + " " + dbManager.localeString("dialogs", "select", "giveup"));
        }
        else if (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.rank)
        {
           resourceRankSoulgem.changeTargetNumber(dbManager.tribeInfo.soulGem, 1);
           
        }
    }

    /// <summary>
    /// Fills every opponent-dependent widget from DatabaseManager's enemy and pvp setting data.
    /// Call it after those are loaded; show calls it every time.
    /// </summary>
    public void updateInfo()
    {
        // Tier 0 shows both buffs off, tier 1 turns on only the HP buff, and tier 2 or higher
        // turns on both.
        int tier = dbManager.getTier(dbManager.enemyTribeInfo.rank);

        if (tier >= 1)
            buffHp.sprite = buffHpOn;
        else
            buffHp.sprite = buffHpOff;

        if (tier >= 2)
            buffAtk.sprite = buffAtkOn;
        else
            buffAtk.sprite = buffAtkOff;


        opponentRank.text = dbManager.enemyTribeInfo.rank.ToString();

        if (dbManager.pvpSetInfoObject.img.Contains("https://"))
        {
            dbManager.socialHub.getFBimage(dbManager.pvpSetInfoObject.img, (x)=> { enemyHeadFB.sprite = x; });
            enemyHeadFB.GetComponent<UIIcon>().show();
            enemyHeadTotem.GetComponent<UIIcon>().hide();
        }
        else
        {
            enemyHeadTotem.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + dbManager.enemyTribeInfo.photoID_Totem.ToString("000"));
            enemyHeadFB.GetComponent<UIIcon>().hide();
            enemyHeadTotem.GetComponent<UIIcon>().show();
        }

        countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + dbManager.enemyTribeInfo.country);
        realCountryMark.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + dbManager.pvpSetInfoObject.memberCountryName);


        nameLabel.setText(dbManager.pvpSetInfoObject.memberName);
        levelLabel.setText("LV" + dbManager.enemyTribeInfo.tribalLevel.ToString());

        // Raid and vsfriend modes show coin, exp, stone and wood, with stone and wood summed from
        // the enemy's defensive structures. Rank modes show standings points and exp instead. The
        // exp row is moved to a different y in each branch because a different set of rows is
        // visible.
        if (dbManager.pvpSetInfoObject.isRaidMode() || dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.vsfriend)
        {
            Pair<int, int> howManyStoneAndWood = getHowManyStoneAndWoodCouldGetInThisRaid();
            exp.text = dbManager.pvpSetInfoObject.winExp.ToString();
            coin.text = dbManager.pvpSetInfoObject.maxCoin.ToString();
            stone.text = howManyStoneAndWood.first.ToString();
            wood.text = howManyStoneAndWood.second.ToString();

            infoCoin.show();
            infoExp.show();
            infoWood.show();
            infoStone.show();
            infoRank.hide();

            infoExp.transform.localPosition = new Vector3(0.74f, -2.35f, 0.3f);

            investigateRaidPanel.show();
            investigateRankPanel.hide();


            // The counters start at the player's current totals here. Update then keeps feeding
            // them the same values as targets.
            resourceRaidCoin.init(dbManager.tribeInfo.coin);
            resourceRaidSoulgem.init(dbManager.tribeInfo.soulGem);
        }
        else if (dbManager.pvpSetInfoObject.isRankMode())
        {
            exp.text = dbManager.pvpSetInfoObject.winExp.ToString();
            rank.text = dbManager.pvpSetInfoObject.winStandingsPoint.ToString();
            infoRank.show();
            infoExp.show();
            infoWood.hide();
            infoStone.hide();
            infoCoin.hide();

            infoExp.transform.localPosition = new Vector3(0.74f, -1.41f, 0.3f);

            investigateRaidPanel.hide();
            investigateRankPanel.show();
            resourceRankSoulgem.init(dbManager.tribeInfo.soulGem);
        }

        // The refresh button depends on the mode. Raid costs coin, rank costs soul gems, and every
        // other mode disables it and shows "LOCKED".
        if (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.raid)
        {
            refreshBtn.enabled = true;
            refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().color = new Color(1, 0.77f, 0, 1);
            refreshBtn.transform.Find("Gold_Small").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            refreshBtnSoulgemIcon.hide();

            // A tribe below pvpRaidNewbieCheapLVLimit pays the flat pvpRaidNewbieCheapCost. At or
            // above the limit, the cost comes from getPvpRaidCostByTribalLv.
            int refreshCost = (dbManager.tribeInfo.tribalLevel < dbManager.pvpRaidNewbieCheapLVLimit) ?
                                                dbManager.pvpRaidNewbieCheapCost : dbManager.getPvpRaidCostByTribalLv();

            refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text = refreshCost.ToString();
            refreshBtnCoinIcon.show();
            // Centers the coin icon and cost label together around a point slightly below the
            // button and shifted 0.1 along -z, with 0.08 as the spacing argument.
            UILabel.centerWithIcon(refreshBtnCoinIcon, refreshBtn.transform.Find("Coin").GetComponent<UILabel>(), refreshBtn.transform.position + new Vector3(0, -0.02f, -0.1f), 0.08f);
        }
        else if (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.rank)
        {

            refreshBtn.enabled = true;
            // The cost text is tinted RGB (179, 99, 255).
            refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().color = new Color(179f / 255f, 99f / 255f, 1, 1);
            refreshBtnCoinIcon.hide();
            refreshBtnSoulgemIcon.show();

            refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text = dbManager.pvpRankChangeCost.ToString();
            UILabel.centerWithIcon(refreshBtnSoulgemIcon, refreshBtn.transform.Find("Coin").GetComponent<UILabel>(), refreshBtn.transform.position + new Vector3(0, -0.02f, -0.1f), 0.08f);
            // Rank mode starts with a blank timer. Update replaces it only when a countdown is
            // running.
            timeoutLabel.setText("-:--");
        }
        else
        {
            refreshBtn.enabled = false;
            refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().text = "LOCKED";
            // With no icon shown, the "LOCKED" text is placed directly at the button's offset
            // position. The Gold_Small sprite is dimmed rather than relied on being hidden.
            refreshBtn.transform.Find("Coin").transform.position = refreshBtn.transform.position + new Vector3(0, -0.02f, -0.1f);
            refreshBtn.transform.Find("Coin").GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.5f);
            refreshBtn.transform.Find("Gold_Small").GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.5f);
            refreshBtnCoinIcon.hide();
            refreshBtnSoulgemIcon.hide();
            timeoutLabel.setText("-:--");
        }

        // The guild panel appears only when a summary exists and its name is non-empty.
        if (dbManager.enemyGuildSummary == null || string.IsNullOrEmpty(dbManager.enemyGuildSummary.name))
        {
            guildInfo.hide();
        }
        else
        {
            guildInfo.setGuild(dbManager.enemyGuildSummary);
            guildInfo.show();
        }
        // The title bars are moved to the minimap's left and right edges at center ± half its
        // width. Example: center x 0 and width 4 put them at -2 and 2.
        if (tribalManager != null)
        {
            miniMap.init(tribalManager.houseManager, true);
          
            float miniWidth = miniMap.getMiniMapWidth;
            Vector3 trans = investigateTitleBarLeft.transform.localPosition;
            trans.x = miniMap.transform.localPosition.x - miniWidth * 0.5f;
            investigateTitleBarLeft.transform.localPosition = trans;
            trans = investigateTitleBarRight.transform.localPosition;
            trans.x = miniMap.transform.localPosition.x + miniWidth * 0.5f;
            investigateTitleBarRight.transform.localPosition = trans;
        }
    }

    /// <summary>
    /// Predicts the stone and wood gained by destroying the enemy's walls and arrow, egg and voodoo
    /// towers. The result is stone in first and wood in second, and it stays (0,0) when there are
    /// none.
    /// </summary>
    private Pair<int, int> getHowManyStoneAndWoodCouldGetInThisRaid()
    {
        Pair<int, int> howManyStoneAndWood = new Pair<int, int>(0, 0);
        foreach (HouseDynamicInfoObject house in dbManager.enemyTribeInfo.houses)
        {
            if (house.type == (int)HouseType.wall || house.type == (int)HouseType.arrowTower || house.type == (int)HouseType.eggTower || house.type == (int)HouseType.voodooTower)
            {
                // The reward table is indexed by house type minus one. Reward types other than
                // stone and wood are ignored.
                PVPDestoryTowerReward destroyReward = dbManager.destoryTowerRewards[house.type - 1];
                if (destroyReward.rewardType == DatabaseManager.ItemType.stone)
                {
                    howManyStoneAndWood.first += destroyReward.amount;
                }
                else if (destroyReward.rewardType == DatabaseManager.ItemType.wood)
                {
                    howManyStoneAndWood.second += destroyReward.amount;
                }
            }
        }
        return howManyStoneAndWood;
    }


    public void open()
	{
        show();
	}

	public void close()
	{
        hide();
	}

    /// <summary>
    /// The minimap is reactivated before the base show. updateInfo then refreshes all content, so
    /// each opening reflects the current data.
    /// </summary>
    public override void show()
    {
        if (miniMap != null)
        {

            miniMap.gameObject.SetActive(true);
        }
        base.show();
        infoBtn.show();
        updateInfo();
    }

    /// <summary>
    /// Each child icon and panel is hidden individually, and the minimap GameObject is deactivated,
    /// before the base hide.
    /// </summary>
    public override void hide()
    {
        infoBtn.hide();
        infoCoin.hide();
        infoStone.hide();
        infoWood.hide();
        infoRank.hide();
        infoExp.hide();
        infoBubble.hide();
        refreshBtnCoinIcon.hide();
        refreshBtnSoulgemIcon.hide();
        guildInfo.hide();
        if (miniMap != null)
            miniMap.gameObject.SetActive(false);
        investigateRaidPanel.hide();
        investigateRankPanel.hide();
        base.hide();
    }

    public void showInfoBubble(GameObject go)
    {
        infoBubble.show();
        SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        // A new BouncyEffect component is added on every call to animate the bubble.
        infoBubble.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);

        // Shows the camera filter just behind the bubble in z (bubble z + 0.1). closeInfoBubble
        // removes it.
        GameObject.Find("CameraPivot").GetComponent<CameraControl>().showFilter(infoBubble.transform.position.z + 0.1f);
    }

    public void closeInfoBubble(GameObject go)
    {
        infoBubble.hide();
        GameObject.Find("CameraPivot").GetComponent<CameraControl>().hideFilter();
    }
}
