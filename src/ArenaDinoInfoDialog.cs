/*
 * Runs a dino detail dialog with two pages: a summary of the dino's stats and a soul page
 * delegated to DinoSoulInfoPage. open is a coroutine that resets the cancel trigger, shows the
 * summary page and polls once per frame until the cancel button fires, then hides. The toggle
 * button flips curPage and rebuilds the view through updateInfo. setTargetInfo supplies another
 * tribe's and guild's data for stat calculation; when those are null, the local tribe and guild
 * from dbManager are used. They stay set until setTargetInfo is called again.
 */
using System.Collections;
using UnityEngine;

public class ArenaDinoInfoDialog : UIDialog
{
    private DatabaseManager dbManager;

    [Header("---- Components -----------------------------------")]
    public UIIcon dinoInfoArea;
    public SpriteRenderer icon;
    public SpriteRenderer genderRenderer;
    public TextMeshEx dinoName;
    public UILabel idLabel;
    public UILabel lv;
    public UILabel dps;
    public UILabel hp;
    public UILabel gp;
    public TextMeshEx soulLv;
    public StarDisplay starDisplay;
    public UIIcon dinoInZooIcon;

    public DinoSoulInfoPage soulDialog;

    public ArenaDinoAbilityDesc arenaDinoAbilityDes;

    [Header("---- Toggle Button --------------------------------")]
    public UIButton toggleBtn;
    public TextMeshEx toggleLabel;

    [Header("---- Resources --------------------------------")]
    public Sprite maleSprite;
    [Header("---- Resources --------------------------------")]
    public Sprite femaleSprite;

    enum Page
    {
        dino,
        soul
    }
    /// <summary>
    /// Selects which page updateInfo shows. open resets it to the dino page.
    /// </summary>
    Page curPage;

    DinoDynamicInfoObject dinoInfo;

    /// <summary>
    /// Turned on by the cancel button and polled by open; open resets it so an earlier press does
    /// not end a new session.
    /// </summary>
    CoroutineUtility.Trigger ok = new CoroutineUtility.Trigger();

    TribalInfoObject targetTribalInfo;
    GuildSummaryInfoObject targetGuildSummaryInfo;

    public void setTargetInfo(TribalInfoObject targetTribalInfo, GuildSummaryInfoObject targetGuildSummaryInfo)
    {
        this.targetTribalInfo = targetTribalInfo;
        this.targetGuildSummaryInfo = targetGuildSummaryInfo;
    }

    public override void initialize ()
    {
        dbManager = DatabaseManager.getRuntime();
        arenaDinoAbilityDes.initialize();
        soulDialog.initialize();

        // The cancel button is found by its child name "ButtonCancel" under this dialog.
        UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += ok.turnOn;
        listener.OnPressEndDelegateList += ok.turnOn;

        listener = toggleBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += togglePages;
        listener.OnPressEndDelegateList += togglePages;

        hide();
    }

    public IEnumerator open(DinoDynamicInfoObject dinoInfo)
    {
        ok.reset();
        this.dinoInfo = dinoInfo;

        curPage = Page.dino;
        show();

        while (true)
        {
            // The check runs once per frame, so the dialog stays open until the cancel button is
            // tapped or its press ends.
            if (ok.isOn())
            {
                break;
            }

            yield return null;
        }

        hide();
    }

    void updateInfo()
    {
        switch (curPage)
        {
            case Page.dino:
                {
                    // The toggle label names the page the button will switch to, not the current
                    // one.
                    toggleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "toggleSoul" }));
                    updateDinoInfo();
                    dinoInfoArea.show();
                    soulDialog.hide();
                }
                break;
            case Page.soul:
                {
                    toggleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "toggleDino" }));
                    // Going to the soul page hides the summary area and shows the soul page for
                    // the same dino.
                    hideDinoInfo();
                    soulDialog.show(dinoInfo);
                }
                break;
        }
    }

    void updateDinoInfo()
    {
        // The target data takes priority, and null falls back to the local tribe and guild.
        TribalInfoObject _tribalInfoObject = (this.targetTribalInfo == null) ? this.dbManager.tribeInfo : this.targetTribalInfo;
        GuildSummaryInfoObject _guildSummaryInfoObject = (this.targetGuildSummaryInfo == null) ? this.dbManager.guildSummary : this.targetGuildSummaryInfo;
        DinoStaticInfoObject staticInfo = dbManager.dinoSettings[dinoInfo.staticDataID];
        int hpValue = Dino.getMaxHP(dinoInfo, staticInfo, this.dbManager, _tribalInfoObject, _guildSummaryInfoObject);
        int atkValue = Dino.getAtk(dinoInfo, staticInfo, this.dbManager, _tribalInfoObject, _guildSummaryInfoObject);

        // The icon path pads the current skin id to five digits, so skin 12 loads
        // "Dino/Icons/DinoInfo_No00012".
        icon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + dinoInfo.curSkin.ToString("00000"));
        genderRenderer.sprite = (dinoInfo.gender == 1) ? maleSprite : femaleSprite;
        dinoName.setText(dbManager.localeString(new object[] { "dinos", staticInfo.id, "name" }));
        idLabel.text = "NO." + dinoInfo.staticDataID.ToString("000");

        lv.text = "LV:" + dinoInfo.level;
        // DPS is attack divided by attack speed, shown with at most one decimal. For example, 120
        // / 1.5 shows "80", and an attack speed of 0 shows 0 instead of dividing.
        dps.text = "DPS:" + (staticInfo.atkSpeed == 0f ? 0f : (float)atkValue / staticInfo.atkSpeed).ToString("0.#");
        hp.text = "HP:" + hpValue;
        gp.text = "GP:" + dinoInfo.getGrowthPoint(_tribalInfoObject).ToString();
        // The shown soul level limit is the smaller of the soul level limit and curLevelCap,
        // raised to at least 1. A limit of 4 with a cap of 3 shows "/3". A soulLevel of 6 or more
        // shows "(MAX)" instead.
        int soulLvLimitValue = (dinoInfo.getSoulLevelLimit() >= dinoInfo.curLevelCap) ? dinoInfo.curLevelCap : dinoInfo.getSoulLevelLimit();
        soulLvLimitValue = (soulLvLimitValue <= 0) ? 1 : soulLvLimitValue;
        soulLv.setText("S.LV:" + dinoInfo.soulLevel + ((dinoInfo.soulLevel >= 6) ? "(MAX)" : "/" + soulLvLimitValue.ToString()));

        // The star display gets the current star level and the number of stars still reachable.
        starDisplay.show(staticInfo.starLevel, Dino.getMaxStarLevel(staticInfo.id, dbManager) - staticInfo.starLevel);

        arenaDinoAbilityDes.setDino(dinoInfo);

        // The zoo icon marks a dino currently set as the local tribe's arena attacker or defender.
        if (dinoInfo.id == dbManager.tribeInfo.arenaAttackerDinoId || dinoInfo.id == dbManager.tribeInfo.arenaDefenderDinoId)
        {
            dinoInZooIcon.show();
        }
        else
        {
            dinoInZooIcon.hide();
        }
    }

    public override void show()
    {
        // Content is rebuilt before base.show so the current page is filled when the dialog
        // appears.
        updateInfo();
        base.show();
    }

    public override void hide()
    {
        // Both pages are hidden along with the dialog, so a later show starts from a clean state.
        hideDinoInfo();
        soulDialog.hide();
        base.hide();
    }

    void hideDinoInfo()
    {
        dinoInfoArea.hide();
        starDisplay.hide();
        dinoInZooIcon.hide();
    }

    public void togglePages(GameObject go)
    {
        if (curPage == Page.dino) curPage = Page.soul;
        else curPage = Page.dino;

        updateInfo();
    }
}
