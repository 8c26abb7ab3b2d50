using System.Collections.Generic;
using LitJson;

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

	/// <summary>
	/// One of a stage's star challenges: at most value soldiers lost or seconds spent, at least value
	/// houses knocked down or hundredths of the dino's hit points left.
	/// </summary>
	public class Challenge
	{
		public ChallengeType type;
		public int value;

		public Challenge(JsonData json)
		{
			type = (ChallengeType)JsonToValue.Int(json, "type", 0);
			value = JsonToValue.Int(json, "value", 0);
		}

		public bool isMet(PVEScorerController scorer)
		{
			int score = scorer.getScore(type);
			return type == ChallengeType.SoldierChallenge || type == ChallengeType.TimeChallenge ? score <= value : score >= value;
		}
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

	/// <summary>The stars of a won stage: how many of its challenges were met.</summary>
	public int starLevel(List<Challenge> challenges)
	{
		return challenges.FindAll(x => x.isMet(this)).Count;
	}

	public void clear()
	{
		scores.Clear();
	}
}
