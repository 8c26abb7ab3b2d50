using System.Collections;
using UnityEngine;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCexchangeDinoPiecesExt
{
    /// <summary>
    /// Turns dinoPiecesToDinoRate pieces of a dino (item type) into the dino. On success the
    /// pieces leave the backpack; the caller gets whether it worked, after the error dialog closes.
    /// </summary>
    public static IEnumerator exchangeDinoPieces(this DatabaseManager dbm, int pieceType, System.Action<bool> isSuccess)
    {
        DBCexchangeDinoPieces cmd = new DBCexchangeDinoPieces(dbm, pieceType);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (cmd.result.isSuccess) {
            ItemInfoObject pieces = dbm.tribeInfo.backpack.Find(x => x.type == pieceType);
            if (pieces != null) {
                pieces.amount -= dbm.dinoPiecesToDinoRate;
            }
        } else {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
        }
        isSuccess(cmd.result.isSuccess);
    }
}

public class DBCexchangeDinoPieces : DBCommandBase
{
    public DBCexchangeDinoPieces(DatabaseManager dbm, int pieceType)
        : base(dbm)
    {
        this.priority = 100;
        this.targetAPI = "MarketAction/exchangeDino";
        this.apiDebugCode = "EXDN";
        this.data["itemId"] = pieceType;
    }
}
