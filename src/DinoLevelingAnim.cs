using System.Collections;

/// <summary>
/// Shows a dino's leveling: how many dinos were given up and the exp and soul exp it gained.
/// </summary>
public class DinoLevelingAnim : DinoAnimBase
{
	public IEnumerator play(int dinoID, DinoDynamicInfoObject[] tributeDinos, int expGain, int soulExpGain, bool isArenaDino)
	{
		DinoDynamicInfoObject dino = findDino(dinoID);
		string result = string.Format(dbManager.localeString("animations", "dinoLeveling", "result"),
			tributeDinos == null ? 0 : tributeDinos.Length, expGain, soulExpGain);
		yield return StartCoroutine(run(dino, dbManager.localeString("animations", "dinoLeveling", "title"), result, isArenaDino));
	}
}
