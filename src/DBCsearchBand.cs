/*
 * Searches guilds by short name. searchBand queues the command and waits for it. Execute sends
 * tagName as "shortName" and hands a non-empty "bandList" to dbm.setSearchGuildList. Otherwise it
 * clears dbm.searchGuildList and shows a not-found dialog with tagName filled into the localized
 * text.
 */
using UnityEngine;
using LitJson;

[APItype.RequestingData]
public static class DBCsearchBandExt
{
    public static System.Collections.IEnumerator searchBand(this DatabaseManager dbm, string tagName)
    {
        // 길드 검색
        var searchBand = new DBCsearchBand(dbm, tagName);
        dbm.commandQueue.push(searchBand);
        while (searchBand.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCsearchBand : DBCommandBase{
    /// <summary>
    /// tagName is kept so that the not-found message can name what was searched.
    /// </summary>
    private string tagName;
    public DBCsearchBand(DatabaseManager dbm, string tagName)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/searchBand";
        apiDebugCode = "SRBD";
        
        this.tagName = tagName;
        data["shortName"] = tagName;
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        // A failed request neither touches the search list nor shows the dialog.
        if (result.isSuccess)
        {
            var haveGuildList = (result.data.Keys.Contains("bandList") && result.data["bandList"].Count > 0);
            if (haveGuildList)
            {
                dbm.setSearchGuildList(result.data["bandList"]);
            }
            else
            {
                dbm.searchGuildList.Clear();
                // The command stays in the executing state until this dialog's coroutine finishes,
                // so the caller waits for the dialog too.
                yield return dbm.StartCoroutine(SystemDialog.confirmDialog(string.Format(dbm.localeString("dialogs", "guildRecommand", "guildNoFound"), tagName)));
            }
        }

        executing = Status.completed;
    }
}
