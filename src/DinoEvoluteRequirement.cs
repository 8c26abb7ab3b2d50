using LitJson;

/// <summary>What evolving into a form of one star level costs: the amount of each of the five relics.</summary>
[System.Serializable]
public class DinoEvoluteRequirement
{
	public int starLevel;
	public int[] relics;

	public DinoEvoluteRequirement(int starLevel, int[] relics)
	{
		this.starLevel = starLevel;
		this.relics = new int[5];
		for (int i = 0; i < 5 && relics != null && i < relics.Length; i++)
			this.relics[i] = relics[i];
	}

	public DinoEvoluteRequirement(JsonData json)
		: this(JsonToValue.Int(json, "starLevel", -1), JsonToValue.IntArray(json, "relics", new int[5]))
	{
	}
}
