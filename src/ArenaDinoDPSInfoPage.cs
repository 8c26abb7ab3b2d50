/*
 * Shows a breakdown of a dinosaur's attack into base, soul level, soul bone, skin, blessing and
 * guild band parts, followed by its critical-hit rate, its critical-hit damage and the soul bone
 * set bonuses that touch those stats. initialize fills the fixed caption labels from locale
 * strings, adds the listener's block handlers to the page, wires the close button to hide and
 * leaves the page hidden. It must run before show, because show and updateInfo read dbManager.
 * show stores the dino's dynamic data, looks up its static settings and recomputes every figure
 * through updateInfo before the page becomes visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaDInoDPSInfoPage : UIIcon
{
    /// <summary>
    /// Cached by initialize; stays null until initialize has run.
    /// </summary>
    private DatabaseManager dbManager;

    [Header("---- Components -----------------------------------")]
    public UIButton closeBtn;

    [Header("---- DPS Components -----------------------------------")]
    public TextMeshEx titleLabel;
    public TextMeshEx baseDpsNameLabel;
    public UILabel baseDpsLabel;

    public TextMeshEx soulLvNameLabel;
    public UILabel soulLvLabel;

    public TextMeshEx soulBoneNameLabel;
    public UILabel soulBoneLabel;

    public TextMeshEx skinNameLabel;
    public UILabel skinLabel;

    public TextMeshEx blessingNameLabel;
    public UILabel blessingLabel;

    public TextMeshEx bandNameLabel;
    public UILabel bandLabel;

    public TextMeshEx totalNameLabel;
    public UILabel totalLabel;

    [Header("---- CHIT Components -----------------------------------")]
    public TextMeshEx chitTitleLabel;
    public TextMeshEx baseChitNameLabel;
    public UILabel baseChitLabel;

    public TextMeshEx soulBoneChitNameLabel;
    public UILabel soulBoneChitLabel;

    public TextMeshEx totalChitNameLabel;
    public UILabel totalChitLabel;

    [Header("---- CHITDComponents -----------------------------------")]
    public TextMeshEx chitdTitleLabel;
    public TextMeshEx baseChitdNameLabel;
    public UILabel baseChitdLabel;

    public TextMeshEx soulBoneChitdNameLabel;
    public UILabel soulBoneChitdLabel;

    public TextMeshEx totalChitdNameLabel;
    public UILabel totalChitdLabel;

    [Header("---- Soul Bone Bonus Components -----------------------------------")]
    public TextMeshEx soulBoneBonusTitle;
    /// <summary>
    /// updateInfo stacks these labels vertically, fills them in order and gives unused ones empty
    /// text.
    /// </summary>
    public TextMeshEx[] soulBoneBonusLabels;

    /// <summary>
    /// Set by show and read by updateInfo, so they always describe the dino passed to the last show
    /// call.
    /// </summary>
    DinoDynamicInfoObject dynamicData;
    DinoStaticInfoObject staticData;

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();

        //setting texts.
        titleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "dpsDetail", "title" }));
        baseDpsNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "dpsDetail", "base" }));

        soulLvNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulLv" }));
        soulBoneNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulBone" }));
        skinNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "skin" }));
        blessingNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "blessings" }));
        bandNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "band" }));
        totalNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "total" }));


        chitTitleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "criticalHitDetail", "title" }));
        baseChitNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "criticalHitDetail", "base" }));

        soulBoneChitNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulBone" }));
        totalChitNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "total" }));

        chitdTitleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "criticalHitDamageDetail", "title" }));
        baseChitdNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "criticalHitDamageDetail", "base" }));
        soulBoneChitdNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulBone" }));
        totalChitdNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "total" }));

        soulBoneBonusTitle.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulBoneBonus", "title" }));

        //setting events.
        UIEventListener listener = GetComponent<UIEventListener>();
        listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        listener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        listener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
        listener.OnTapDelegateList += UIEventListener.blockTapEvent;
        listener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        listener.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

        listener = closeBtn.GetComponent<UIEventListener>();
        // Tap and press-end both route to hide(GameObject), which ignores the object it is given.
        listener.OnTapDelegateList += hide;
        listener.OnPressEndDelegateList += hide;

        // The page starts hidden until show is called.
        hide();
    }

    /// <summary>
    /// Declared with new, so a call made through a UIIcon-typed reference does not reach this
    /// method and skips the data refresh.
    /// </summary>
    public new void show(DinoDynamicInfoObject dinoInfo)
    {
        dynamicData = dinoInfo;
        // The static settings are found by indexing dinoSettings with the dino's staticDataID.
        staticData = dbManager.dinoSettings[dinoInfo.staticDataID];

        // Labels are filled before base.show so the page never appears with stale values.
        updateInfo();
        base.show();
    }

    void updateInfo()
    {
        //DPS
        float dps, dpsFromLv, dpsFromSkin, dpsFromSoulbone, dpsFromBlessing, dpsFromBand;

        // Base attack is interpolated linearly from level 1 to maxLevel. For example, baseATK 100,
        // maxATK 300, maxLevel 51 and level 26 give 100 + 200 * 25 / 50 = 200.
        dps = staticData.baseATK + ((staticData.maxATK - staticData.baseATK) * ((dynamicData.level - 1f) / (staticData.maxLevel - 1f)));
        baseDpsLabel.text = dps.ToString("0");

        // The soul level part scales with the level-based value: at 200 base, soulLevel 3 and a
        // rate of 0.05 it is 200 * 0.05 * 3 = 30.
        dpsFromLv = dps * Dino.soulLevelBonusRate * dynamicData.soulLevel;
        soulLvLabel.text = "+" + dpsFromLv.ToString("0");

        dpsFromSkin = DinoSkinStaticInfoObject.getSkillsEffect(dynamicData, dbManager, 0, DinoSkinSkillType.ATK);
        skinLabel.text = "+" + dpsFromSkin.ToString("0");

        // The set is matched by dino id. A null result means no soul bones, and the CHIT, CHITD
        // and bonus sections below reuse the same variable.
        SoulBoneSet soulBoneSet = dbManager.tribeInfo.soulBoneSetList.Find(x => x.dinoID == dynamicData.id);
        dpsFromSoulbone = 0;

        if(soulBoneSet != null)
        {
            dpsFromSoulbone = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableATk, soulBoneSet, dbManager.tribeInfo, dbManager);
        }

        // dps is now the sum of the flat parts. The blessing, band and percent soul bone parts
        // below multiply this subtotal, not the base.
        dps += dpsFromLv + dpsFromSkin + dpsFromSoulbone;

        // The blessing parameter acts as a fraction of the subtotal: 0.1 on a 250 subtotal shows
        // +25.
        dpsFromBlessing = TribalInfoObject.getBlessingParameter(dbManager.tribeInfo, dbManager, DatabaseManager.BlessingEffect.dinoAtk, 0, 0f) * dps;
        blessingLabel.text = "+" + dpsFromBlessing.ToString("0");

        // The guild skill effect is also a fraction applied to the same subtotal, not compounded
        // on the blessing part.
        dpsFromBand = GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.DinoAtk, dbManager, dbManager.guildSummary).effect * dps;
        bandLabel.text = "+" + dpsFromBand.ToString("0");

        float tmp;
        // The percent soul bone part uses the same subtotal. The soul bone label combines it with
        // the flat part: a flat 20 plus 0.1 of 250 shows +45.
        tmp = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentATK, soulBoneSet, dbManager.tribeInfo, dbManager) * dps;
        soulBoneLabel.text = "+" + (dpsFromSoulbone + tmp).ToString("0");

        dps += dpsFromBlessing + dpsFromBand + tmp;
        // Only the total is floored. Each part label is rounded on its own by the "0" format, so
        // the shown parts may differ from the total by a point or two.
        dps = Mathf.Floor(dps);

        totalLabel.text = dps.ToString("0");

        //CHIT
        float chit, chitFromSoulbone, chitd, chitdFromSoulbone;

        // criticalHitRate is stored as a fraction and shown as a percent: 0.05 shows "5%".
        chit = staticData.criticalHitRate * 100f;
        chitFromSoulbone = 0;

        baseChitLabel.text = chit.ToString("0") + "%";

        // The soul bone crit bonus is a fraction as well, scaled by 100 to add to the percent
        // value.
        if (soulBoneSet != null)
        {
            chitFromSoulbone = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.criticalHit, soulBoneSet, dbManager.tribeInfo, dbManager) * 100f;
        }
        else
        {
            chitFromSoulbone = 0;
        }

        soulBoneChitLabel.text = "+" + chitFromSoulbone.ToString("0") + "%";

        chit += chitFromSoulbone;
        totalChitLabel.text = chit.ToString("0") + "%";

        //CHITD
        chitd = (float)(dbManager.dvdDinoCriticalHitDamageRate * 100f);
        baseChitdLabel.text = chitd.ToString("0") + "%";

        if (soulBoneSet != null)
        {
            chitdFromSoulbone = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.critivalHitDamage, soulBoneSet, dbManager.tribeInfo, dbManager) * 100f;
        }
        else
        {
            chitdFromSoulbone = 0;
        }

        soulBoneChitdLabel.text = "+" + chitdFromSoulbone.ToString("0") + "%";

        chitd += chitdFromSoulbone;
        totalChitdLabel.text = chitd.ToString("0") + "%";

        //surlbone Bonus
        Dictionary<SoulBoneName, int> soulBoneKindCount = new Dictionary<SoulBoneName, int>();

        if (soulBoneSet != null)
        {
            // The count maps each soul bone name to how many of that kind are in the set. With no
            // set the dictionary stays empty and no bonus lines appear.
            soulBoneKindCount = soulBoneSet.getSoulBoneKindCount();
        }

        List<string> bonusStr = new List<string>();

        foreach (KeyValuePair<SoulBoneName, int> a in soulBoneKindCount)
        {
            // Only bonus entries whose effect is one of the four attack-related types count on
            // this page. Kinds whose bonus has another type are skipped.
            SoulBoneBonusStaticInfo bonusInfo = dbManager.soulBoneBonusStaticInfo.Find(x =>
                (x.effectInfo.type == SoulBoneType.stableATk || x.effectInfo.type == SoulBoneType.percentATK || x.effectInfo.type == SoulBoneType.criticalHit || x.effectInfo.type == SoulBoneType.critivalHitDamage) && x.name == a.Key);

            if (bonusInfo != null)
            {
                // The thresholds are 2 and 4 pieces of one kind. A count of 3 adds only the
                // 2-piece line, while 4 or more adds both lines.
                if (a.Value >= 2)
                {
                    bonusStr.Add(SoulBoneInfoObject.getSoulBoneBonusDescription(a.Key, 2));
                }

                if (a.Value >= 4)
                {
                    bonusStr.Add(SoulBoneInfoObject.getSoulBoneBonusDescription(a.Key, 4));
                }
            }
        }

        // Shortest descriptions come first. List.Sort is not stable, so strings of equal length
        // may swap order.
        bonusStr.Sort((x, y) => x.Length.CompareTo(y.Length));

        // Descriptions beyond the number of labels are not shown.
        for (int i = 0; i < soulBoneBonusLabels.Length; i++)
        {
            if (i < bonusStr.Count)
            {
                soulBoneBonusLabels[i].setText(bonusStr[i]);
            }
            else
            {
                soulBoneBonusLabels[i].setText(string.Empty);
            }

            if (i != 0)
            {
                // Each label is placed below the previous one by that label's text height plus a
                // 0.01 gap. The previous label's text was set in the prior iteration, so its
                // height matches the new content.
                float height = soulBoneBonusLabels[i - 1].getTextHeight();
                soulBoneBonusLabels[i].transform.localPosition = soulBoneBonusLabels[i - 1].transform.localPosition + new Vector3(0, -(height + 0.01f), 0);
            }
        }
    }

    /// <summary>
    /// An adapter with the listener's delegate signature, so the close button can call the
    /// parameterless hide.
    /// </summary>
    public void hide(GameObject go)
    {
        hide();
    }
}
