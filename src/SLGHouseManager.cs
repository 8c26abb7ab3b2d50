/*
 * Manages the tribe's houses in village view. It wraps each Tower in an instantiated SLGTower,
 * keeps one glow highlight per building position, moves villagers between houses, and handles
 * building, upgrading and speed-ups. Server calls go through the database manager's coroutines,
 * after which the local tribe resources, tower fields and mission progress are updated to match.
 * initialize must run first, because it fetches the managers and builds the glow and tower lists
 * that the other methods iterate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SLGHouseManager : MonoBehaviour
{
    DatabaseManager dbManager;
    TribalManager tribalManager;
    SLGpeopleManager slgPeopleManager;
    HouseManager houseManager;
    /// <summary>
    /// Every SLGTower wrapper this manager created. The bulk show/hide and profit methods iterate
    /// this list.
    /// </summary>
    List<SLGTower> slgTowers = new List<SLGTower>();

    /// <summary>
    /// Horizontal shift applied to glows that are created for towers.
    /// </summary>
    const float glowOffset = -0.7f;
    /// <summary>
    /// Keyed by position ID. The four fixed production buildings supply their own glows, and towers
    /// get one created on demand.
    /// </summary>
    Dictionary<int, Transform> glows = new Dictionary<int, Transform>();

    public void initialize(TribalManager tribalManager)
    {
        this.dbManager = DatabaseManager.getRuntime();
        this.tribalManager = tribalManager;
        this.slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
        this.houseManager = tribalManager.houseManager;

        this.glows.Add(houseManager.farmhouse.positionID, houseManager.farmhouse.glow);
        this.glows.Add(houseManager.gatheringCamp.positionID, houseManager.gatheringCamp.glow);
        this.glows.Add(houseManager.apiary.positionID, houseManager.apiary.glow);
        this.glows.Add(houseManager.barrack.positionID, houseManager.barrack.glow);

        foreach (Tower t in tribalManager.houseManager.towers)
        {
            appendSLGTower(t);
        }
    }

    public void appendSLGTower(Tower t)
    {
        // Each tower gets a fresh wrapper instance at the tower's own position and rotation, which
        // is then added to slgTowers.
        Transform towerPrefab = Resources.Load<Transform>("Houses/SLGHouseItem/SLGTower");
        Transform towerTransform = Instantiate(towerPrefab, t.transform.position, t.transform.rotation);
        SLGTower slgTower = towerTransform.GetComponent<SLGTower>();
        slgTower.initialize(t);

        slgTowers.Add(slgTower);

        // A glow is created only once per position, so a replacement tower appended at the same
        // position reuses the existing glow. New glows start hidden.
        if (!this.glows.ContainsKey(t.positionID))
        {
            Transform glowPrefab = Resources.Load<Transform>("Houses/SLGHouseItem/TowerGlow");
            // Placed at the position's anchor, nudged 0.1 along z and shifted left by glowOffset.
            Transform glow = Instantiate(glowPrefab,
                this.houseManager.getPosition(t.positionID) + Vector3.forward * 0.1f + Vector3.right * SLGHouseManager.glowOffset,
                Quaternion.identity);
            glow.parent = houseManager.houseLayer;
            this.glows.Add(t.positionID, glow);
            this.glows[t.positionID].GetComponent<Renderer>().enabled = false;
        }
    }

    public void destroy()
    {
        foreach (KeyValuePair<int, Transform> glowPair in this.glows)
        {
            // Glows keyed by a negative position ID are not destroyed.
            if(glowPair.Key >= 0)
            {
                Destroy(glowPair.Value.gameObject);
            }
        }
        foreach(SLGTower slgTower in this.slgTowers)
        {
            Destroy(slgTower.gameObject);
        }
        // Finally removes this component itself.
        Destroy(this);
    }

    #region People Management
    /// <summary>
    /// Returns true at once when the person is already in the target house. A non-silent move
    /// between two existing houses fires the server request without waiting for it and applies the
    /// change locally straight away. A null target recycles the person.
    /// </summary>
    public bool movePeople(People people, global::House targetHouse, bool silence = false)
    {
        global::House srcHouse = houseManager.getHouseByPeople(people.id);

        if (targetHouse != null && srcHouse != null && targetHouse.id == srcHouse.id)
        {
            // Same house, return directly, avoid infinite wait
            return true;
        }

        if (!silence && targetHouse != null && srcHouse != null)
        {
            // Move people from one house to another, server request needed
            StartCoroutine(dbManager.peopleChangeHouse(people, targetHouse.id, null));
        }
        
        return movePeople(people, targetHouse, srcHouse, silence);
    }

    /// <summary>
    /// Waiting variant: the server request is awaited behind a connecting splash and its outcome is
    /// reported through setSuccess. A response of type 201 re-reads the rank, hides the splash and
    /// reports false without changing anything locally.
    /// </summary>
    public IEnumerator movePeopleCoroutine(People people, global::House targetHouse, bool silence = false, Action<bool> setSuccess = null)
    {
        global::House srcHouse = houseManager.getHouseByPeople(people.id);

        if (targetHouse != null && srcHouse != null && targetHouse.id == srcHouse.id)
        {
            if (setSuccess != null)
            {
                setSuccess(true);
            }
            yield break;
        }

        if (!silence && targetHouse != null && srcHouse != null)
        {
            ResponseType response = null;

            // Move people from one house to another, server request needed
            SystemDialog.showConnectingSplash(0.1f);
            yield return StartCoroutine(dbManager.peopleChangeHouse(people, targetHouse.id,
                delegate (ResponseType t)
                {
                    response = t;
                }));

            // The rank read happens while the splash is still showing. The splash is hidden on
            // both paths before the result is acted on.
            if(response.type == 201)
            {
                yield return StartCoroutine(dbManager.readRank());
            }

            SystemDialog.hideConnectingSplash();

            if(response.type == 201)
            {
                if(setSuccess != null)
                {
                    setSuccess(false);
                }
                yield break;
            }
        }

        // Reached for silent moves, for moves with a null source or target, and for accepted
        // server requests.
        bool isSuccess = movePeople(people, targetHouse, srcHouse, silence);
        if (setSuccess != null)
        {
            setSuccess(isSuccess);
        }
    }

    /// <summary>
    /// Applies the move locally and always returns true. If the source house has a wrapper, it
    /// recomputes its profit speed before the person is removed. A null target removes the person
    /// from the people manager and tells the server unless silence is set.
    /// </summary>
    bool movePeople(People people, global::House targetHouse, global::House srcHouse, bool silence = false)
    {
        if (srcHouse != null)
        {
            Transform slgtowerTransform = srcHouse.transform.Find("SLGTower(Clone)");
            if (slgtowerTransform != null)
            {
                // If source tower exists, the target house cannot be source
                slgtowerTransform.GetComponent<SLGTower>().changeProfitSpeed();
            }

            removePeopleFromHouse(people, srcHouse);
        }

        if (targetHouse != null)
        {
            // Move to another house
            targetHouse.peopleInHouse.Add(people.id);
        }
        else // targetHouse is null, recycle
        {
            if (!silence)
            {
                StartCoroutine(dbManager.peopleDel(people));
            }
            slgPeopleManager.removePeople(people.id);
        }

        return true;
    }

    void removePeopleFromHouse(People people, global::House targetHouse)
    {
        // Update people amount in house
        targetHouse.peopleInHouse.Remove(people.id);

        // After losing a person, a tower also rebuilds its defence sequence from the tribe info.
        if (targetHouse is Tower)
        {
            Tower targetTower = targetHouse as Tower;
            targetTower.updateDefenseSequence(dbManager.tribeInfo);
        }
    }
    #endregion

    #region Building management
    /// <summary>
    /// Asks the house manager for a Tower with the new appearance and changes nothing if it returns
    /// null. Otherwise the old wrapper leaves slgTowers and a wrapper for the returned tower is
    /// appended.
    /// </summary>
    public Tower updateHouseAppearance(SLGTower targetTower)
    {
        Tower outputTower = houseManager.updateTowerAppearance(targetTower.tower);
        if (outputTower == null)
        {
            return null;
        }

        slgTowers.Remove(targetTower);

        appendSLGTower(outputTower);

        return outputTower;
    }

    /// <summary>
    /// Coroutine that asks the server to upgrade the tower, then updates it locally and hands the
    /// resulting Tower to returnTower. A response of type 201 re-reads the rank, shows a sync
    /// dialog and returns null, leaving the tower unchanged.
    /// </summary>
    public IEnumerator upgradeHouse(SLGTower targetHouse, Action<Tower> returnTower)
    {
        ResponseType response = null;
        SystemDialog.showConnectingSplash(0.1f);
        yield return StartCoroutine(dbManager.upHouse(targetHouse.tower,
            delegate (ResponseType t)
            {
                response = t;
            }));

        if (response.type == 201)
        {
            yield return StartCoroutine(dbManager.readRank());
        }

        SystemDialog.hideConnectingSplash();

        if (response.type == 201)
        {
            yield return StartCoroutine(SystemDialog.confirmDialog(
                dbManager.localeString("dialogs", "tower", "sync"), string.Empty));
            returnTower(null);
            yield break;
        }

        // If Spring Tower, Volcano Tower or Wall
        HouseType houseType = (HouseType)targetHouse.tower.type;
        // Arrow towers, egg towers and walls change their picture per level. Their photoID is
        // bumped here and their wrapper is rebuilt at the end, while other types return the same
        // tower.
        if (houseType == HouseType.arrowTower ||
            houseType == HouseType.eggTower ||
            houseType == HouseType.wall)
        {
            targetHouse.tower.photoID += 1;
        }

        // Profit speed is recalculated before the level is increased.
        targetHouse.changeProfitSpeed();
        targetHouse.tower.level += 1;

        // Move people in from new spaces
        targetHouse.showNewSpaceHint();

        // The guild discount scales the cost and the result is floored, so 1000 wood with a 0.15
        // effect costs 850.
        int wood = Mathf.FloorToInt(targetHouse.tower.staticData.requiredWood *
            (1f - GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.UpgradeHouseDiscount, this.dbManager, this.dbManager.guildSummary).effect));
        int stone = Mathf.FloorToInt(targetHouse.tower.staticData.requiredStone *
            (1f - GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.UpgradeHouseDiscount, this.dbManager, this.dbManager.guildSummary).effect));
        // Resources are deducted locally only after the server has accepted the upgrade.
        tribalManager.tribe.wood -= wood;
        tribalManager.tribe.stone -= stone;
        dbManager.missionCenter.updateMissionProgress();

        if(houseType == HouseType.arrowTower ||
            houseType == HouseType.eggTower ||
            houseType == HouseType.wall)
        {
            returnTower(this.updateHouseAppearance(targetHouse));
        }
        else
        {
            returnTower(targetHouse.tower);
        }
    }

    /// <summary>
    /// Pays the level-1 costs from houseSettings and converts the tower to the new type, with
    /// profitType 6 and the current time as profit start. It sends the create request without
    /// waiting and returns the rebuilt tower from updateHouseAppearance.
    /// </summary>
    public Tower startBuilding(SLGTower target, HouseType newType)
    {
        tribalManager.tribe.wood -= dbManager.houseSettings[(int)newType][1].requiredWood;
        tribalManager.tribe.stone -= dbManager.houseSettings[(int)newType][1].requiredStone;

        target.tower.resetType(newType);
        target.tower.profitType = 6;
        target.tower.profitStartTime = DatabaseManager.now;

        StartCoroutine(dbManager.startCreateHosue(target.tower));

        return this.updateHouseAppearance(target);
    }

    /// <summary>
    /// Marks construction complete locally: profitType 1, zero profit, a fresh profit start time,
    /// and newConstructed set so getNewConstructedHouse can find the tower. The server call is not
    /// awaited.
    /// </summary>
    public void finishBuilding(SLGTower target)
    {
        StartCoroutine(dbManager.finishCreateHosue(target.tower));
        tribalManager.gainExp(DatabaseManager.EventType.createHouse);

        target.tower.newConstructed = true;
        target.tower.profitType = 1;
        target.tower.profitStartTime = DatabaseManager.now;
        target.tower.profit = 0;

        target.finishConstructionAnim();

        dbManager.missionCenter.updateMissionProgress();
    }

    public int getSpeedupBuildingCost(Tower target)
    {
        long now = DatabaseManager.now;
#pragma warning disable 219
        TimeSpan diff = new TimeSpan((target.profitStartTime + (target.staticData != null ? target.staticData.buildTime : 0) - now) * 10000L);
#pragma warning restore 219
        int r = DatabaseManager.speedUpSoulGemRate(diff);
        // The cost is never below one soul gem.
        return r < 1 ? 1 : r;
    }

    /// <summary>
    /// Soul gems and the consumption mission are charged before the server call. Once the call
    /// returns, the tower is finished as in finishBuilding and its harvest UI and people bar are
    /// shown.
    /// </summary>
    public IEnumerator speedUpBuilding(SLGTower target)
    {
        int requiredSoulGem = this.getSpeedupBuildingCost(target.tower);
        this.tribalManager.tribe.soulGem -= requiredSoulGem;
        this.dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, requiredSoulGem);

        SystemDialog.showConnectingSplash(0.1f);
        yield return StartCoroutine(dbManager.speedUpCreateHouse(target.tower, requiredSoulGem));
        SystemDialog.hideConnectingSplash();

        tribalManager.gainExp(DatabaseManager.EventType.createHouse);

        target.tower.newConstructed = true;
        target.tower.profitType = 1;
        target.tower.profitStartTime = DatabaseManager.now;
        target.tower.profit = 0;

        target.showHarvestUI();
        target.showPeopleNumberBar();
        target.finishConstructionAnim();

        dbManager.missionCenter.updateMissionProgress();
    }

    /// <summary>
    /// Only the four production house types that have finished building (profitType 1) are
    /// recalculated.
    /// </summary>
    public void updateProfitSpeed()
    {
        foreach (SLGTower slgTower in slgTowers)
        {
            if (slgTower.tower.type == (int)HouseType.farmHouse ||
                slgTower.tower.type == (int)HouseType.apiary ||
                slgTower.tower.type == (int)HouseType.gatherCamp ||
                slgTower.tower.type == (int)HouseType.barrack)
            {
                if (slgTower.tower.profitType == (int)HouseProfitType.Coin)
                {
                    slgTower.changeProfitSpeed();
                }
            }
        }
    }

    /// <summary>
    /// Returns the first tower flagged newConstructed, or null if there is none.
    /// </summary>
    public Tower getNewConstructedHouse()
    {
        foreach (Tower t in tribalManager.houseManager.towers)
        {
            if (t.newConstructed)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first tower whose next level the tribe can afford and has the tribal level for.
    /// Towers under construction, zoos and max-level houses are skipped, and null is returned when
    /// none qualifies. Costs use the same floored guild discount as upgradeHouse.
    /// </summary>
    public Tower getUpgardeableHouse()
    {
        foreach (Tower t in tribalManager.houseManager.towers)
        {
            if (t.profitType == (int)HouseProfitType.Upgrading || t.type == (int)HouseType.zoo || isMaxLevel(t.type, t.level))
            {
                continue;
            }
            HouseStaticInfoObject hso = this.dbManager.houseSettings[t.type][t.level + 1];

            int wood = Mathf.FloorToInt(hso.requiredWood *
                (1f - GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.UpgradeHouseDiscount, this.dbManager, this.dbManager.guildSummary).effect));
            int stone = Mathf.FloorToInt(hso.requiredStone *
                (1f - GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.UpgradeHouseDiscount, this.dbManager, this.dbManager.guildSummary).effect));

            if (tribalManager.tribe.tribalLevel >= hso.requiredTribalLv &&
                dbManager.tribeInfo.wood >= wood &&
                dbManager.tribeInfo.stone >= stone)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first zoo holding a dino whose isCollecting is true, or null otherwise.
    /// </summary>
    public Zoo isAnyExploreDone()
    {
        List<Zoo> nonEmptyZoos = tribalManager.zooManager.zoos.FindAll(
            delegate (Zoo zoo)
            {
                return zoo.dino != null;
            });

        if (nonEmptyZoos.Count == 0)
        {
            return null;
        }

        Zoo collectableZoo = nonEmptyZoos.Find(
            delegate (Zoo zoo)
            {
                return zoo.isCollecting();
            });

        if (collectableZoo == null)
        {
            return null;
        }

        return collectableZoo;
    }

    /// <summary>
    /// A level is below the maximum while the settings for the type hold at least level+1 entries.
    /// For example, with 5 entries level 4 is not the maximum and level 5 is.
    /// </summary>
    public bool isMaxLevel(int houseType, int houseLevel)
    {
        if (dbManager.houseSettings[houseType].Count >= houseLevel + 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks only construction state, maximum level and the tribal level requirement; wood and
    /// stone are not checked here.
    /// </summary>
    public bool isUpgradable(Tower house)
    {
        if (house.profitType == (int)HouseProfitType.Upgrading || isMaxLevel(house.type, house.level))
        {
            return false;
        }

        HouseStaticInfoObject hso = this.dbManager.houseSettings[house.type][house.level + 1];
        return tribalManager.tribe.tribalLevel >= hso.requiredTribalLv;
    }
    #endregion

    #region Click's Attached Objects management
    public SLGTower getSLGTower(Tower tower)
    {
        // Looks for a child named SLGTower(Clone) and returns null when the tower has none.
        Transform towerTransform = tower.transform.Find("SLGTower(Clone)");
        if (towerTransform == null)
        {
            return null;
        }
        return towerTransform.GetComponent<SLGTower>();
    }

    public void turnOnGlow(int positionID)
    {
        // Position IDs without a glow are ignored.
        if (!this.glows.ContainsKey(positionID))
        {
            return;
        }

        this.glows[positionID].GetComponent<Renderer>().enabled = true;
    }

    public void turnOffGlows()
    {
        foreach (KeyValuePair<int, Transform> glow in this.glows)
        {
            glow.Value.GetComponent<Renderer>().enabled = false;
        }
    }

    public void hideHarvestUI()
    {
        foreach(SLGTower t in slgTowers)
        {
            t.hideHarvestUI();
        }
    }

    public void updateHarvestUI()
    {
        foreach (SLGTower t in slgTowers)
        {
            t.updateHarvestUI();
        }
    }

    public void showHarvestUI()
    {
        foreach (SLGTower t in slgTowers)
        {
            t.showHarvestUI();
        }
    }

    public void hideDamagedInfoUI()
    {
        foreach (SLGTower t in slgTowers)
        {
            t.hideDamagedInfoUI();
        }
    }

    public void showDamagedInfoUI()
    {
        foreach (SLGTower t in slgTowers)
        {
            t.showDamagedInfoUI();
        }
    }

    public void hidePeopleNumberBar()
    {
        foreach (SLGTower t in slgTowers)
        {
            t.hidePeopleNumberBar();
        }
    }

    public void showPeopleNumberBar()
    {
        foreach (SLGTower t in slgTowers)
        {
            t.showPeopleNumberBar();
        }
    }

    /// <summary>
    /// Acts only while the hint is set. It clears the flag, saves member data, then hides the hint
    /// on the wrapper whose tower id matches.
    /// </summary>
    public void hideNewSpaceUnlockHintByID(int id)
    {
        if (this.dbManager.houseNewSpaceUnlockHint.ContainsKey(id) &&
            this.dbManager.houseNewSpaceUnlockHint[id])
        {
            this.dbManager.houseNewSpaceUnlockHint[id] = false;
            this.dbManager.updateMemberData();

            SLGTower ths = slgTowers.Find(x => x.tower.id == id);
            if (ths != null)
            {
                ths.hideNewSpaceHint();
            }
        }
    }
    #endregion
}
