using System.Collections;
using LitJson;

/// <summary>
/// One opponent at a nation war battle point: the battle's set (in nation war mode), the
/// opponent's tribe and its guild (an empty summary when it has none).
/// </summary>
public class NationWarOpponentInfoObject {
	public PvPSetInfoObject pvpSet;
	public TribalInfoObject tribe;
	public GuildSummaryInfoObject guild;

	public NationWarOpponentInfoObject(JsonData json) {
		pvpSet = new PvPSetInfoObject(json["pvpSet"]);
		pvpSet.pvpMode = PvpModeSet.nationWar;
		tribe = new TribalInfoObject(json["tribal"]);
		guild = ((IDictionary)json).Contains("bandSummary") ? new GuildSummaryInfoObject(json["bandSummary"]) : new GuildSummaryInfoObject();
	}
}
