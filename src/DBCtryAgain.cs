/*
 * Starts a rematch against the opponent of a PvP log entry and installs the reply as the current
 * opponent on the DatabaseManager. The extension method queues the command, checks each frame
 * until it completes, shows the error message on failure, and then reports the outcome through the
 * callback. The returned battle set takes the log's pvp id and opponent image, and its mode is
 * derived from the log's attack type. A failed request clears the mailbox's defence report and
 * leaves the opponent fields untouched.
 */
using LitJson;
using System.Collections;

[APItype.RequestingData]
public static class DBCtryAgainExt
{
    public static IEnumerator tryAgain(this DatabaseManager dbm, PvPlogSummaryInfoObject pvplogSummyInfo, System.Action<bool> isSuccess)
    {
        DBCtryAgain tryAgain = new DBCtryAgain(dbm, pvplogSummyInfo);
        dbm.commandQueue.push(tryAgain);
        while (tryAgain.executing != DBCommandBase.Status.completed) {
            yield return null;
        }

        if (!tryAgain.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(tryAgain.getErrorMessage(), string.Empty));
        }

        // The callback runs only after any error dialog has closed, and gets the same success
        // flag.
        isSuccess.Invoke(tryAgain.result.isSuccess);
    }
}

public class DBCtryAgain : DBCommandBase
{
    private PvPlogSummaryInfoObject pvplogSummyInfo;

    public DBCtryAgain(DatabaseManager dbm, PvPlogSummaryInfoObject pvplogSummyInfo)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/tryAgain";
        this.apiDebugCode = "PATA";
        // The log's pvp id is sent nested as pvpSet.id, the same shape the revenge command uses.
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
                // Any raid attack type maps to raid try-again and any rank attack type to rank
                // try-again; for example, a raidRevenge log yields raidTryAgain. Other types keep
                // the mode parsed from the reply.
                if (pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.raidNormal
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.raidTryAgain
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.raidRevenge) {
                    this.dbm.pvpSetInfoObject.pvpMode = PvpModeSet.raidTryAgain;
                } else if (pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.rankNormal
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.rankTryAgain
                || pvplogSummyInfo.attackType == PvPlogSummaryInfoObject.attackTypeSet.rankRevenge) {
                    this.dbm.pvpSetInfoObject.pvpMode = PvpModeSet.rankTryAgain;
                }

                // 代表者アイコン初期化
                this.dbm.pvpSetInfoObject.img = pvplogSummyInfo.opponentImage;
            } else {
                // On success every opponent field is assigned in both branches, so no part of an
                // earlier opponent remains.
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
