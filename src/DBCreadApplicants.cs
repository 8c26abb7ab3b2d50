/*
 * Loads the pending join applications into dbm.guildCandidates. readGuildCandidates queues the
 * command and waits for it. On success with an "applications" array, execute clears the list and
 * adds one GuildMemberInfoObject for each element.
 */
using System.Linq;

[APItype.RequestingData]
public static class DBCreadApplicantsExt
{
    public static System.Collections.IEnumerator readGuildCandidates(this DatabaseManager dbm)
    {
        // 크랜원 리스트에서 보려는경우 - 가입 수락/거절을 위한 후보리스트
        var readApplicants = new DBCreadApplicants(dbm);
        dbm.commandQueue.push(readApplicants);
        while (readApplicants.executing != DBCommandBase.Status.completed)
            yield return null;
    }
}

public class DBCreadApplicants : DBCommandBase {
    public DBCreadApplicants(DatabaseManager dbm)
        : base(dbm)
    {
        priority = 100;
        targetAPI = "BandAction/readApplicants";
        apiDebugCode = "GDRA";
    }

    public override System.Collections.IEnumerator execute()
    {
        executing = Status.executing;

        yield return dbm.StartCoroutine(send());

        if(result.isSuccess && result.data.Keys.Contains("applications"))
        {
            // Clearing happens only when the array is present. A failure, or a reply without the
            // array, keeps the old candidates, while an empty array empties the list.
            dbm.guildCandidates.Clear();
            for (int i=0;i<result.data["applications"].Count; i++)
                dbm.guildCandidates.Add(new GuildMemberInfoObject(result.data["applications"][i]));
        }

        executing = Status.completed;
    }
}
