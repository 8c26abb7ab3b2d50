using System.Collections.Generic;
using LitJson;

/// <summary>
/// A story stage's settings from the static data ("pveStages"): its rewards (the summary: first-time
/// and pass gifts), the enemy village fought there ("tribal") and the challenges that give its stars.
/// </summary>
public class PvEStageStaticInfoObject
{
	public PvEStageSummaryInfoObject summary;
	public List<PVEScorerController.Challenge> challenges = new List<PVEScorerController.Challenge>();
	private JsonData village;

	public PvEStageStaticInfoObject(JsonData json)
	{
		summary = new PvEStageSummaryInfoObject(json);
		if (json.Contains("challenges")) {
			foreach (JsonData challenge in json["challenges"]) {
				challenges.Add(new PVEScorerController.Challenge(challenge));
			}
		}
		village = json["tribal"];
	}

	/// <summary>The stage's enemy village, a new one for each fight.</summary>
	public TribalInfoObject createVillage()
	{
		return new TribalInfoObject(village);
	}
}
