/*
 * Starts a raid or rank battle with the chosen dino and per-person stamina costs. It then stores
 * the returned pvp id on the current battle set and moves the player's matching last defence time
 * back. On failure the extension method shows the error message and calls
 * DatabaseManager.softRestart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCstartPvPExt
{
    public static IEnumerator startPvP(this DatabaseManager dbm, int dinoID, List<int> peopleStaminaCost)
    {
        DBCstartPvP startPvP = new DBCstartPvP(dbm, dinoID, peopleStaminaCost);
        dbm.commandQueue.push(startPvP);
        while (startPvP.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (!startPvP.result.isSuccess) {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(startPvP.getErrorMessage(), string.Empty));
            DatabaseManager.softRestart();
        }
    }
}

public class DBCstartPvP : DBCommandBase
{
    public DBCstartPvP(DatabaseManager dbm, int dinoID, List<int> peopleStaminaCost)
        : base(dbm)
    {
        // Priority 101 is one above the other PvP commands shown here, which all use 100.
        this.priority = 101;
        this.targetAPI = "PvpAction/startPvp";
        this.apiDebugCode = "PSNP";
        this.data["dinoId"] = dinoID;
        // The list is serialised to JSON text and parsed back so it sits in the request as a
        // JsonData array.
        this.data["peopleStaminaCost"] = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(LitJson.JsonMapper.ToJson(peopleStaminaCost)));
    }

    public override IEnumerator execute()
    {
        this.executing = Status.executing;
        yield return this.dbm.StartCoroutine(this.send());
        if (this.result.isSuccess) {
            // dbm.pvpSetInfoObject must already be set by an earlier read; the id falls back to -1
            // when pvpId is missing.
            this.dbm.pvpSetInfoObject.id = LitJson.JsonToValue.Long(this.result.data, "pvpId", -1);
            if (this.dbm.pvpSetInfoObject.isRaidMode()) {
                // The defence time is set to now minus the protection duration, so exactly that
                // duration counts as already elapsed. For example, now 10000 with a duration of
                // 3600 stores 6400. A set in neither raid nor rank mode changes no defence time.
                this.dbm.tribeInfo.lastRaidDefTime = DatabaseManager.now - dbm.pvpRaidProtectionDuration;
            } else if (this.dbm.pvpSetInfoObject.isRankMode()) {
                this.dbm.tribeInfo.lastRankDefTime = DatabaseManager.now - dbm.pvpRankProtectionDuration;
            }
        }

        this.executing = Status.completed;
    }
}
