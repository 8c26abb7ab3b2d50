using System.Collections.Generic;

/// <summary>
/// Counts what the attacker achieved in a PvE stage, for the stage's star challenges (e.g. how
/// many soldiers died). The PvP game manager feeds it through upDaterScoreTarget.
/// </summary>
public class PVEScorerController
{
	public enum ChallengeType
	{
		SoldierChallenge,
		HouseChallenge,
		TimeChallenge,
		DinoHPChallenge
	}

	private Dictionary<ChallengeType, int> scores = new Dictionary<ChallengeType, int>();

	public void addScore(ChallengeType type, int value)
	{
		int current;
		scores.TryGetValue(type, out current);
		scores[type] = current + value;
	}

	public int getScore(ChallengeType type)
	{
		int current;
		scores.TryGetValue(type, out current);
		return current;
	}

	public void clear()
	{
		scores.Clear();
	}
}
