/*
 * Shows a breakdown of a dinosaur's HP into base, soul level, soul bone, skin and guild band
 * parts, followed by its defense split into base and soul bone parts and the soul bone set bonuses
 * that concern HP and defense. It follows the same cycle as the attack page: initialize sets the
 * captions and event wiring and hides the page, then show stores the dino, looks up its static
 * settings and recomputes everything through updateInfo before the page becomes visible.
 * initialize must run first because dbManager is read by show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaDinoHpInfoPage : UIIcon
{
    /// <summary>
    /// Null until initialize runs.
    /// </summary>
    private DatabaseManager dbManager;

    [Header("---- Components -----------------------------------")]
    public UIButton closeBtn;

    [Header("---- HP Components -----------------------------------")]
    public TextMeshEx titleLabel;
    public TextMeshEx baseHpNameLabel;
    public UILabel baseHpLabel;

    public TextMeshEx soulLvNameLabel;
    public UILabel soulLvLabel;

    public TextMeshEx soulBoneNameLabel;
    public UILabel soulBoneLabel;

    public TextMeshEx skinNameLabel;
    public UILabel skinLabel;

    public TextMeshEx bandNameLabel;
    public UILabel bandLabel;

    public TextMeshEx totalNameLabel;
    public UILabel totalLabel;

    [Header("---- Defend Components -----------------------------------")]
    public TextMeshEx defendTitleLabel;
    public TextMeshEx baseDefendNameLabel;
    public UILabel baseDefendLabel;

    public TextMeshEx soulBoneDefendNameLabel;
    public UILabel soulBoneDefendLabel;

    public TextMeshEx totalDefendNameLabel;
    public UILabel totalDefendLabel;

    [Header("---- Soul Bone Bonus Components -----------------------------------")]
    public TextMeshEx soulBoneBonusTitle;
    /// <summary>
    /// updateInfo fills these in order, blanks the unused ones and stacks them vertically.
    /// </summary>
    public TextMeshEx[] soulBoneBonusLabels;

    /// <summary>
    /// Written by show and read by updateInfo.
    /// </summary>
    DinoDynamicInfoObject dynamicData;
    DinoStaticInfoObject staticData;

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();

        titleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "hpDetail", "title" }));
        baseHpNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "hpDetail", "base" }));

        soulLvNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulLv" }));
        soulBoneNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulBone" }));
        skinNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "skin" }));
        bandNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "band" }));
        totalNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "total" }));

        defendTitleLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "defendDetail", "title" }));
        baseDefendNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "defendDetail", "base" }));

        soulBoneDefendNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "soulBone" }));
        totalDefendNameLabel.setText(dbManager.localeString(new object[] { "dialogs", "dinoInfo", "total" }));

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
        // Both gestures close the page through the hide(GameObject) adapter.
        listener.OnTapDelegateList += hide;
        listener.OnPressEndDelegateList += hide;

        hide();
    }

    /// <summary>
    /// Declared with new, so a call through a UIIcon-typed reference bypasses the refresh and calls
    /// the base show.
    /// </summary>
    public new void show(DinoDynamicInfoObject dinoInfo)
    {
        dynamicData = dinoInfo;
        staticData = dbManager.dinoSettings[dinoInfo.staticDataID];

        // The values are computed before base.show, so the page becomes visible already filled.
        updateInfo();
        base.show();
    }

    void updateInfo()
    {
        //HP
        float hp, hpFromLv, hpFromSkin, hpFromSoulbone, hpFromBand;

        // Base HP is interpolated linearly between baseHP at level 1 and maxHP at maxLevel. For
        // example, baseHP 1000, maxHP 3000, maxLevel 51 and level 11 give 1000 + 2000 * 10 / 50 =
        // 1400.
        hp = staticData.baseHP + ((staticData.maxHP - staticData.baseHP) * ((dynamicData.level - 1f) / (staticData.maxLevel - 1f)));
        baseHpLabel.text = hp.ToString("0");

        // The soul level part is proportional to the level-based HP times soulLevel.
        hpFromLv = hp * Dino.soulLevelBonusRate * dynamicData.soulLevel;
        soulLvLabel.text = "+" + hpFromLv.ToString("0");

        hpFromSkin = DinoSkinStaticInfoObject.getSkillsEffect(dynamicData, dbManager, 0, DinoSkinSkillType.HP);
        skinLabel.text = "+" + hpFromSkin.ToString("0");

        // The matching soul bone set is found by dino id. Null means none, and the defense and
        // bonus sections reuse this variable.
        SoulBoneSet soulBoneSet = dbManager.tribeInfo.soulBoneSetList.Find(x => x.dinoID == dynamicData.id);
        hpFromSoulbone = 0;

        if (soulBoneSet != null)
        {
            hpFromSoulbone = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableHP, soulBoneSet, dbManager.tribeInfo, dbManager);
        }

        // hp now holds the flat subtotal that the band and percent soul bone fractions multiply.
        // There is no blessing part for HP.
        hp += hpFromLv + hpFromSkin + hpFromSoulbone;

        hpFromBand = GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.DinoHp, dbManager, dbManager.guildSummary).effect * hp;
        bandLabel.text = "+" + hpFromBand.ToString("0");

        float tmp;
        // The soul bone label shows the flat and percent soul bone parts together, rounded once.
        tmp = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentHP, soulBoneSet, dbManager.tribeInfo, dbManager) * hp;
        soulBoneLabel.text = "+" + (hpFromSoulbone + tmp).ToString("0");

        hp += hpFromBand + tmp;
        // Only the total is floored. The separately rounded part labels may not add up to it
        // exactly.
        hp = Mathf.Floor(hp);

        totalLabel.text = hp.ToString("0");


        //Defend
        float defend, defendFromSoulbone;

        defend = staticData.defense;
        defendFromSoulbone = 0;

        baseDefendLabel.text = defend.ToString("0");

        if (soulBoneSet != null)
        {
            float stableDefend = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableDefend, soulBoneSet, dbManager.tribeInfo, dbManager);
            float percentDefend = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentDefend, soulBoneSet, dbManager.tribeInfo, dbManager);
            // The percent bonus applies to the base plus the flat bonus. For example, defense 50,
            // stable 10 and percent 0.2 give 10 + 60 * 0.2 = 22, for a total of 72.
            defendFromSoulbone = stableDefend + (defend + stableDefend) * percentDefend;
        }
        else
        {
            defendFromSoulbone = 0;
        }

        soulBoneDefendLabel.text = defendFromSoulbone.ToString("0");

        defend += defendFromSoulbone;
        totalDefendLabel.text = defend.ToString("0");



        //surlbone Bonus
        Dictionary<SoulBoneName, int> soulBoneKindCount = new Dictionary<SoulBoneName, int>();

        if (soulBoneSet != null)
        {
            // Maps each soul bone name to its piece count in the set. It stays empty without a
            // set, which yields no bonus lines.
            soulBoneKindCount = soulBoneSet.getSoulBoneKindCount();
        }

        List<string> bonusStr = new List<string>();

        foreach (KeyValuePair<SoulBoneName, int> a in soulBoneKindCount)
        {
            // Only bonuses whose effect is HP or defense, flat or percent, are listed here.
            SoulBoneBonusStaticInfo bonusInfo = dbManager.soulBoneBonusStaticInfo.Find(x =>
                (x.effectInfo.type == SoulBoneType.stableHP || x.effectInfo.type == SoulBoneType.percentHP || x.effectInfo.type == SoulBoneType.stableDefend || x.effectInfo.type == SoulBoneType.percentDefend) && x.name == a.Key);

            if (bonusInfo != null)
            {
                // Two pieces of a kind add the 2-piece line, and four or more also add the 4-piece
                // line.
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

        // Sorted shortest first. The sort is not stable for strings of equal length.
        bonusStr.Sort((x, y) => x.Length.CompareTo(y.Length));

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
                // Each label sits below the previous one by that label's text height plus 0.01.
                // The previous label already holds its new text at this point.
                float height = soulBoneBonusLabels[i-1].getTextHeight();
                soulBoneBonusLabels[i].transform.localPosition = soulBoneBonusLabels[i-1].transform.localPosition + new Vector3(0, -(height + 0.01f), 0);
            }
        }
    }

    /// <summary>
    /// Lets the close button's listener call the parameterless hide.
    /// </summary>
    public void hide(GameObject go)
    {
        hide();
    }
}
