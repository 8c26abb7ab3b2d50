/*
 * Reads a PvP opponent through a queued command and publishes the reply as the current battle set,
 * enemy tribe and guild summary on the DatabaseManager. Both public extension methods build a
 * command and hand it to one shared helper. The helper pushes the command, checks each frame until
 * it completes, and shows the error message on failure. The battle set is tagged with the
 * command's mode, which is raid by default. The protected constructor lets a subclass pick another
 * mode; it sets no endpoint or request fields itself.
 */
using System.Collections;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadRaidPvpExt
{
    public static IEnumerator readRaidPvp(this DatabaseManager dbm, int resourceType, bool isTest = false)
    {
        // The helper is an iterator, so the command is queued only once the caller starts running
        // the returned coroutine.
        return read(dbm, new DBCreadRaidPvp(dbm, resourceType, isTest));
    }

    /// <summary>
    /// Reads a friend's village (by its show id) as the opponent of a friend battle, with the reply
    /// of a raid's read.
    /// </summary>
    public static IEnumerator readFriendPvp(this DatabaseManager dbm, int friendId)
    {
        return read(dbm, new DBCreadFriendPvp(dbm, friendId));
    }

    static IEnumerator read(DatabaseManager dbm, DBCreadRaidPvp readRaidPvp)
    {
        dbm.commandQueue.push(readRaidPvp);
        while (readRaidPvp.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (!readRaidPvp.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(readRaidPvp.getErrorMessage(), string.Empty));
        }
    }
}

public class DBCreadRaidPvp : DBCommandBase
{
    /// <summary>
    /// Copied onto the parsed battle set in execute; only the protected constructor changes it.
    /// </summary>
    private PvpModeSet mode = PvpModeSet.raid;

    public DBCreadRaidPvp(DatabaseManager dbm, int resourceType, bool isTest)
        : base(dbm)
    {
        this.priority = 100;
        if (isTest) {
            this.targetAPI = "PvpAction/readPvpListTest";
        } else {
            this.targetAPI = "PvpAction/readRaidPvp";
        }
        this.apiDebugCode = "RDPL";
        // The resource type is sent on both the normal and the test endpoint.
        this.data["resourceType"] = resourceType;
    }

    /// <summary>The read of another kind of opponent, whose battle set takes the given mode.</summary>
    protected DBCreadRaidPvp(DatabaseManager dbm, PvpModeSet mode)
        : base(dbm)
    {
        this.priority = 100;
        this.mode = mode;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        // These fields are reset before the result is checked, so a failure leaves no opponent and
        // an empty guild summary. Unlike the rank reads, nothing is kept in per-difficulty
        // backups.
        this.dbm.pvpSetInfoObject = null;
        this.dbm.enemyTribeInfo = null;
        this.dbm.enemyGuildSummary = new GuildSummaryInfoObject();
        if (this.result.isSuccess) {
            if (this.result.data.Contains("pvpSet")) {
                this.dbm.pvpSetInfoObject = new PvPSetInfoObject(this.result.data["pvpSet"]);
                this.dbm.pvpSetInfoObject.pvpMode = mode;
            }
            if (this.result.data.Contains("tribal")) {
                this.dbm.enemyTribeInfo = new TribalInfoObject(this.result.data["tribal"]);
            }
            if (this.result.data.Contains("bandSummary")) {
                this.dbm.enemyGuildSummary = new GuildSummaryInfoObject(this.result.data["bandSummary"]);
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
