using System.Collections;

/// <summary>
/// Shows a dino's growing (its level cap raised), with the item that was used for it.
/// </summary>
public class DinoGrowingAnim : DinoAnimBase
{
	public IEnumerator play(int dinoID, int itemType, bool isArenaDino)
	{
		DinoDynamicInfoObject dino = findDino(dinoID);
		string result = string.Format(dbManager.localeString("animations", "dinoGrowing", "result"), dbManager.getItemName(itemType));
		yield return StartCoroutine(run(dino, dbManager.localeString("animations", "dinoGrowing", "title"), result, isArenaDino));
	}
}
