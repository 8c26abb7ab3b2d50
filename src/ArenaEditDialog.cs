using System.Collections;
using UnityEngine;

/// <summary>
/// The arena zoo's choice between its attacker and its defender: which one the next action is for
/// (selectedDinoType), picked on the dino choosing page (ChooseDinoPage). The dino windows look this
/// window up to know which of the two dinos they work on.
/// </summary>
public class ArenaEditDialog : UIDialog
{
	public enum DinoType
	{
		attack,
		defend
	}

	public Dino attackDino { get; private set; }
	public Dino defendDino { get; private set; }
	public DinoType selectedDinoType = DinoType.attack;

	private ChooseDinoPage chooseDinoPage;

	/// <summary>The window is made under the house windows (HouseDialogs), which its dino page reports to.</summary>
	public override void initialize()
	{
		HouseDialogs houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		chooseDinoPage = transform.Find("ChooseDinoPage").GetComponent<ChooseDinoPage>();
		chooseDinoPage.initialize(houseDialogs, this);
		hide();
	}

	/// <summary>
	/// Lets the player pick the arena zoo's attacker or defender for an action; 1 is the attacker,
	/// 2 the defender and 0 a closed page. With no defender of its own the attacker is taken at
	/// once. The pick is kept in selectedDinoType.
	/// </summary>
	public IEnumerator chooseDino(Zoo arenaZoo, ChooseDinoPage.ArenaEditEventType eventType, System.Action<int> result)
	{
		attackDino = arenaZoo.dino;
		defendDino = arenaZoo.defendDino != null ? arenaZoo.defendDino : arenaZoo.dino;
		int picked = 1;
		if (defendDino != attackDino)
			yield return StartCoroutine(chooseDinoPage.open(eventType, x => picked = x));
		if (picked == 1)
			selectedDinoType = DinoType.attack;
		else if (picked == 2)
			selectedDinoType = DinoType.defend;
		if (result != null)
			result(picked);
	}
}
