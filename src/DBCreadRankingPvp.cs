/*
 * Reads the rank PvP opponent for a difficulty and publishes the reply as the current opponent on
 * the DatabaseManager. The extension method queues the command, checks each frame until it
 * completes, and shows the error message for failures other than type 307. On success, each
 * returned part is first stored in the backup slot for that difficulty, and the current field then
 * points at the same object. The set is always tagged with rank mode.
 */
using System.Collections;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadRankPvpExt
{
    public static IEnumerator readRankPvp(this DatabaseManager dbm, int difficulty, bool isTest = false)
    {
        DBCreadRankPvp readRankPvp = new DBCreadRankPvp(dbm, difficulty, isTest);
        dbm.commandQueue.push(readRankPvp);
        while (readRankPvp.executing != DBCommandBase.Status.completed) {
            yield return null;
        }

        // A failure whose result type is 307 closes without a dialog; every other failure shows
        // the command's error message.
        if (!readRankPvp.result.isSuccess && readRankPvp.result.type != 307) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readRankPvp.getErrorMessage(), string.Empty));
        }
    }
}

public class DBCreadRankPvp : DBCommandBase
{
    private int difficulty;

    public DBCreadRankPvp(DatabaseManager dbm, int difficulty, bool isTest)
        : base(dbm)
    {
        this.priority = 100;
        this.difficulty = difficulty;
        if (isTest) {
            this.targetAPI = "PvpAction/readPvpListTest";
        } else {
            this.targetAPI = "PvpAction/readRankPvp";
            // The request carries difficulty plus one, while the backup arrays use the raw value.
            // For example, difficulty 2 is sent as 3 and stored in slot 2.
            this.data["difficulty"] = this.difficulty + 1;
        }

        this.apiDebugCode = "RDRP";
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        // The current opponent is cleared before the result is checked, so a failed read leaves
        // null fields and an empty guild summary. Backups from earlier reads are not touched.
        this.dbm.pvpSetInfoObject = null;
        this.dbm.enemyTribeInfo = null;
        this.dbm.enemyGuildSummary = new GuildSummaryInfoObject();
        if (this.result.isSuccess) {
            if (this.result.data.Contains("pvpSet")) {
                this.dbm.pvpSetInfoBackup[this.difficulty] = new PvPSetInfoObject(this.result.data["pvpSet"]);
                this.dbm.pvpSetInfoObject = this.dbm.pvpSetInfoBackup[this.difficulty];
                this.dbm.pvpSetInfoObject.pvpMode = PvpModeSet.rank;
            }
            if (this.result.data.Contains("tribal")) {
                this.dbm.enemyTribeBackup[this.difficulty] = new TribalInfoObject(this.result.data["tribal"]);
                this.dbm.enemyTribeInfo = this.dbm.enemyTribeBackup[this.difficulty];
            }
            if (this.result.data.Contains("bandSummary")) {
                this.dbm.enemyGuildBackup[this.difficulty] = new GuildSummaryInfoObject(this.result.data["bandSummary"]);
                this.dbm.enemyGuildSummary = this.dbm.enemyGuildBackup[this.difficulty];
            }
            // Rewards are filled only when both the battle set and the enemy tribe came back in
            // this reply.
            if (this.dbm.pvpSetInfoObject != null && this.dbm.enemyTribeInfo != null) {
                PvPSetInfoObject.fillinRewards(this.dbm.pvpSetInfoObject);
            }
        }

        this.executing = Status.completed;
    }
}
