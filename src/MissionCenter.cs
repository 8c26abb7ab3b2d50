/*
 * Tracks the player's missions: fixed definitions in settings keyed by taskID, per-player rows in
 * missions, and an ordered list of guide task IDs in guideSorts. Game events call an
 * updateMissionProgress overload, which raises a row's count according to its group. Every
 * overload then runs the parameterless pass, which recomputes each row's finished flag and
 * re-sorts the list. A flag comes either from comparing count with the definition's maxCount or
 * from reading live tribe, friend and dino state through dbManager. completeMission claims a
 * reward through dbManager, reloads the task list, applies the rewards locally and runs the pass
 * again. initiailze must run before any check, and every row's taskID must exist in settings, or
 * the dictionary lookups throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour so that completeMission can run nested coroutines through StartCoroutine. It has
/// no Unity lifecycle methods of its own; its state is filled from outside through the public
/// fields and initiailze.
/// </summary>
public class MissionCenter : MonoBehaviour
{
    /// <summary>
    /// Each value must equal the groupID stored on mission rows, because both find helpers cast the
    /// enum to int and compare it with groupID; renumbering an entry cuts it off from its rows. The
    /// values fall into bands: 1–57 for ordinary groups, 401–412 for daily orders, 500–547 for
    /// mission tutorials, 1000 and 1100 for tutorials, 2000–2034 for newbie groups, and 3000–3047
    /// for time-limited groups.
    /// </summary>
    public enum MissionGroup
    {
        upgradeVoodooTower = 1,
        upgradeArrowTower = 2,
        upgradeEggTower = 3,
        upgradeWall = 4,
        buildZoo = 5,
        craftItem = 6,
        purchaseSpace = 7,
        purchaseGacha = 8,
        addFriend = 9,
        craftRune = 10,
        completeStoryMode = 11,
        tribeLevelup = 12,
        upgradeDino = 13,
        executeRaidPVP = 14,
        executeRankPVP = 15,
        continuousLogin = 16,
        dinoExplore = 17,
        useBattleItem = 18,
        pvpRevange = 19,
        battleFailed = 20,
        healingVillager = 21,
        abandonHealing = 22,
        friendlyPointGacha = 23,
        coinGacha = 24,
        towerRepair = 25,
        bandExpContribution = 26,
        dinoCollection = 27,
        dinoSkinCollection = 28,
        dinoEquipSoul = 29,
        towerEquipSoul = 30,
        haveVillager = 31,

        pvpRankUp = 32,

        // 2020/05/14 new mission
        upgradeLevelTenRune = 51,
        joinOrCreateBand = 52,
        depositCash = 54,
        haveRankVillager = 55,
        haveStaminaVillager = 56,
        haveProfessionVillager = 57,

        // 201503 order tag
        dailyOrderExecutedGacha = 401,
        dailyOrderExecutedPVP = 402,
        dailyOrderCraftDino = 404,
        dailyOrderGetCoin = 405,
        dailyOrderSendClover = 406,
        dailyOrderExplore = 407,
        dailyOrderProducedEvoItem = 408,
        dailyOrderExecutedHelpEvent = 409,
        dailyOrderHarvestFood = 410,
        dailyOrderHarvestGathering = 411,
        dailyOrderHarvestHoney = 412,

        missionTutorialStart = 500,
        raidTutor = 501,
        reportTutor = 502,
        rankTutor = 503,
        rankingTutor = 504,
        guildTutor = 505,
        exploreTutor = 506,
        growingTutor = 507,
        tokenTutor = 508,
        dinoFGTutor = 509,
        dinoFGTradeTutor = 510,
        soulEquipTutor = 511,
        evoItemMakingTutor = 512,
        HOCconstruction = 513,
        HOCtour = 516,
        exchangeTutor = 517,
        healingShrineTutor = 520,
        runeTutor = 521,
        equipItemTutor = 523,
        farmHouseTutor = 525,
        healVillagerTutor = 529,
        equipSoliderTutor = 533,    // HOC快速通道
        gatheringCampTutor = 535,
        repairTowerTutor = 537,
        selectSoldierStaminaTutor = 538,
        pvpSoldierTutor = 539,
        arenaDinoTutor = 540,
        arenaFightTutor = 544,
        arenaMarketTutor = 545,
        soulBoneTutor = 547,

        tutorial = 1000,
        shortTutorial = 1100,

        // 新手任務
        newbieLoginDay1 = 2000,
        newbieTribeLevelup = 2001,
        newbieCompleteStoryMode = 2002,
        newbieTenSoulgemGacha = 2003,
        newbieDiscountPurchaseDay1 = 2004,
        newbieLoginDay2 = 2005,
        newbieBandExpContribution = 2006,
        newbieExecuteRaidPVP = 2007,
        newbieOneFriendlyGacha = 2008,
        newbieDiscountPurchaseDay2 = 2009,
        newbieLoginDay3 = 2010,
        newbieDinoLevelReach = 2011,
        newbieDinoExplore = 2012,
        newbieTenCoinGacha = 2013,
        newbieDiscountPurchaseDay3 = 2014,
        newbieLoginDay4 = 2015,
        newbieAddFriend = 2016,
        newbieCraftEvoItem = 2017,
        newbieCraftBattleItem = 2018,
        newbieDiscountPurchaseDay4 = 2019,
        newbieLoginDay5 = 2020,
        newbieHaveVillager = 2021,
        newbieCraftRune = 2022,
        newbieDinoEquipSoul = 2023,
        newbieDiscountPurchaseDay5 = 2024,
        newbieLoginDay6 = 2025,
        newbieUpgradeEggTower = 2026,
        newbieUseBattleItem = 2027,
        newbieDinoSoulExp = 2028,
        newbieDiscountPurchaseDay6 = 2029,
        newbieLoginDay7 = 2030,
        newbieHealingVillager = 2031,
        newbieExecuteRankPVP = 2032,
        newbieOneSoulgemGacha = 2033,
        newbieDiscountPurchaseDay7 = 2034,

        // 202005 玩法修正多天有效任務原有秒數固定天數，修正方案為新增任務type，改依DB的max count
        limitedContinuousLogin = 3000,
        limitedDepositSoulgem = 3001,
        limitedConsumeSoulgem = 3002,
        limitedTribeLevelup = 3003,
        limitedCompleteStoryMode = 3004,
        limitedOneCoinGacha = 3005,
        limitedTenCoinGacha = 3006,
        limitedOneSoulgemGacha = 3007,
        limitedTenSoulgemGacha = 3008,
        limitedOneFriendlyGacha = 3009,
        limitedTenFriendlyGacha = 3010,
        limitedExecuteRaidPVP = 3011,
        limitedExecuteRankPVP = 3012,
        limitedDinoLevelReach = 3013,
        limitedDinoExplore = 3014,
        limitedDinoSoulExp = 3015,
        limitedDinoEquipSoul = 3016,
        limitedCraftRune = 3017,
        limitedCraftEvoItem = 3018,
        limitedCraftBattleItem = 3019,
        limitedUseBattleItem = 3020,
        limitedHealingVillager = 3021,
        limitedUpgradeVoodooTower = 3022,
        limitedUpgradeArrowTower = 3023,
        limitedUpgradeEggTower = 3024,
        limitedUpgradeWallTower = 3025,
        limitedBandExpContribution = 3026,
        limitedAddFriend = 3027,
        limitedHaveVillager = 3028,
        limitedHarvestCoin = 3029,
        limitedHarvestMeat = 3030,
        limitedHarvestGrass = 3031,
        limitedHarvestFish = 3032,
        limitedHarvestShell = 3033,
        limitedHarvestWood = 3034,
        limitedHarvestStone = 3035,
        limitedHarvestHoney = 3036,
        limitedMarketSoulgem = 3037,
        limitedMarketSummonPoint = 3038,
        limitedMarketHocPoint = 3039,
        limitedMarketAll = 3040,
        limitedHarvestAny = 3041,
        limitedDinoGroupStarLv = 3042,
        limitedDinoGroupLv = 3043,
        limitedDinoGroupSoulLv = 3044,
        limitedDinoGroupPvpRaid = 3045,
        limitedDinoGroupPvpRank = 3046,
        limitedExploreZone = 3047,
    }

    /// <summary>
    /// The ordinals 0 to 3 are compared with MissionStaticInfoObject.groupType by
    /// isAnythingFinished, the isDaily/isOrdinary/isAchievement helpers and resetDailyMission.
    /// Newbie detection does not use this enum: isNewbieMission tests the groupType range 100–199
    /// instead.
    /// </summary>
    public enum MissionType
    {
        newbie,
        daily,
        ordinary,
        achievement
    }

    public const int craftItemOfBoneRelic = 91;
    /// <summary>
    /// getTutorialStage returns this value once the tutorial row is missing, or once its final step
    /// 1110 is finished; isTutorialFinished compares the stage against it.
    /// </summary>
    public const int tutorialEnded = 1111;
    public const int shortTutorialEnded = 1111;
    /// <summary>
    /// Lower bound for tutorial-mission task IDs. isFinishedTutorialMission treats task IDs from
    /// 500 to 999 as tutorial missions, and isAllMissionTutorialFinished checks every row whose
    /// taskID is above 500.
    /// </summary>
    public const int missionTutorialStart = 500;
    /// <summary>
    /// Task ID of the row that supplies the newbie timing. The three newbieMission* properties read
    /// its startTime, finishEndTime and rewardEndTime, and getNewbieMissionCurrentDay counts days
    /// from its startTime.
    /// </summary>
    public const int newbieMissionTimeRef = 3999;

    /// <summary>
    /// Set only by initiailze. It supplies tribe houses, dinos and villagers, the friend list, dino
    /// settings, the limited-time task settings and the coroutines that talk to the server.
    /// </summary>
    private DatabaseManager dbManager;

    /// <summary>
    /// Fixed definitions keyed by taskID. maxCount is the target for most checks, and argument01
    /// holds either a base dino static ID for the dino-group missions or the value that
    /// limitedExploreZone events must match.
    /// </summary>
    public Dictionary<int, MissionStaticInfoObject> settings = new Dictionary<int, MissionStaticInfoObject>();
    /// <summary>
    /// Per-player rows. Sequential groups are read through findSequentialMissionByGroup, which uses
    /// only the first matching row; other groups may hold several rows, each with its own target,
    /// and are handled through findMissionsByGroup.
    /// </summary>
    public List<MissionDynamicInfoObject> missions = new List<MissionDynamicInfoObject>();
    /// <summary>
    /// Task IDs in guide order. sortMissionGuide rebuilds it from settings, insertGuideMission
    /// pushes an entry to the front, and getCurrentGuideMission walks it from the start.
    /// </summary>
    public List<int> guideSorts = new List<int>();

    /// <summary>
    /// Must be called before any progress pass, completeMission or check, because they all
    /// dereference dbManager without a null test.
    /// </summary>
    public void initiailze(DatabaseManager dbManager)
    {
        this.dbManager = dbManager;
    }

    /// <summary>
    /// One full recompute pass. It runs the sequential groups, then the multi-row ordinary groups,
    /// then the newbie groups, then the time-limited groups, and sorts the list last so the order
    /// reflects the flags just written. Nothing in the pass changes count, so calling it repeatedly
    /// is harmless.
    /// </summary>
    public void updateMissionProgress()
    {
        // sequential mission uses at most one row.
        MissionDynamicInfoObject m;
        // Each pair overwrites the finished flag instead of only setting it to true. A check that
        // now fails, such as a wall whose upgrade is in progress, clears a flag set by an earlier
        // pass.
        m = findSequentialMissionByGroup(MissionGroup.upgradeWall);
        if (m != null) m.finished = checkUpgradeWall(m);
        m = findSequentialMissionByGroup(MissionGroup.upgradeArrowTower);
        if (m != null) m.finished = checkUpgradeArrowTower(m);
        m = findSequentialMissionByGroup(MissionGroup.upgradeEggTower);
        if (m != null) m.finished = checkUpgradeEggTower(m);
        m = findSequentialMissionByGroup(MissionGroup.buildZoo);
        if (m != null) m.finished = checkBuildZoo(m);
        m = findSequentialMissionByGroup(MissionGroup.upgradeDino);
        if (m != null) m.finished = checkUpgradeDino(m);
        m = findSequentialMissionByGroup(MissionGroup.craftItem);
        if (m != null) m.finished = checkCraftItem(m);
        m = findSequentialMissionByGroup(MissionGroup.purchaseSpace);
        if (m != null) m.finished = checkPurchaseSpace(m);
        m = findSequentialMissionByGroup(MissionGroup.purchaseGacha);
        if (m != null) m.finished = checkPurchaseGacha(m);
        m = findSequentialMissionByGroup(MissionGroup.addFriend);
        if (m != null) m.finished = checkAddFriend(m);
        m = findSequentialMissionByGroup(MissionGroup.craftRune);
        if (m != null) m.finished = checkCraftRune(m);
        m = findSequentialMissionByGroup(MissionGroup.completeStoryMode);
        if (m != null) m.finished = checkCompleteStoryMode(m);
        m = findSequentialMissionByGroup(MissionGroup.tribeLevelup);
        if (m != null) m.finished = checkTribeLevelup(m);
        m = findSequentialMissionByGroup(MissionGroup.upgradeVoodooTower);
        if (m != null) m.finished = checkUpgradeVoodooTower(m);
        m = findSequentialMissionByGroup(MissionGroup.upgradeLevelTenRune);
        if (m != null) m.finished = checkHadLevelTenRune(m);
        // All eleven daily-order groups share checkDailyOrderMission, which compares count with
        // maxCount. Their counts rise only through the additive case of the three-argument
        // updateMissionProgress.
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderExecutedGacha);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderExecutedPVP);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderCraftDino);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderGetCoin);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderSendClover);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderExplore);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderProducedEvoItem);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderExecutedHelpEvent);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderHarvestFood);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderHarvestGathering);
        if (m != null) m.finished = checkDailyOrderMission(m);
        m = findSequentialMissionByGroup(MissionGroup.dailyOrderHarvestHoney);
        if (m != null) m.finished = checkDailyOrderMission(m);

        m = findSequentialMissionByGroup(MissionGroup.joinOrCreateBand);
        if (m != null) m.finished = checkJoinCreateBand(m);
        m = findSequentialMissionByGroup(MissionGroup.executeRaidPVP);
        if (m != null) m.finished = checkExecuteRaidPVP(m);
        m = findSequentialMissionByGroup(MissionGroup.executeRankPVP);
        if (m != null) m.finished = checkExecuteRankPVP(m);
        m = findSequentialMissionByGroup(MissionGroup.continuousLogin);
        if (m != null) m.finished = checkContinuousLogin(m);
        m = findSequentialMissionByGroup(MissionGroup.dinoExplore);
        if (m != null) m.finished = checkDinoExplore(m);
        m = findSequentialMissionByGroup(MissionGroup.useBattleItem);
        if (m != null) m.finished = checkUseBattleItem(m);
        m = findSequentialMissionByGroup(MissionGroup.pvpRevange);
        if (m != null) m.finished = checkPvpRevange(m);
        m = findSequentialMissionByGroup(MissionGroup.battleFailed);
        if (m != null) m.finished = checkBattleFailed(m);
        m = findSequentialMissionByGroup(MissionGroup.healingVillager);
        if (m != null) m.finished = checkHealingVillager(m);
        m = findSequentialMissionByGroup(MissionGroup.abandonHealing);
        if (m != null) m.finished = checkAbandonHealing(m);
        m = findSequentialMissionByGroup(MissionGroup.friendlyPointGacha);
        if (m != null) m.finished = checkFriendlyPointGacha(m);
        m = findSequentialMissionByGroup(MissionGroup.coinGacha);
        if (m != null) m.finished = checkCoinGacha(m);
        m = findSequentialMissionByGroup(MissionGroup.towerRepair);
        if (m != null) m.finished = checkTowerRepair(m);
        m = findSequentialMissionByGroup(MissionGroup.bandExpContribution);
        if (m != null) m.finished = checkBandExpContribution(m);
        m = findSequentialMissionByGroup(MissionGroup.dinoCollection);
        if (m != null) m.finished = checkDinoCollection(m);
        m = findSequentialMissionByGroup(MissionGroup.dinoSkinCollection);
        if (m != null) m.finished = checkDinoSkinCollection(m);
        m = findSequentialMissionByGroup(MissionGroup.dinoEquipSoul);
        if (m != null) m.finished = checkDinoEquipSoul(m);
        m = findSequentialMissionByGroup(MissionGroup.towerEquipSoul);
        if (m != null) m.finished = checkTowerEquipSoul(m);
        m = findSequentialMissionByGroup(MissionGroup.haveVillager);
        if (m != null) m.finished = checkHaveVillager(m);
        m = findSequentialMissionByGroup(MissionGroup.pvpRankUp);
        if (m != null) m.finished = checkPvpRankUp(m);
        m = findSequentialMissionByGroup(MissionGroup.depositCash);
        if (m != null) m.finished = checkDepositCash(m);

        // non-sequential mission uses more than one row.
        var ms = findMissionsByGroup(MissionGroup.haveRankVillager);
        // Every row of these groups carries its own maxCount, so one group can hold several
        // targets at once, for example one row per required villager rank, and each row is judged
        // on its own.
        if (ms != null) foreach (var _ in ms) _.finished = checkHaveRankVillager(_);
        ms = findMissionsByGroup(MissionGroup.haveStaminaVillager);
        if (ms != null) foreach (var _ in ms) _.finished = checkHaveStaminaVillager(_);
        ms = findMissionsByGroup(MissionGroup.haveProfessionVillager);
        if (ms != null) foreach (var _ in ms) _.finished = checkHaveProfessionVillager(_);

        // 新手任務
        checkNewbieMission();

        // 玩法修正多天有效任務原有秒數固定天數，修正方案為新增任務type，改依DB的max count
        // New time limited tasks
        checkTimeLimitedMission();

        // 將可領獎的排到最上層
        missions.Sort(
            delegate (MissionDynamicInfoObject x, MissionDynamicInfoObject y)
            {
                // Rows are ordered by ascending getSortValue, which is given the definition's
                // globalSort. A row whose taskID is missing from settings makes the indexer throw
                // KeyNotFoundException inside the comparer. List.Sort is not stable, so rows with
                // equal values may swap places between passes.
                return x.getSortValue(this.settings[x.taskID].globalSort)
                    .CompareTo(y.getSortValue(this.settings[y.taskID].globalSort));
            }
        );
    }

    /// <summary>
    /// Recomputes the finished flag of the newbie rows. Most of these groups reuse the ordinary
    /// check that has the same meaning. The login and discount days are looked up one row per
    /// group, and all other groups are handled per row.
    /// </summary>
    private void checkNewbieMission()
    {
        MissionDynamicInfoObject m;     // sequential mission uses at most one row.
        List<MissionDynamicInfoObject> ms;  // non-sequential mission uses more than one row.

        ms = findMissionsByGroup(MissionGroup.newbieTribeLevelup);
        if (ms != null) foreach (var _ in ms) _.finished = checkTribeLevelup(_);
        ms = findMissionsByGroup(MissionGroup.newbieCompleteStoryMode);
        // The result is compared with the literal 5, not with maxCount. Here maxCount is the
        // chapter number that getPerfectComplete scans, so the row finishes only when all five
        // scanned stages hold the perfect-clear value.
        if (ms != null) foreach (var _ in ms) _.finished = getPerfectComplete(_) == 5;
        ms = findMissionsByGroup(MissionGroup.newbieTenSoulgemGacha);
        // The ten-soulgem and one-soulgem newbie groups both use checkPurchaseGacha, so they
        // differ only in each row's maxCount and in which event feeds their count.
        if (ms != null) foreach (var _ in ms) _.finished = checkPurchaseGacha(_);
        ms = findMissionsByGroup(MissionGroup.newbieBandExpContribution);
        if (ms != null) foreach (var _ in ms) _.finished = checkBandExpContribution(_);
        ms = findMissionsByGroup(MissionGroup.newbieExecuteRaidPVP);
        if (ms != null) foreach (var _ in ms) _.finished = checkExecuteRaidPVP(_);
        ms = findMissionsByGroup(MissionGroup.newbieOneFriendlyGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkFriendlyPointGacha(_);
        ms = findMissionsByGroup(MissionGroup.newbieDinoLevelReach);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeDino(_);
        ms = findMissionsByGroup(MissionGroup.newbieDinoExplore);
        if (ms != null) foreach (var _ in ms) _.finished = checkDinoExplore(_);
        ms = findMissionsByGroup(MissionGroup.newbieTenCoinGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkCoinGacha(_);
        ms = findMissionsByGroup(MissionGroup.newbieAddFriend);
        if (ms != null) foreach (var _ in ms) _.finished = checkAddFriend(_);
        ms = findMissionsByGroup(MissionGroup.newbieCraftEvoItem);
        if (ms != null) foreach (var _ in ms) _.finished = checkCraftItem(_);
        ms = findMissionsByGroup(MissionGroup.newbieCraftBattleItem);
        if (ms != null) foreach (var _ in ms) _.finished = checkCraftBattleItem(_);

        ms = findMissionsByGroup(MissionGroup.newbieHaveVillager);
        if (ms != null) foreach (var _ in ms) _.finished = checkHaveVillager(_);
        ms = findMissionsByGroup(MissionGroup.newbieCraftRune);
        if (ms != null) foreach (var _ in ms) _.finished = checkCraftRune(_);
        ms = findMissionsByGroup(MissionGroup.newbieDinoEquipSoul);
        if (ms != null) foreach (var _ in ms) _.finished = checkDinoEquipSoul(_);
        ms = findMissionsByGroup(MissionGroup.newbieUpgradeEggTower);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeEggTower(_);
        ms = findMissionsByGroup(MissionGroup.newbieUseBattleItem);
        if (ms != null) foreach (var _ in ms) _.finished = checkUseBattleItem(_);
        ms = findMissionsByGroup(MissionGroup.newbieHealingVillager);
        if (ms != null) foreach (var _ in ms) _.finished = checkHealingVillager(_);
        ms = findMissionsByGroup(MissionGroup.newbieExecuteRankPVP);
        if (ms != null) foreach (var _ in ms) _.finished = checkExecuteRankPVP(_);
        ms = findMissionsByGroup(MissionGroup.newbieOneSoulgemGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkPurchaseGacha(_);

        // The seven daily login groups. Each group is read as a single row, so only the first row
        // found for a day is ever updated.
        MissionGroup[] newbieLoginMissionGroup = new MissionGroup[]
        {
            MissionGroup.newbieLoginDay1,
            MissionGroup.newbieLoginDay2,
            MissionGroup.newbieLoginDay3,
            MissionGroup.newbieLoginDay4,
            MissionGroup.newbieLoginDay5,
            MissionGroup.newbieLoginDay6,
            MissionGroup.newbieLoginDay7,
        };

        foreach (var _ in newbieLoginMissionGroup)
        {
            // Login rows finish purely by time. checkNewbieLogin ignores count and tests whether
            // the current time has reached the row's startTime, so each day's row opens as soon as
            // its start passes.
            m = findSequentialMissionByGroup(_);
            if (m != null) m.finished = checkNewbieLogin(m);
        }

        // The seven discount-purchase groups. A row's count becomes 1 only through the matching
        // case in the three-argument updateMissionProgress.
        MissionGroup[] newbieDiscountGroup = new MissionGroup[]
        {
            MissionGroup.newbieDiscountPurchaseDay1,
            MissionGroup.newbieDiscountPurchaseDay2,
            MissionGroup.newbieDiscountPurchaseDay3,
            MissionGroup.newbieDiscountPurchaseDay4,
            MissionGroup.newbieDiscountPurchaseDay5,
            MissionGroup.newbieDiscountPurchaseDay6,
            MissionGroup.newbieDiscountPurchaseDay7,
        };

        foreach (var _ in newbieDiscountGroup)
        {
            m = findSequentialMissionByGroup(_);
            // checkNewbieDiscountPurchase requires count of at least 1, whatever maxCount is;
            // maxCount is used only to match the purchase when the count is set.
            if (m != null) m.finished = checkNewbieDiscountPurchase(m);
        }

        ms = findMissionsByGroup(MissionGroup.newbieDinoSoulExp);
        // Soul experience is counted, not read from the dinos. The row finishes when the
        // accumulated count reaches maxCount.
        if (ms != null) foreach (var _ in ms) _.finished = checkNewbieDinoSoulExp(_);
    }

    /// <summary>
    /// Recomputes the finished flags of the time-limited groups, every one of which may hold
    /// several rows. The flags here ignore the active window; isAnyTimeLimitedFinished and
    /// hasTimeLimitedMission apply the start and end times separately.
    /// </summary>
    private void checkTimeLimitedMission()
    {
        // Non-sequential mission uses more than one row.
        var ms = findMissionsByGroup(MissionGroup.limitedContinuousLogin);
        if (ms != null) foreach (var _ in ms) _.finished = checkContinuousLogin(_);
        ms = findMissionsByGroup(MissionGroup.limitedDepositSoulgem);
        if (ms != null) foreach (var _ in ms) _.finished = checkLimitedDepositSoulgem(_);
        ms = findMissionsByGroup(MissionGroup.limitedConsumeSoulgem);
        if (ms != null) foreach (var _ in ms) _.finished = checkLimitedConsumeSoulgem(_);
        ms = findMissionsByGroup(MissionGroup.limitedTribeLevelup);
        if (ms != null) foreach (var _ in ms) _.finished = checkTribeLevelup(_);
        ms = findMissionsByGroup(MissionGroup.limitedCompleteStoryMode);
        // Same five-stage perfect-clear rule as the newbie version, with maxCount giving the
        // chapter to scan.
        if (ms != null) foreach (var _ in ms) _.finished = getPerfectComplete(_) == 5;
        ms = findMissionsByGroup(MissionGroup.limitedOneCoinGacha);
        // The one-pull and ten-pull coin gacha groups share checkCoinGacha. Each has its own
        // count, fed by its own event, and is compared with its own maxCount.
        if (ms != null) foreach (var _ in ms) _.finished = checkCoinGacha(_);
        ms = findMissionsByGroup(MissionGroup.limitedTenCoinGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkCoinGacha(_);
        ms = findMissionsByGroup(MissionGroup.limitedOneSoulgemGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkPurchaseGacha(_);
        ms = findMissionsByGroup(MissionGroup.limitedTenSoulgemGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkPurchaseGacha(_);
        ms = findMissionsByGroup(MissionGroup.limitedOneFriendlyGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkFriendlyPointGacha(_);
        ms = findMissionsByGroup(MissionGroup.limitedTenFriendlyGacha);
        if (ms != null) foreach (var _ in ms) _.finished = checkFriendlyPointGacha(_);
        ms = findMissionsByGroup(MissionGroup.limitedExecuteRaidPVP);
        if (ms != null) foreach (var _ in ms) _.finished = checkExecuteRaidPVP(_);
        ms = findMissionsByGroup(MissionGroup.limitedExecuteRankPVP);
        if (ms != null) foreach (var _ in ms) _.finished = checkExecuteRankPVP(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoLevelReach);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeDino(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoExplore);
        if (ms != null) foreach (var _ in ms) _.finished = checkDinoExplore(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoSoulExp);
        // Reuses the newbie soul-experience check, which is a plain count-versus-maxCount test, so
        // the limited group behaves identically.
        if (ms != null) foreach (var _ in ms) _.finished = checkNewbieDinoSoulExp(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoEquipSoul);
        if (ms != null) foreach (var _ in ms) _.finished = checkDinoEquipSoul(_);
        ms = findMissionsByGroup(MissionGroup.limitedCraftRune);
        if (ms != null) foreach (var _ in ms) _.finished = checkCraftRune(_);
        ms = findMissionsByGroup(MissionGroup.limitedCraftEvoItem);
        if (ms != null) foreach (var _ in ms) _.finished = checkCraftItem(_);   // treated as crafting items
        ms = findMissionsByGroup(MissionGroup.limitedCraftBattleItem);
        if (ms != null) foreach (var _ in ms) _.finished = checkCraftBattleItem(_);   // treated as crafting items
        ms = findMissionsByGroup(MissionGroup.limitedUseBattleItem);
        if (ms != null) foreach (var _ in ms) _.finished = checkUseBattleItem(_);
        ms = findMissionsByGroup(MissionGroup.limitedHealingVillager);
        if (ms != null) foreach (var _ in ms) _.finished = checkHealingVillager(_);
        ms = findMissionsByGroup(MissionGroup.limitedUpgradeVoodooTower);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeVoodooTower(_);
        ms = findMissionsByGroup(MissionGroup.limitedUpgradeArrowTower);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeArrowTower(_);
        ms = findMissionsByGroup(MissionGroup.limitedUpgradeEggTower);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeEggTower(_);
        ms = findMissionsByGroup(MissionGroup.limitedUpgradeWallTower);
        if (ms != null) foreach (var _ in ms) _.finished = checkUpgradeWall(_);
        ms = findMissionsByGroup(MissionGroup.limitedBandExpContribution);
        if (ms != null) foreach (var _ in ms) _.finished = checkBandExpContribution(_);
        ms = findMissionsByGroup(MissionGroup.limitedAddFriend);
        if (ms != null) foreach (var _ in ms) _.finished = checkAddFriend(_);
        ms = findMissionsByGroup(MissionGroup.limitedHaveVillager);
        if (ms != null) foreach (var _ in ms) _.finished = checkHaveVillager(_);

        ms = findMissionsByGroup(MissionGroup.limitedHarvestCoin);
        // Each harvest, market and harvest-any group is a pure counter: the row finishes once the
        // accumulated count reaches its maxCount.
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestMeat);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestGrass);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestFish);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestShell);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestWood);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestStone);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestHoney);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedMarketSoulgem);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedMarketSummonPoint);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedMarketHocPoint);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedMarketAll);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedHarvestAny);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);

        ms = findMissionsByGroup(MissionGroup.limitedDinoGroupStarLv);
        // The three dino-group level checks read live dino state. They take the highest star
        // level, level or soul level among owned dinos in the evolution line that starts at the
        // row's argument01, and compare it with maxCount.
        if (ms != null) foreach (var _ in ms) _.finished = checkLimitedDinoGroupStarLv(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoGroupLv);
        if (ms != null) foreach (var _ in ms) _.finished = checkLimitedDinoGroupLv(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoGroupSoulLv);
        if (ms != null) foreach (var _ in ms) _.finished = checkLimitedDinoGroupSoulLv(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoGroupPvpRaid);
        // The raid and rank dino-group counters rise only for events whose dino belongs to the
        // row's evolution line, as filtered in the three-argument updateMissionProgress.
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedDinoGroupPvpRank);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
        ms = findMissionsByGroup(MissionGroup.limitedExploreZone);
        if (ms != null) foreach (var _ in ms) _.finished = checkCount(_);
    }

    /// <summary>
    /// Convenience overload for events that carry a single value. arg02 becomes -1, and only the
    /// dino-group PvP and explore-zone cases read arg02.
    /// </summary>
    public void updateMissionProgress(MissionGroup group, int counterAdd)
    {
        updateMissionProgress(group, counterAdd, -1);
    }

    /// <summary>
    /// Applies one game event to the matching rows, then runs the full pass. arg01 is usually the
    /// amount to add; for the dino-group PvP cases it is the dino static ID, and for explore-zone
    /// it is the value matched against argument01, with arg02 as the amount. Groups with no case
    /// only trigger the refresh.
    /// </summary>
    public void updateMissionProgress(MissionGroup group, int arg01, int arg02)
    {
        switch (group)
        {
            case MissionGroup.executeRaidPVP:
            case MissionGroup.executeRankPVP:
            case MissionGroup.dinoExplore:
            case MissionGroup.useBattleItem:
            case MissionGroup.pvpRevange:
            case MissionGroup.battleFailed:
            case MissionGroup.healingVillager:
            case MissionGroup.abandonHealing:
            case MissionGroup.friendlyPointGacha:
            case MissionGroup.coinGacha:
            case MissionGroup.towerRepair:
            case MissionGroup.bandExpContribution:
            case MissionGroup.dailyOrderExecutedGacha:
            case MissionGroup.dailyOrderExecutedPVP:
            case MissionGroup.dailyOrderCraftDino:
            case MissionGroup.dailyOrderGetCoin:
            case MissionGroup.dailyOrderSendClover:
            case MissionGroup.dailyOrderExplore:
            case MissionGroup.dailyOrderProducedEvoItem:
            case MissionGroup.dailyOrderExecutedHelpEvent:
            case MissionGroup.dailyOrderHarvestFood:
            case MissionGroup.dailyOrderHarvestGathering:
            case MissionGroup.dailyOrderHarvestHoney:
            case MissionGroup.upgradeLevelTenRune:
            case MissionGroup.joinOrCreateBand:
            case MissionGroup.depositCash:
            case MissionGroup.purchaseGacha:
            case MissionGroup.craftRune:
            case MissionGroup.craftItem:
                // Additive counters for sequential groups. Only the first row of the group is
                // increased, and when no row exists the event is dropped.
                MissionDynamicInfoObject m = findSequentialMissionByGroup(group);
                if (m != null) m.count += arg01;
                break;
            case MissionGroup.pvpRankUp:
                m = findSequentialMissionByGroup(group);
                // Keeps the best value seen rather than a sum. With count 12, an event of 9 leaves
                // 12, while an event of 15 raises it to 15.
                if (m != null) m.count = Mathf.Max(m.count, arg01);
                break;
            case MissionGroup.limitedDinoGroupPvpRaid:
            case MissionGroup.limitedDinoGroupPvpRank:
                List<MissionDynamicInfoObject> ms = findMissionsByGroup(group);
                // Adds arg02 to each row whose base dino, argument01, is the event's dino arg01 or
                // an ancestor of it in the evolution chain. If the base evolves A→B→C, an event
                // for dino C counts toward rows based on A, B or C.
                if (ms != null) foreach(var _ in ms) if (isDinoHigherGroup(
                    settings[_.taskID].argument01, arg01)) _.count += arg02;
                break;
            case MissionGroup.limitedExploreZone:
                ms = findMissionsByGroup(group);
                // Only rows whose argument01 equals arg01 are increased, so the same event type
                // can advance different rows depending on the value it carries.
                if (ms != null) foreach (var _ in ms) if (arg01 ==
                    settings[_.taskID].argument01) _.count += arg02;
                break;
            case MissionGroup.limitedDepositSoulgem:
            case MissionGroup.limitedConsumeSoulgem:
            case MissionGroup.limitedOneCoinGacha:
            case MissionGroup.limitedTenCoinGacha:
            case MissionGroup.limitedOneSoulgemGacha:
            case MissionGroup.limitedTenSoulgemGacha:
            case MissionGroup.limitedOneFriendlyGacha:
            case MissionGroup.limitedTenFriendlyGacha:
            case MissionGroup.limitedExecuteRaidPVP:
            case MissionGroup.limitedExecuteRankPVP:
            case MissionGroup.limitedDinoExplore:
            case MissionGroup.limitedDinoSoulExp:
            case MissionGroup.limitedCraftRune:
            case MissionGroup.limitedCraftEvoItem:
            case MissionGroup.limitedCraftBattleItem:
            case MissionGroup.limitedUseBattleItem:
            case MissionGroup.limitedHealingVillager:
            case MissionGroup.limitedBandExpContribution:
            case MissionGroup.limitedHarvestCoin:
            case MissionGroup.limitedHarvestMeat:
            case MissionGroup.limitedHarvestGrass:
            case MissionGroup.limitedHarvestFish:
            case MissionGroup.limitedHarvestShell:
            case MissionGroup.limitedHarvestWood:
            case MissionGroup.limitedHarvestStone:
            case MissionGroup.limitedHarvestHoney:
            case MissionGroup.limitedMarketSoulgem:
            case MissionGroup.limitedMarketSummonPoint:
            case MissionGroup.limitedMarketHocPoint:
            case MissionGroup.limitedMarketAll:
            case MissionGroup.limitedHarvestAny:
            case MissionGroup.newbieTenSoulgemGacha:
            case MissionGroup.newbieBandExpContribution:
            case MissionGroup.newbieExecuteRaidPVP:
            case MissionGroup.newbieOneFriendlyGacha:
            case MissionGroup.newbieDinoExplore:
            case MissionGroup.newbieTenCoinGacha:
            case MissionGroup.newbieCraftEvoItem:
            case MissionGroup.newbieCraftBattleItem:
            case MissionGroup.newbieCraftRune:
            case MissionGroup.newbieUseBattleItem:
            case MissionGroup.newbieDinoSoulExp:
            case MissionGroup.newbieHealingVillager:
            case MissionGroup.newbieExecuteRankPVP:
            case MissionGroup.newbieOneSoulgemGacha:
                // Multi-row additive counters. Every row of the group is increased by arg01, so
                // several rows with different maxCount values advance together.
                ms = findMissionsByGroup(group);
                if (ms != null) foreach(var _ in ms) _.count += arg01;
                break;
            case MissionGroup.newbieDiscountPurchaseDay1:
            case MissionGroup.newbieDiscountPurchaseDay2:
            case MissionGroup.newbieDiscountPurchaseDay3:
            case MissionGroup.newbieDiscountPurchaseDay4:
            case MissionGroup.newbieDiscountPurchaseDay5:
            case MissionGroup.newbieDiscountPurchaseDay6:
            case MissionGroup.newbieDiscountPurchaseDay7:
                m = findSequentialMissionByGroup(group);
                // Sets count to 1, never more, and only when the row's maxCount equals arg01. With
                // maxCount 2, an event with arg01 2 completes it, and an event with arg01 3 leaves
                // it unchanged.
                if (m != null && settings[m.taskID].maxCount == arg01) m.count = 1;
                break;
            case MissionGroup.equipSoliderTutor:
                ms = findMissionsByGroup(group);
                // Assigns arg01 directly instead of adding it, so each event replaces the previous
                // value on every row of this group.
                if (ms != null) foreach (var _ in ms) _.count = arg01;
                break;
            default:
                break;
        }
        // Always runs, including for groups that fell to the default case, so the flags and order
        // stay in line with the tribe state read by the other checks.
        updateMissionProgress();
    }

    /// <summary>
    /// Adds to the first row with this exact taskID, whatever its group, then runs the full pass.
    /// An unknown taskID only triggers the refresh.
    /// </summary>
    public void upgradeMissionProgressByTask(int taskID, int counterAdd)
    {
        MissionDynamicInfoObject m = missions.Find(x => x.taskID == taskID);
        if (m != null) m.count += counterAdd;
        updateMissionProgress();
    }

    /// <summary>
    /// Returns the first row whose groupID equals the enum value, or null when none does, because
    /// List.Find returns the default value.
    /// </summary>
    MissionDynamicInfoObject findSequentialMissionByGroup(MissionGroup group)
    {
        int id = (int)group;
        return missions.Find(x => x.groupID == id);
    }

    /// <summary>
    /// Returns every row of the group in list order. List.FindAll returns an empty list, not null,
    /// when nothing matches, so the callers' loops simply do nothing.
    /// </summary>
    List<MissionDynamicInfoObject> findMissionsByGroup(MissionGroup group)
    {
        int id = (int)group;
        return missions.FindAll(x => x.groupID == id);
    }

    /// <summary>
    /// Coroutine that claims a finished mission. It shows the connecting splash, asks the server
    /// for the gift, reloads the seven-day list for newbie rows or the normal list otherwise,
    /// applies the rewards to the local tribe, hides the splash, optionally shows a dialog, and
    /// finally runs the progress pass again.
    /// </summary>
    public IEnumerator completeMission(MissionDynamicInfoObject mission)
    {
        // Unfinished rows end the coroutine before any server call or splash, so callers may pass
        // any row.
        if (!mission.finished) yield break;

        SystemDialog.showConnectingSplash();
        // The reward request finishes before the reload starts, so the reloaded list reflects the
        // claim. isNewbieMission is evaluated after this call, using whatever settings hold at
        // that moment.
        yield return StartCoroutine(dbManager.receiveTaskGift(mission.taskID));

        if (isNewbieMission(mission))
            yield return StartCoroutine(dbManager.read7DayTasks(this));
        else
            yield return StartCoroutine(dbManager.readTasks(this));

        int peopleCreated = 0;
        // Rewards are read from settings after the reload and applied to dbManager.tribeInfo one
        // by one. Items whose type lies between 5001 and 5999 also add their amount to
        // peopleCreated; for example, two such items of 1 and 2 give 3, which feeds the formatted
        // message.
        foreach (var item in settings[mission.taskID].rewards)
        {
            item.addToTribe(dbManager.tribeInfo);
            if (item.type >= 5001 && item.type <= 5999)
                peopleCreated += item.amount;
        }
        SystemDialog.hideConnectingSplash();

        // 補償：獲得村民的話，顯示補償獎勵訊息。
        if (peopleCreated > 0) yield return StartCoroutine(SystemDialog.confirmDialog(string.Format(dbManager.localeString(
            "dialogs", "mail", "convertPeople"), peopleCreated), string.Empty));

        // Recomputes flags and order after the reward is applied and the list reloaded.
        updateMissionProgress();
    }

    /// <summary>
    /// True when any finished row's definition is daily, ordinary or achievement. Newbie rows,
    /// whose groupType is in 100–199, never satisfy it. A finished row whose taskID is missing from
    /// settings makes the indexer throw.
    /// </summary>
    public bool isAnythingFinished()
    {
        if (missions == null) return false;

        return missions.Find(x => x.finished && (settings[x.taskID].groupType == (int)MissionType.daily || settings[x.taskID].groupType == (int)MissionType.ordinary || settings[x.taskID].groupType == (int)MissionType.achievement)) != null ? true : false;
    }

    /// <summary>
    /// These three helpers each test one groupType through the matching is...Mission helper; each
    /// returns false when missions is null.
    /// </summary>
    public bool isAnyDailyFinished()
    {
        if (missions == null) return false;

        return missions.Find(x => x.finished && isDailyMission(x)) != null ? true : false;
    }

    public bool isAnyOrdinaryFinished()
    {
        if (missions == null) return false;

        return missions.Find(x => x.finished && isOrdinaryMission(x)) != null ? true : false;
    }

    public bool isAnyAchievementFinished()
    {
        if (missions == null) return false;

        return missions.Find(x => x.finished && isAchievementMission(x)) != null ? true : false;
    }

    /// <summary>
    /// Only the first finished newbie row in list order is considered, and it counts only once the
    /// current time has reached its startTime.
    /// </summary>
    public bool isAnyNewbieFinished()
    {
        if (missions == null) return false;

        MissionDynamicInfoObject m;
        m = missions.Find(x => x.finished && isNewbieMission(x));
        if (m != null && DatabaseManager.now >= m.startTime) return true;
        else return false;
    }

    // 玩法修正多天有效任務原有秒數固定天數，修正方案為新增任務type，改依DB的max count
    public bool isAnyTimeLimitedFinished()
    {
        if (missions == null)
            return false;

        MissionDynamicInfoObject m;
        m = missions.Find(x => x.finished && isTimeLimitedMission(x));
        // Only the first finished time-limited row in list order is considered. It counts when the
        // current time lies within its startTime and finishEndTime, both ends included.
        if (m != null && DatabaseManager.now >= m.startTime && DatabaseManager.now <= m.finishEndTime)
            return true;
        else return false;
    }

    /// <summary>
    /// Rebuilds guideSorts from settings: definitions with a positive guideSort are sorted
    /// ascending by it, and their task IDs are stored in that order. With A at 3, B at 1 and C at
    /// 0, the result is B then A, and C is left out. Entries added earlier by insertGuideMission
    /// are discarded.
    /// </summary>
    public void sortMissionGuide()
    {
        List<Pair<int, int>> mis = new List<Pair<int, int>>();
        foreach (MissionStaticInfoObject m in settings.Values)
        {
            if (m.guideSort > 0)
                mis.Add(new Pair<int, int>(m.taskID, m.guideSort));
        }

        // List.Sort is not stable, so definitions that share a guideSort value may come out in any
        // order relative to each other.
        mis.Sort(delegate (Pair<int, int> x, Pair<int, int> y) { return x.second.CompareTo(y.second); });

        guideSorts.Clear();
        for (int m = 0; m < mis.Count; m++)
            guideSorts.Add(mis[m].first);
    }

    /// <summary>
    /// Returns the first row, in guide order, that exists in missions and is not a finished
    /// tutorial mission. Finished rows outside 500–999 are still returned. Returns null when the
    /// list is exhausted.
    /// </summary>
    public MissionDynamicInfoObject getCurrentGuideMission()
    {
        for (int i = 0; i < guideSorts.Count; i++)
        {
            MissionDynamicInfoObject m = missions.Find(x => x.taskID == guideSorts[i]);
            if (m != null && !isFinishedTutorialMission(m))
                return m;
        }
        return null;
    }

    /// <summary>
    /// A tutorial mission here is one whose taskID is at least 500 and below 1000; the result also
    /// requires its finished flag.
    /// </summary>
    private bool isFinishedTutorialMission(MissionDynamicInfoObject m)
    {
        return (m.taskID >= missionTutorialStart && m.taskID < 1000 && m.finished);
    }

    /// <summary>
    /// Puts the task ahead of every sorted entry, so getCurrentGuideMission tries it first until
    /// the next sortMissionGuide clears the list.
    /// </summary>
    public void insertGuideMission(int taskID)
    {
        guideSorts.Insert(0, taskID);
    }

    /// <summary>
    /// Builds the progress figures for display. Count-driven groups report count against maxCount,
    /// state-driven groups read live values against maxCount, and groups that can only be met or
    /// unmet report 0 or 1 against 1.
    /// </summary>
    public MissionProgress getMissionProgress(MissionDynamicInfoObject mission)
    {
        int current;
        int target;
        switch ((MissionGroup)mission.groupID)
        {
            case MissionGroup.buildZoo:
                current = getZooCount();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.purchaseSpace:
                current = getSpaceCount();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.addFriend:
            case MissionGroup.limitedAddFriend:
            case MissionGroup.newbieAddFriend:
                current = getFriend();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.tribeLevelup:
            case MissionGroup.limitedTribeLevelup:
            case MissionGroup.newbieTribeLevelup:
                current = getTribeLevel();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.upgradeWall:
            case MissionGroup.limitedUpgradeWallTower:
                // The yes/no groups from here on convert their check into 1 or 0 over a target of
                // 1, so the text reads "0/1" until the condition holds and then "1/1".
                current = checkUpgradeWall(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.upgradeArrowTower:
            case MissionGroup.limitedUpgradeArrowTower:
                current = checkUpgradeArrowTower(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.upgradeEggTower:
            case MissionGroup.limitedUpgradeEggTower:
            case MissionGroup.newbieUpgradeEggTower:
                current = checkUpgradeEggTower(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.upgradeDino:
                current = checkUpgradeDino(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.limitedDinoLevelReach:
            case MissionGroup.newbieDinoLevelReach:
                // Level-reach groups show the highest level among all owned dinos, which may
                // exceed maxCount, so the displayed ratio can go above 1.
                current = getHighestLevelDino();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.upgradeVoodooTower:
            case MissionGroup.limitedUpgradeVoodooTower:
                current = checkUpgradeVoodooTower(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.completeStoryMode:
                current = checkCompleteStoryMode(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.limitedCompleteStoryMode:
            case MissionGroup.newbieCompleteStoryMode:
                // The current value is the number of perfectly cleared stages in the chapter given
                // by maxCount, over a fixed target of 5.
                current = getPerfectComplete(mission);
                target = 5;
                break;

            case MissionGroup.upgradeLevelTenRune:
                current = checkHadLevelTenRune(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.dinoCollection:
                current = getDinoBookSize();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.dinoSkinCollection:
                current = getDinoSkinCount();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.dinoEquipSoul:
            case MissionGroup.limitedDinoEquipSoul:
            case MissionGroup.newbieDinoEquipSoul:
                current = getDinoEquipSoulCount();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.towerEquipSoul:
                current = getTowerEquipSoulCount();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.haveVillager:
            case MissionGroup.limitedHaveVillager:
            case MissionGroup.newbieHaveVillager:
                current = getVillagerCount();
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.pvpRankUp:
                // For rank-up, count already holds the best value kept by updateMissionProgress,
                // so it is shown directly against maxCount.
                current = mission.count;
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.depositCash:
                current = checkDepositCash(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.haveRankVillager:
                current = checkHaveRankVillager(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.haveStaminaVillager:
                current = checkHaveStaminaVillager(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.haveProfessionVillager:
                current = checkHaveProfessionVillager(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.newbieLoginDay1:
            case MissionGroup.newbieLoginDay2:
            case MissionGroup.newbieLoginDay3:
            case MissionGroup.newbieLoginDay4:
            case MissionGroup.newbieLoginDay5:
            case MissionGroup.newbieLoginDay6:
            case MissionGroup.newbieLoginDay7:
                current = checkNewbieLogin(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.newbieDiscountPurchaseDay1:
            case MissionGroup.newbieDiscountPurchaseDay2:
            case MissionGroup.newbieDiscountPurchaseDay3:
            case MissionGroup.newbieDiscountPurchaseDay4:
            case MissionGroup.newbieDiscountPurchaseDay5:
            case MissionGroup.newbieDiscountPurchaseDay6:
            case MissionGroup.newbieDiscountPurchaseDay7:
                current = checkNewbieDiscountPurchase(mission) ? 1 : 0;
                target = 1;
                break;

            case MissionGroup.limitedDinoGroupStarLv:
                current = getMaxDinoGroupStarLevel(mission);
                target = settings[mission.taskID].maxCount;
                break;
            case MissionGroup.limitedDinoGroupLv:
                current = getMaxDinoGroupLevel(mission);
                target = settings[mission.taskID].maxCount;
                break;
            case MissionGroup.limitedDinoGroupSoulLv:
                current = getMaxDinoGroupSoulLevel(mission);
                target = settings[mission.taskID].maxCount;
                break;

            case MissionGroup.limitedContinuousLogin:
            case MissionGroup.limitedDepositSoulgem:
            case MissionGroup.limitedConsumeSoulgem:
            case MissionGroup.limitedOneCoinGacha:
            case MissionGroup.limitedTenCoinGacha:
            case MissionGroup.limitedOneSoulgemGacha:
            case MissionGroup.limitedTenSoulgemGacha:
            case MissionGroup.limitedOneFriendlyGacha:
            case MissionGroup.limitedTenFriendlyGacha:
            case MissionGroup.limitedExecuteRaidPVP:
            case MissionGroup.limitedExecuteRankPVP:
            case MissionGroup.limitedDinoExplore:
            case MissionGroup.limitedDinoSoulExp:
            case MissionGroup.limitedCraftRune:
            case MissionGroup.limitedCraftEvoItem:
            case MissionGroup.limitedCraftBattleItem:
            case MissionGroup.limitedUseBattleItem:
            case MissionGroup.limitedHealingVillager:
            case MissionGroup.limitedBandExpContribution:
            case MissionGroup.limitedHarvestCoin:
            case MissionGroup.limitedHarvestMeat:
            case MissionGroup.limitedHarvestGrass:
            case MissionGroup.limitedHarvestFish:
            case MissionGroup.limitedHarvestShell:
            case MissionGroup.limitedHarvestWood:
            case MissionGroup.limitedHarvestStone:
            case MissionGroup.limitedHarvestHoney:
            case MissionGroup.limitedMarketSoulgem:
            case MissionGroup.limitedMarketSummonPoint:
            case MissionGroup.limitedMarketHocPoint:
            case MissionGroup.limitedMarketAll:
            case MissionGroup.limitedHarvestAny:
            case MissionGroup.limitedDinoGroupPvpRaid:
            case MissionGroup.limitedDinoGroupPvpRank:
            case MissionGroup.limitedExploreZone:
            case MissionGroup.craftItem:
            case MissionGroup.purchaseGacha:
            case MissionGroup.craftRune:
            case MissionGroup.executeRaidPVP:
            case MissionGroup.executeRankPVP:
            case MissionGroup.continuousLogin:
            case MissionGroup.dinoExplore:
            case MissionGroup.useBattleItem:
            case MissionGroup.pvpRevange:
            case MissionGroup.battleFailed:
            case MissionGroup.healingVillager:
            case MissionGroup.abandonHealing:
            case MissionGroup.friendlyPointGacha:
            case MissionGroup.coinGacha:
            case MissionGroup.towerRepair:
            case MissionGroup.bandExpContribution:

            case MissionGroup.newbieTenSoulgemGacha:
            case MissionGroup.newbieBandExpContribution:
            case MissionGroup.newbieExecuteRaidPVP:
            case MissionGroup.newbieOneFriendlyGacha:
            case MissionGroup.newbieDinoExplore:
            case MissionGroup.newbieTenCoinGacha:
            case MissionGroup.newbieCraftEvoItem:
            case MissionGroup.newbieCraftBattleItem:
            case MissionGroup.newbieCraftRune:
            case MissionGroup.newbieUseBattleItem:
            case MissionGroup.newbieDinoSoulExp:
            case MissionGroup.newbieHealingVillager:
            case MissionGroup.newbieExecuteRankPVP:
            case MissionGroup.newbieOneSoulgemGacha:
            case MissionGroup.dailyOrderExecutedGacha:
            case MissionGroup.dailyOrderExecutedPVP:
            case MissionGroup.dailyOrderCraftDino:
            case MissionGroup.dailyOrderGetCoin:
            case MissionGroup.dailyOrderSendClover:
            case MissionGroup.dailyOrderExplore:
            case MissionGroup.dailyOrderProducedEvoItem:
            case MissionGroup.dailyOrderExecutedHelpEvent:
            case MissionGroup.dailyOrderHarvestFood:
            case MissionGroup.dailyOrderHarvestGathering:
            case MissionGroup.dailyOrderHarvestHoney:
            case MissionGroup.tutorial:
            case MissionGroup.shortTutorial:
                // All counter groups, including the tutorial rows, show the stored count against
                // maxCount.
                current = mission.count;
                target = settings[mission.taskID].maxCount;
                break;

            default:
                // Any group without a case shows "0/1" and a ratio of 0, whatever its real state.
                current = 0;
                target = 1;
                break;
        }

        // Float division, so a count of 3 against a maxCount of 5 gives 0.6 and "3/5". A maxCount
        // of 0 gives Infinity or NaN instead of throwing.
        float ratio = (float)current / target;
        string ratioTxt = current.ToString() + "/" + target.ToString();

        return new MissionProgress(ratio, ratioTxt);
    }

    /// <summary>
    /// Shared count-versus-maxCount test used by the harvest, market, dino-group PvP and
    /// explore-zone groups.
    /// </summary>
    bool checkCount(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// True when any wall that is not being upgraded has reached maxCount. With maxCount 5, walls
    /// at levels 4 and 5 succeed; if the level-5 wall is upgrading and the other is at 4, the check
    /// fails, and the pass clears the flag.
    /// </summary>
    bool checkUpgradeWall(MissionDynamicInfoObject mission)
    {
        foreach (HouseDynamicInfoObject house in dbManager.tribeInfo.houses)
        {
            if (house.type != (int)HouseType.wall) continue;      // wall type = 4
            if (house.profitType == (int)HouseProfitType.Upgrading) continue;    // wall upgrade profit type
            if (house.level >= settings[mission.taskID].maxCount) return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as the wall check, for arrow towers: any one tower not being upgraded, at a level
    /// of at least maxCount, is enough.
    /// </summary>
    bool checkUpgradeArrowTower(MissionDynamicInfoObject mission)
    {
        foreach (HouseDynamicInfoObject house in dbManager.tribeInfo.houses)
        {
            if (house.type != (int)HouseType.arrowTower) continue;      // arrow tower type = 2
            if (house.profitType == (int)HouseProfitType.Upgrading) continue;    // arrow tower upgrade profit type
            if (house.level >= settings[mission.taskID].maxCount) return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule for egg towers. The newbie and limited egg tower groups use this check as well.
    /// </summary>
    bool checkUpgradeEggTower(MissionDynamicInfoObject mission)
    {
        foreach (HouseDynamicInfoObject house in dbManager.tribeInfo.houses)
        {
            if (house.type != (int)HouseType.eggTower) continue;      // egg tower type = 3
            if (house.profitType == (int)HouseProfitType.Upgrading) continue;    // egg tower upgrade profit type
            if (house.level >= settings[mission.taskID].maxCount) return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the number of zoos whose construction has finished with maxCount.
    /// </summary>
    bool checkBuildZoo(MissionDynamicInfoObject mission)
    {
        return (getZooCount() >= settings[mission.taskID].maxCount);
    }
    /// <summary>
    /// Counts only zoos whose isBuilding is false, so zoos still being built are left out.
    /// </summary>
    int getZooCount()
    {
        int count = 0;
        foreach (DinoZooInfoObject zoo in dbManager.tribeInfo.dinoZoos)
        {
            if (!zoo.isBuilding) count++;
        }
        return count;
    }

    /// <summary>
    /// True when any single owned dino has a level of at least maxCount; the level-reach groups of
    /// the newbie and limited sets use this as well.
    /// </summary>
    bool checkUpgradeDino(MissionDynamicInfoObject mission)
    {
        foreach (DinoDynamicInfoObject dino in dbManager.tribeInfo.dinos)
        {
            if (dino.level >= settings[mission.taskID].maxCount) return true;
        }
        return false;
    }

    /// <summary>
    /// Highest level among owned dinos, or 0 when the tribe has none.
    /// </summary>
    int getHighestLevelDino()
    {
        int maxLevel = 0;
        foreach (DinoDynamicInfoObject dino in dbManager.tribeInfo.dinos)
        {
            if (dino.level > maxLevel) maxLevel = dino.level;
        }
        return maxLevel;
    }

    /// <summary>
    /// The craft-item, purchase-gacha, craft-rune and later counter checks all test count against
    /// maxCount. They differ only in which group calls them and which event fed the count.
    /// </summary>
    bool checkCraftItem(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// The value compared here comes from getTowerCount on the tribe, not from the mission's count.
    /// </summary>
    bool checkPurchaseSpace(MissionDynamicInfoObject mission)
    {
        return (getSpaceCount() >= settings[mission.taskID].maxCount);
    }

    int getSpaceCount()
    {
        return dbManager.tribeInfo.getTowerCount();
    }

    bool checkPurchaseGacha(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Live friend count, not an event counter, so removing friends can clear a finished flag on
    /// the next pass.
    /// </summary>
    bool checkAddFriend(MissionDynamicInfoObject mission)
    {
        return (getFriend() >= settings[mission.taskID].maxCount);
    }

    int getFriend()
    {
        return dbManager.socialHub.myFriendList.Count;
    }

    bool checkCraftRune(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// The chapter computed by Stage from pveProgress must be strictly greater than maxCount. With
    /// maxCount 3, chapter 3 fails and chapter 4 passes.
    /// </summary>
    bool checkCompleteStoryMode(MissionDynamicInfoObject mission)
    {
        int cleared = new Stage(dbManager.tribeInfo.pveProgress).ch;
        return (cleared > settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Scans one chapter's stages in pveProgress, using maxCount as the one-based chapter number,
    /// and counts the entries equal to 4. If stagesPerChapter is 5, maxCount 3 scans indices 10 to
    /// 14.
    /// </summary>
    int getPerfectComplete(MissionDynamicInfoObject mission)
    {
        int current = settings[mission.taskID].maxCount;
        int count = 0;
        int offset = (current - 1) * Stage.stagesPerChapter;     // 5 集數
        for (int i = offset; i < offset + Stage.stagesPerChapter; ++i)
            if (dbManager.tribeInfo.pveProgress[i] == 4) count++;               // 4代表已完美通關
        return count;
    }

    bool checkTribeLevelup(MissionDynamicInfoObject mission)
    {
        return (getTribeLevel() >= settings[mission.taskID].maxCount);
    }

    int getTribeLevel()
    {
        return dbManager.tribeInfo.tribalLevel;
    }

    /// <summary>
    /// Same rule as the other tower checks, for voodoo towers: any one not being upgraded, at a
    /// level of at least maxCount.
    /// </summary>
    bool checkUpgradeVoodooTower(MissionDynamicInfoObject mission)
    {
        foreach (HouseDynamicInfoObject house in dbManager.tribeInfo.houses)
        {
            if (house.type != (int)HouseType.voodooTower) continue;      // voodoo tower type = 1
            if (house.profitType == (int)HouseProfitType.Upgrading) continue;    // voodoo tower upgrade profit type
            if (house.level >= settings[mission.taskID].maxCount) return true;
        }
        return false;
    }

    bool checkDailyOrderMission(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkHadLevelTenRune(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkJoinCreateBand(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkExecuteRaidPVP(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkExecuteRankPVP(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Used by both the ordinary and the limited continuous-login groups; the login streak arrives
    /// only through count.
    /// </summary>
    bool checkContinuousLogin(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkDinoExplore(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkUseBattleItem(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkCraftBattleItem(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkPvpRevange(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkBattleFailed(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkHealingVillager(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkAbandonHealing(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkFriendlyPointGacha(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkCoinGacha(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkTowerRepair(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkBandExpContribution(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkDinoCollection(MissionDynamicInfoObject mission)
    {
        return (getDinoBookSize() >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Counts the entries of dinoBookList whose value is true, whatever the number of keys.
    /// </summary>
    int getDinoBookSize()
    {
        int count = 0;
        foreach (var dino in dbManager.dinoBookList)
        {
            if (dino.Value) count++;
        }
        return count;
    }

    bool checkDinoSkinCollection(MissionDynamicInfoObject mission)
    {
        return (getDinoSkinCount() >= settings[mission.taskID].maxCount);
    }

    int getDinoSkinCount()
    {
        return dbManager.possessDinoSkinsList.Count;
    }

    bool checkDinoEquipSoul(MissionDynamicInfoObject mission)
    {
        return (getDinoEquipSoulCount() >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Counts the filled soul slots over all dinos, where a slot counts only if its ID is positive.
    /// Two dinos with slots [12, 0] and [7, 9] give 3.
    /// </summary>
    int getDinoEquipSoulCount()
    {
        int count = 0;
        foreach (DinoDynamicInfoObject dino in dbManager.tribeInfo.dinos)
        {
            foreach (int equipDinoId in dino.equipDinoIds)
                if (equipDinoId > 0) count++;
        }
        return count;
    }

    bool checkTowerEquipSoul(MissionDynamicInfoObject mission)
    {
        return (getTowerEquipSoulCount() >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Same slot count as for dinos, limited to houses whose type is between 1 and 4.
    /// </summary>
    int getTowerEquipSoulCount()
    {
        int count = 0;
        foreach (HouseDynamicInfoObject house in dbManager.tribeInfo.houses)
        {
            if (house.type >= 1 && house.type <= 4)     // wall, arrow, egg, voodoo
            {
                foreach (int equipDinoId in house.equipDinoIds)
                    if (equipDinoId > 0) count++;
            }
        }
        return count;
    }

    bool checkHaveVillager(MissionDynamicInfoObject mission)
    {
        return (getVillagerCount() >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Number of villagers in the tribe; the ordinary, newbie and limited villager-count groups all
    /// compare it with maxCount.
    /// </summary>
    int getVillagerCount()
    {
        return dbManager.tribeInfo.people.Count;
    }

    bool checkPvpRankUp(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkDepositCash(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// True as soon as one villager's rank satisfies equalVillagerRank; false when the tribe has no
    /// villagers.
    /// </summary>
    bool checkHaveRankVillager(MissionDynamicInfoObject mission)
    {
        foreach (People people in dbManager.tribeInfo.people)
        {
            if (equalVillagerRank(mission, people.rank))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Converts maxCount to a rank by subtracting one, so a maxCount of 3 means a rank value of 2.
    /// The test is exact equality, so a villager of any other rank does not count.
    /// </summary>
    bool equalVillagerRank(MissionDynamicInfoObject mission, People.Rank villagerRank)
    {
        People.Rank minRequiredRank = (People.Rank)(settings[mission.taskID].maxCount - 1);
        return (villagerRank == minRequiredRank);
    }

    /// <summary>
    /// True when some villager's maxStamina equals the row's maxCount exactly.
    /// </summary>
    bool checkHaveStaminaVillager(MissionDynamicInfoObject mission)
    {
        foreach (People people in dbManager.tribeInfo.people)
        {
            if (equalVillagerStamina(mission, people.maxStamina))
                return true;
        }
        return false;
    }

    bool equalVillagerStamina(MissionDynamicInfoObject mission, int villagerStamina)
    {
        int minRequiredStaminaLevel = settings[mission.taskID].maxCount;
        return (villagerStamina == minRequiredStaminaLevel);
    }

    bool checkHaveProfessionVillager(MissionDynamicInfoObject mission)
    {
        foreach (People people in dbManager.tribeInfo.people)
        {
            if (equalVillagerProfession(mission, people.profession))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the profession's integer value with maxCount; only an exact match counts.
    /// </summary>
    bool equalVillagerProfession(MissionDynamicInfoObject mission, People.Profession villagerProfession)
    {
        return ((int)villagerProfession == settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Time-based only: the row is finished once the current time reaches its startTime, whatever
    /// its count.
    /// </summary>
    bool checkNewbieLogin(MissionDynamicInfoObject mission)
    {
        return (DatabaseManager.now >= mission.startTime);
    }

    /// <summary>
    /// One recorded discount purchase is enough; maxCount only decides which purchase event sets
    /// the count.
    /// </summary>
    bool checkNewbieDiscountPurchase(MissionDynamicInfoObject mission)
    {
        return (mission.count >= 1);
    }

    bool checkNewbieDinoSoulExp(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkLimitedDepositSoulgem(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkLimitedConsumeSoulgem(MissionDynamicInfoObject mission)
    {
        return (mission.count >= settings[mission.taskID].maxCount);
    }

    bool checkLimitedDinoGroupStarLv(MissionDynamicInfoObject mission)
    {
        return (getMaxDinoGroupStarLevel(mission) >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Highest star level, taken from dinoSettings by staticDataID, among owned dinos in the
    /// evolution line that starts at argument01. Returns 0 when none qualify.
    /// </summary>
    int getMaxDinoGroupStarLevel(MissionDynamicInfoObject mission)
    {
        int staticDinoBase = settings[mission.taskID].argument01;
        int maxStarLevel = 0;
        for (int i = 0; i < dbManager.tribeInfo.dinos.Count; ++i)
        {
            if (isDinoHigherGroup(staticDinoBase, dbManager.tribeInfo.dinos[i].staticDataID))
                maxStarLevel = Mathf.Max(maxStarLevel, dbManager.dinoSettings[dbManager.tribeInfo.dinos[i].staticDataID].starLevel);
        }
        return maxStarLevel;
    }

    /// <summary>
    /// Walks the evolution chain from staticDinoBase through evoID. Returns true when
    /// staticDinoHigh is the base itself or any later stage. Example: with A→B→C, checking (A, C)
    /// tests A, then B, and B's evoID is C, so the result is true. The walk ends with false once an
    /// ID is missing from dinoSettings.
    /// </summary>
    bool isDinoHigherGroup(int staticDinoBase, int staticDinoHigh)
    {
        if (!dbManager.dinoSettings.ContainsKey(staticDinoBase) || !dbManager.dinoSettings.ContainsKey(staticDinoHigh))
            return false;

        if (staticDinoBase == staticDinoHigh || dbManager.dinoSettings[staticDinoBase].evoID == staticDinoHigh)
            return true;
        else return isDinoHigherGroup(dbManager.dinoSettings[staticDinoBase].evoID, staticDinoHigh);
    }

    bool checkLimitedDinoGroupLv(MissionDynamicInfoObject mission)
    {
        return (getMaxDinoGroupLevel(mission) >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Highest instance level among owned dinos in the line from argument01, read from the dino
    /// instance rather than from dinoSettings; 0 when none qualify.
    /// </summary>
    int getMaxDinoGroupLevel(MissionDynamicInfoObject mission)
    {
        int staticDinoBase = settings[mission.taskID].argument01;
        int maxDinoLevel = 0;
        for (int i = 0; i < dbManager.tribeInfo.dinos.Count; ++i)
        {
            if (isDinoHigherGroup(staticDinoBase, dbManager.tribeInfo.dinos[i].staticDataID))
                maxDinoLevel = Mathf.Max(maxDinoLevel, dbManager.tribeInfo.dinos[i].level);
        }
        return maxDinoLevel;
    }

    bool checkLimitedDinoGroupSoulLv(MissionDynamicInfoObject mission)
    {
        return (getMaxDinoGroupSoulLevel(mission) >= settings[mission.taskID].maxCount);
    }

    /// <summary>
    /// Highest soul level among owned dinos in the same evolution line; 0 when none qualify.
    /// </summary>
    int getMaxDinoGroupSoulLevel(MissionDynamicInfoObject mission)
    {
        int staticDinoBase = settings[mission.taskID].argument01;
        int maxDinoSoulLevel = 0;
        for (int i = 0; i < dbManager.tribeInfo.dinos.Count; ++i)
        {
            if (isDinoHigherGroup(staticDinoBase, dbManager.tribeInfo.dinos[i].staticDataID))
                maxDinoSoulLevel = Mathf.Max(maxDinoSoulLevel, dbManager.tribeInfo.dinos[i].soulLevel);
        }
        return maxDinoSoulLevel;
    }

    public bool isTutorialFinished()
    {
        int stage = getTutorialStage();
        return (stage == tutorialEnded);
    }

    /// <summary>
    /// False when any row with a taskID above 500 is unfinished, whatever its group; true when
    /// every such row is finished or the list holds none.
    /// </summary>
    public bool isAllMissionTutorialFinished()
    {
        foreach (MissionDynamicInfoObject m in missions)
        {
            if (m.taskID > missionTutorialStart && !m.finished) return false;
        }
        return true;
    }

    /// <summary>
    /// A task with no row reports true, so a caller that skips finished tasks also skips ones the
    /// player does not have.
    /// </summary>
    public bool isMissionTutorialFinished(int taskID)
    {
        MissionDynamicInfoObject m = missions.Find(x => x.taskID == taskID);
        if (m != null) return m.finished;
        return true; // true means "skip this task" in MFSM.
    }

    /// <summary>
    /// True only while the runtime's tutorial tutor exists and its state machine holds a current
    /// mission.
    /// </summary>
    public bool isAnyMissionTutorialExecuting()
    {
        var tutor = SLGgameManager.getRuntime().missionTutorialTutor;
        return tutor != null 
                && tutor.missionFSM.currentMission != null;
    }

    /// <summary>
    /// True only when at least one HOCconstruction row exists and every such row is finished. An
    /// empty set returns false, not true.
    /// </summary>
    public bool isHOCconstructionCompleted()
    {
        var ms = missions.FindAll(x => x.groupID == (int)MissionGroup.HOCconstruction).ToArray(); // make copy
        foreach (var m in ms)
        {
            if (!m.finished) return false;
        }

        // true if there are at least one or more missions
        return ms.Length > 0;
    }

    /// <summary>
    /// Reads the first tutorial row. A missing row, or a finished row at step 1110, yields the end
    /// value 1111. Any other row returns its current taskID, including step 1110 while it is still
    /// unfinished.
    /// </summary>
    public int getTutorialStage()
    {
        MissionDynamicInfoObject miss = findSequentialMissionByGroup(MissionGroup.tutorial);
        if (miss == null || (miss.taskID == 1110 && miss.finished))
            return tutorialEnded;
        else
            return miss.taskID;
    }

    /// <summary>
    /// Advances the local tutorial row one step by raising its taskID, and stops at 1110. Only the
    /// in-memory row changes, and no progress pass runs.
    /// </summary>
    public void upgradeTutorialProgress()
    {
        MissionDynamicInfoObject miss = findSequentialMissionByGroup(MissionGroup.tutorial);
        if (miss != null && miss.taskID != 1110)
        {
            miss.taskID++;
        }
    }

    /// <summary>
    /// Resets the daily missions. For each definition whose groupType is daily, the existing row
    /// has its count zeroed and its flag cleared; otherwise a new row is added. Definitions of
    /// other types are left alone.
    /// </summary>
    public void resetDailyMission()
    {
        foreach (var dailyMission in settings)
        {
            if (dailyMission.Value.groupType == (int)MissionType.daily)
            {
                MissionDynamicInfoObject m = missions.Find(x => x.taskID == dailyMission.Value.taskID);
                if (m != null)
                {
                    m.count = 0;
                    m.finished = false;
                }
                else
                {
                    // The new row gets its taskID and groupID from the definition, with zero or
                    // false in the remaining constructor arguments.
                    m = new MissionDynamicInfoObject(dailyMission.Value.taskID, dailyMission.Value.groupID, 0, false, 0, 0, 0);
                    missions.Add(m);
                }
            }
        }
    }

    public bool isDailyMission(MissionDynamicInfoObject mission)
    {
        return (settings[mission.taskID].groupType == (int)MissionType.daily);
    }

    public bool isOrdinaryMission(MissionDynamicInfoObject mission)
    {
        return (settings[mission.taskID].groupType == (int)MissionType.ordinary);
    }

    public bool isAchievementMission(MissionDynamicInfoObject mission)
    {
        return (settings[mission.taskID].groupType == (int)MissionType.achievement);
    }

    /// <summary>
    /// Newbie definitions are those whose groupType lies between 100 and 199. When the taskID is
    /// missing from settings, the indexer's exception is caught, a warning naming the taskID is
    /// logged, and the row is treated as not newbie.
    /// </summary>
    public bool isNewbieMission(MissionDynamicInfoObject mission)
    {
        try
        {
            int groupType = settings[mission.taskID].groupType;
            return (groupType >= 100 && groupType <= 199);
        }
        catch
        {
            Debug.LogWarningFormat("警告！！！！ Mission taskID " + mission.taskID + " 不在任務列表中 ， 請檢查任務資料是否正確");
            return false;
        }
    }

    /// <summary>
    /// True when any row is newbie. Each row without a definition logs a warning along the way.
    /// </summary>
    public bool hasNewbieMission()
    {
        return (missions.Find(x => isNewbieMission(x)) != null);
    }

    /// <summary>
    /// Zero-based day count since the newbie start, truncated by integer division. A start 1.5 days
    /// ago gives 1. Returns -1 when the reference row is missing or its startTime is zero or
    /// negative.
    /// </summary>
    public int getNewbieMissionCurrentDay()
    {
        long t = newbieMissionStartTime;
        if (t <= 0) return -1;
        return (int)((DatabaseManager.now - t) / DatabaseManager.millisecondsPerDay);
    }

    /// <summary>
    /// startTime of the reference row (taskID 3999), or -1 when no such row exists. The two
    /// properties below follow the same rule for finishEndTime and rewardEndTime.
    /// </summary>
    public long newbieMissionStartTime
    {
        get
        {
            MissionDynamicInfoObject m;
            m = missions.Find(x => x.taskID == newbieMissionTimeRef);
            if (m == null) return -1;
            return m.startTime;
        }
    }

    public long newbieMissionFinishEndTime
    {
        get
        {
            MissionDynamicInfoObject m;
            m = missions.Find(x => x.taskID == newbieMissionTimeRef);
            if (m == null) return -1;
            return m.finishEndTime;
        }
    }

    public long newbieMissionRewardEndTime
    {
        get
        {
            MissionDynamicInfoObject m;
            m = missions.Find(x => x.taskID == newbieMissionTimeRef);
            if (m == null) return -1;
            return m.rewardEndTime;
        }
    }

    /// <summary>
    /// True when any limited-time setting lists this taskID. The cast to ICollection&lt;int&gt;
    /// supplies Contains, so taskIDs must implement that interface or the cast throws.
    /// </summary>
    public bool isTimeLimitedMission(MissionDynamicInfoObject mission)
    {
        return dbManager.limitedTimeTaskSettings.Find(x => ((ICollection<int>)x.taskIDs).Contains(mission.taskID)) != null;
    }

    /// <summary>
    /// True when any limited-time setting's window contains the current time, both ends included,
    /// whether or not the player has rows for it.
    /// </summary>
    public bool hasTimeLimitedMission()
    {
        return dbManager.limitedTimeTaskSettings.Find(x => DatabaseManager.now >= x.startTime && DatabaseManager.now <= x.endTime) != null;
    }
}
