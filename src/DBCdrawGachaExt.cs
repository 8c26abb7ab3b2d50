using System.Collections;
using System.Collections.Generic;

[APItype.InformServerWithACK]
public static class DBCdrawGachaExt
{
    /// <summary>
    /// Draws count times from the offer: on success its cost (the single or the batch one) leaves
    /// the tribe and the items drawn join it, and the caller gets them; a failure shows its dialog
    /// and gives null.
    /// </summary>
    public static IEnumerator drawGacha(this DatabaseManager dbm, int drawId, int count, System.Action<List<ItemInfoObject>> result)
    {
        DBCdrawGacha cmd = new DBCdrawGacha(dbm, drawId, count);
        dbm.commandQueue.push(cmd);
        while (cmd.executing != DBCommandBase.Status.completed) {
            yield return null;
        }
        if (cmd.result.isSuccess) {
            DrawData draw = dbm.drawSettings[drawId];
            new ItemInfoObject(draw.resourceType, -(count == 1 ? draw.cost : draw.batchCost)).addToTribe(dbm.tribeInfo);
            foreach (ItemInfoObject item in cmd.items) {
                item.addToTribe(dbm.tribeInfo);
            }
            result(cmd.items);
        } else {
            yield return dbm.StartCoroutine(SystemDialog.confirmDialog(cmd.getErrorMessage(), string.Empty));
            result(null);
        }
    }
}
