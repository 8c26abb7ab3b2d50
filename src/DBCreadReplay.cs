/*
 * Downloads the recorded battle for a PvP log entry and turns it into the current replay plus a
 * battle set. That set is built from the log's opponent details and the replay's own result. The
 * extension method only queues the command and waits; it shows no dialog. Callers therefore read
 * the outcome from the log entry's isLoadReplayCorrect flag, which is written only when the
 * request itself succeeds.
 */
using System.Collections;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCreadReplayExt
{
    public static IEnumerator readReplay(this DatabaseManager dbm, PvPlogSummaryInfoObject activatedLogInfo)
    {
        DBCreadReplay readReplay = new DBCreadReplay(dbm, activatedLogInfo);
        dbm.commandQueue.push(readReplay);
        while (readReplay.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
    }
}

public class DBCreadReplay : DBCommandBase
{
    public PvPlogSummaryInfoObject activatedLogInfo;

    public DBCreadReplay(DatabaseManager dbm, PvPlogSummaryInfoObject activatedLogInfo)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "PvpAction/readReplay";
        this.apiDebugCode = "RDLL";
        // The request is keyed by the log entry's pvp id, which is also copied onto the replay
        // afterwards.
        this.data["pvpId"] = activatedLogInfo.pvpID;
        this.activatedLogInfo = activatedLogInfo;
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            // Any exception while parsing the replay or building the set is caught. The entry is
            // then marked unloadable, and the command still reaches completed.
            try {
                // The pvpprocess field is passed to ReplayInfoObject as JSON text rather than as
                // parsed data.
                ReplayInfoObject tmpReplayInfo = new ReplayInfoObject(this.result.data["pvpprocess"].ToString());
                this.dbm.replayInfo = null;
                this.dbm.replayInfo = tmpReplayInfo;
                this.dbm.replayInfo.pvpid = activatedLogInfo.pvpID;

                // Rank, exp and coin from the replay result each fill both arguments of their
                // pair. The four item arrays are empty, so this set carries no item rewards.
                this.dbm.pvpSetInfoObject = new PvPSetInfoObject(
                    -1, 
                    9, 
                    activatedLogInfo.nameInfo, 
                    activatedLogInfo.opponentImage, 
                    tmpReplayInfo.result.rank,
                    tmpReplayInfo.result.rank, 
                    tmpReplayInfo.result.exp,
                    tmpReplayInfo.result.exp,
                    tmpReplayInfo.result.coin,
                    tmpReplayInfo.result.coin,
                    activatedLogInfo.opponentCountryName, 
                    tmpReplayInfo.result.houseCoin.ToArray(),
                    new ItemInfoObject[0],
                    new ItemInfoObject[0],
                    new ItemInfoObject[0],
                    new ItemInfoObject[0],
                    false,
                    0,
                    0
                );
                // Set only after the replay and the set were both built without throwing.
                activatedLogInfo.isLoadReplayCorrect = true;
            } catch {
                Debug.LogWarning("Error PVPID : " + activatedLogInfo.pvpID);
                activatedLogInfo.isLoadReplayCorrect = false;
            }
        }

        this.executing = Status.completed;
    }
}
