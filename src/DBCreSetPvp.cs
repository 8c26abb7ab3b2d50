/*
 * Asks the server to reset the rank PvP opponent for a difficulty, then publishes the reply as the
 * current opponent on the DatabaseManager. The extension method queues the command, checks each
 * frame until it completes, and shows the command's error message on failure. On success, the
 * command stores the returned battle set, enemy tribe and guild summary in backup slots for that
 * difficulty. The current fields then point at those same objects. The current opponent is cleared
 * before the reply is checked, so a failed reset leaves no earlier opponent in place.
 */
using LitJson;
using System.Collections;
using UnityEngine;

[APItype.RequestingData]
public static class DBCresetRankPvpExt
{
    public static IEnumerator resetRankPvp(this DatabaseManager dbm, int difficulty, bool isTest = false)
    {
        DBCresetRankPvp resetRankPvp = new DBCresetRankPvp(dbm, difficulty, isTest);
        dbm.commandQueue.push(resetRankPvp);
        while (resetRankPvp.executing != DBCommandBase.Status.completed) {
            yield return null;
        }

        // A failure whose result type is 307 closes without a dialog; every other failure shows
        // the command's error message.
        if (!resetRankPvp.result.isSuccess && resetRankPvp.result.type != 307) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(resetRankPvp.getErrorMessage(), string.Empty));
        }
    }
}

public class DBCresetRankPvp : DBCommandBase
{
    private int difficulty;

    public DBCresetRankPvp(DatabaseManager dbm, int difficulty, bool isTest)
        : base(dbm)
    {
        this.priority = 100;
        this.difficulty = difficulty;
        // The test path uses a different endpoint and sends no difficulty field, but execute still
        // writes any reply into the slot for this difficulty.
        if (isTest) {
            this.targetAPI = "PvpAction/readPvpListTest";
        } else {
            this.targetAPI = "PvpAction/reSetRankPvp";
            // The request carries difficulty plus one, while the backup arrays below use the raw
            // value. For example, difficulty 0 is sent as 1 and stored in slot 0.
            this.data["difficulty"] = this.difficulty + 1;
        }

        this.apiDebugCode = "RSRP";
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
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
