using System.Collections;

/// <summary>
/// Shows a dino's evolution into its next form, telling when its new form is a new entry of the dino book.
/// </summary>
public class DinoEvolutingAnim : DinoAnimBase
{
	public IEnumerator play(int dinoID, bool newCollected, bool isArenaDino)
	{
		DinoDynamicInfoObject dino = findDino(dinoID);
		evolve(dino);
		string result = newCollected ? dbManager.localeString("animations", "dinoEvoluting", "newCollected") : string.Empty;
		yield return StartCoroutine(run(dino, dbManager.localeString("animations", "dinoEvoluting", "title"), result, isArenaDino));
	}

	/// <summary>
	/// The dino takes its next form, the one the panel shows; one that wore its old form's own
	/// skin wears the new form's.
	/// </summary>
	void evolve(DinoDynamicInfoObject dino)
	{
		DinoStaticInfoObject before;
		DinoStaticInfoObject after;
		if (dino == null || !dbManager.dinoSettings.TryGetValue(dino.staticDataID, out before) || !dbManager.dinoSettings.TryGetValue(before.evoID, out after))
			return;
		if (dino.curSkin == before.defaultSkinId)
			dino.curSkin = after.defaultSkinId;
		dino.staticDataID = after.id;
	}
}
