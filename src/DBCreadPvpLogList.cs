/*
 * Fetches the player's PvP history and sorts every entry into attacker or defender lists on the
 * DatabaseManager, with separate pairs for raid, rank and arena logs. An entry goes to the
 * attacker list when its attacker id equals the local tribe's member id, and to the defender list
 * otherwise. The lists are cleared only when the request succeeds, so a failed read keeps the
 * previous logs.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DBCreadPvpLogList : DBCommandBase
{
    public DBCreadPvpLogList(DatabaseManager dbm)
        : base(dbm)
	{
        this.priority = 100;
        this.targetAPI = "PvpAction/readPvpLog";
        this.apiDebugCode = "RDPL";
	}

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            this.dbm.pvpAttackerRaidLogs.Clear();
            this.dbm.pvpDefenderRaidLogs.Clear();
            PvPlogSummaryInfoObject tmpPvP;

            // A successful reply must contain all three arrays, because they are indexed without a
            // Contains check.
            for (int i = 0; i < this.result.data["pvpRaidLogViewList"].Count; ++i) {
                tmpPvP = new PvPlogSummaryInfoObject(this.result.data["pvpRaidLogViewList"][i]);
                if (tmpPvP.attackerID == this.dbm.tribeInfo.memberID) {
                    this.dbm.pvpAttackerRaidLogs.Add(tmpPvP);
                } else {
                    this.dbm.pvpDefenderRaidLogs.Add(tmpPvP);
                }
            }

            this.dbm.pvpAttackerRankLogs.Clear();
            this.dbm.pvpDefenderRankLogs.Clear();

            for (int i = 0; i < this.result.data["pvpRankLogViewList"].Count; ++i) {
                tmpPvP = new PvPlogSummaryInfoObject(this.result.data["pvpRankLogViewList"][i]);
                if (tmpPvP.attackerID == this.dbm.tribeInfo.memberID) {
                    this.dbm.pvpAttackerRankLogs.Add(tmpPvP);
                } else {
                    this.dbm.pvpDefenderRankLogs.Add(tmpPvP);
                }
            }

            this.dbm.dvdAttackerRankLogs.Clear();
            this.dbm.dvdDefenderRankLogs.Clear();

            {
                DvDlogSummaryInfoObject tmpDvD;
                for (int i = 0; i < this.result.data["arenaLogViewList"].Count; ++i) {
                    tmpDvD = new DvDlogSummaryInfoObject(this.result.data["arenaLogViewList"][i]);
                    if (tmpDvD.attackerID == this.dbm.tribeInfo.memberID) {
                        this.dbm.dvdAttackerRankLogs.Add(tmpDvD);
                    } else {
                        this.dbm.dvdDefenderRankLogs.Add(tmpDvD);
                    }
                }
            }
        }

        this.executing = Status.completed;
    }
}
