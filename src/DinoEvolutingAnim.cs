using System.Collections;

/// <summary>
/// Shows a dino's evolution, telling when its new form is a new entry of the dino book.
/// </summary>
public class DinoEvolutingAnim : DinoAnimBase
{
	public IEnumerator play(int dinoID, bool newCollected, bool isArenaDino)
	{
		DinoDynamicInfoObject dino = findDino(dinoID);
		string result = newCollected ? dbManager.localeString("animations", "dinoEvoluting", "newCollected") : string.Empty;
		yield return StartCoroutine(run(dino, dbManager.localeString("animations", "dinoEvoluting", "title"), result, isArenaDino));
	}
}
