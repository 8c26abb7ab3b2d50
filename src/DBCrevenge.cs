/*
 * Starts a revenge attack on the opponent of a PvP log entry and installs the reply as the current
 * opponent on the DatabaseManager. The extension method queues the command, checks each frame
 * until it completes, shows the error message on failure, and then reports the outcome through the
 * callback. The returned battle set takes the log's pvp id and opponent image, and its mode is
 * derived from the log's attack type. A failed request clears the mailbox's defence report and
 * leaves the opponent fields as they were.
 */
using LitJson;
using System.Collections;

[APItype.RequestingData]
public static class DBCrevengeExt
{
    public static IEnumerator revenge(this DatabaseManager dbm, PvPlogSummaryInfoObject pvplogSummyInfo, System.Action<bool> isSuccess)
    {
        DBCrevenge revenge = new DBCrevenge(dbm, pvplogSummyInfo);
        dbm.commandQueue.push(revenge);
        while (revenge.executing != DBCommandBase.Status.completed) {
            yield return null;
        }

        if (!revenge.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(revenge.getErrorMessage(), string.Empty));
        }

        // The callback runs only after any error dialog has closed, and gets the same success
        // flag.
        isSuccess.Invoke(revenge.result.isSuccess);
    }  
}

public class DBCrevenge : DBCommandBase
{
    private PvPlogSummaryInfoObject pvplogSummyInfo;

    public DBCrevenge(DatabaseManager dbm, PvPlogSummaryInfoObject pvplogSummyInfo)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/revenge";
        this.apiDebugCode = "PRVG";
        // The log's pvp id is sent nested as pvpSet.id.
        this.data["pvpSet"] = new JsonData();
        this.data["pvpSet"]["id"] = pvplogSummyInfo.pvpID;
        this.pvplogSummyInfo = pvplogSummyInfo;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            if (this.result.data.Contains("pvpSet")) {
                this.dbm.pvpSetInfoObject = new PvPSetInfoObject(this.result.data["pvpSet"]);
                this.dbm.pvpSetInfoObject.id = pvplogSummyInfo.pvpID;
                // Any raid attack type becomes raid revenge and any rank attack type becomes rank
                // revenge; for example, a rankTryAgain log yields rankRevenge. Other types keep
                // the mode parsed from the reply.
                if (pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.raidNormal
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.raidRevenge
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.raidTryAgain) {
                    this.dbm.pvpSetInfoObject.pvpMode = PvpModeSet.raidRevenge;
                } else if (pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.rankNormal
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.rankRevenge
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.rankTryAgain) {
                    this.dbm.pvpSetInfoObject.pvpMode = PvpModeSet.rankRevenge;
                }

                // 代表者アイコン初期化
                this.dbm.pvpSetInfoObject.img = pvplogSummyInfo.opponentImage;
            } else {
                // On success every opponent field is assigned in both branches, so nothing from an
                // earlier opponent survives.
                this.dbm.pvpSetInfoObject = null;
            }
            if (this.result.data.Contains("tribal")) {
                this.dbm.enemyTribeInfo = new TribalInfoObject(this.result.data["tribal"]);
            } else {
                this.dbm.enemyTribeInfo = null;
            }
            // Rewards are filled only when both the battle set and the enemy tribe came back in
            // this reply.
            if (this.dbm.pvpSetInfoObject != null && this.dbm.enemyTribeInfo != null) {
                PvPSetInfoObject.fillinRewards(this.dbm.pvpSetInfoObject);
            }
            // A missing bandSummary gives an empty summary rather than null.
            if (this.result.data.Contains("bandSummary")) {
                this.dbm.enemyGuildSummary = new GuildSummaryInfoObject(this.result.data["bandSummary"]);
            } else {
                this.dbm.enemyGuildSummary = new GuildSummaryInfoObject();
            }
        } else {
            // failed to attack
            this.dbm.mailbox.clearDefenceReport();
        }

        this.executing = Status.completed;
    }
}
