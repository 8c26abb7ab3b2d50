/*
 * Each frame, counts how many of a production house's monitored products are finished or still in
 * production. It also checks whether a new-space hint or a bonus-hour multiplier applies. The
 * results are pushed to the harvest bubble only when one of these values changed. Nothing runs
 * until initialize has stored the database manager and the house identity.
 */
using UnityEngine;
using SLGFramework;

public class ProductionHouseHarvestBubbleControl : MonoBehaviour {

    DatabaseManager dbManager;

    // Data Flags
    public int[] monitoredProduceIDs;
    [SerializeField]
    private int _itemDoneCnt;
    public int itemDoneCnt {
        get {
            return this._itemDoneCnt;
        }
        private set {
            this._itemDoneCnt = value;
        }
    }
    [SerializeField]
    private int _itemWorkingCnt;
    public int itemWorkingCnt {
        get {
            return this._itemWorkingCnt;
        }
        private set {
            this._itemWorkingCnt = value;
        }
    }

    private bool _isNewSpaceUnlock = false;
    public bool isNewSpaceUnlock {
        get {
            return this._isNewSpaceUnlock;
        }
        private set {
            this._isNewSpaceUnlock = value;
        }
    }

    private bool _isBonusHour = false;
    public bool isBonusHour {
        get {
            return this._isBonusHour;
        }
        private set {
            this._isBonusHour = value;
        }
    }

    // Bubble
    public HarvestItemBubble harvestBubble;

    // Additional info
    private int houseId = -1;
    private int houseType = -1;

    public void initialize(int houseId, int houseType)
    {
        this.dbManager = DatabaseManager.getRuntime();
        this.houseId = houseId;
        this.houseType = houseType;

        this.itemDoneCnt = 0;
        this.itemWorkingCnt = 0;

        // One bubble slot per monitored product plus one each for the new-space and bonus-hour
        // icons, so 3 products give 5 slots.
        this.harvestBubble.initialize(this.monitoredProduceIDs.Length + 1 /* new space */ + 1 /* bonus hour */);
    }

    void Update()
    {
        if (this.dbManager == null)
        {
            return;
        }

        // Update data flags
        int doneCnt = 0;
        int workingCnt = 0;

        // Only IDs present in the tribe's produce data are counted; any others are skipped.
        for (int i = 0; i < this.monitoredProduceIDs.Length; i++)
        {
            int pid = this.monitoredProduceIDs[i];
            if (this.dbManager.tribeInfo.produceDataList.ContainsKey(pid))
            {
                ProduceData pdata = this.dbManager.tribeInfo.produceDataList[pid];
                long staticConsumTime = this.dbManager.produceSetting[pid].produceTime;
                // An item is done when its start time plus the configured production time is
                // earlier than now. For example, a start of 1000 plus 300 counts as done once now
                // passes 1300.
                if (pdata.startProduceTime + staticConsumTime < DatabaseManager.now)
                {
                    ++doneCnt;
                }
                else
                {
                    ++workingCnt;
                }
            }
        }

        // Info update for unlock image
        bool isNewSpaceUnlock = false;
        // The && short-circuits, so the hint dictionary is indexed only for houses where
        // isShowHouseUnlockHint holds.
        if (this.dbManager.isShowHouseUnlockHint(this.houseId) &&
            this.dbManager.houseNewSpaceUnlockHint[this.houseId])
        {
            isNewSpaceUnlock = true;
        }

        // Info update for bonus hour image
        bool isBonusHour = false;
        // A multiplier applies when its produceId divided by ten (integer division) equals the
        // house type and now falls inside its start-end window. For example, produceId 34 matches
        // house type 3.
        isBonusHour = (
            this.dbManager.produceMultiplesSettings.Find(
            x => x.produceId / 10 == this.houseType &&
                x.startTime <= DatabaseManager.now && x.endTime >= DatabaseManager.now
            ) != null);

        if (doneCnt != this.itemDoneCnt ||
            workingCnt != this.itemWorkingCnt ||
            isNewSpaceUnlock != this.isNewSpaceUnlock ||
            isBonusHour != this.isBonusHour)
        {
            this.itemDoneCnt = doneCnt;
            this.itemWorkingCnt = workingCnt;
            this.isNewSpaceUnlock = isNewSpaceUnlock;
            this.isBonusHour = isBonusHour;
            // The working count is collapsed to 0 or 1 for the bubble.
            this.harvestBubble.updateInfo(
                this.itemDoneCnt, this.itemWorkingCnt > 0 ? 1 : 0,
                this.isBonusHour, this.isNewSpaceUnlock);
        }
    }
}
