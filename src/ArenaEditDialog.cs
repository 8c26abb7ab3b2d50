using System.Collections;
using UnityEngine;

/// <summary>
/// The window of the arena zoo: its attacker and its defender, which one the next action is for
/// (selectedDinoType), and the dino choosing page (ChooseDinoPage). The dino windows look this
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
	private bool closing;

	/// <summary>The window is made under the house windows (HouseDialogs), which its dino page reports to.</summary>
	public override void initialize()
	{
		HouseDialogs houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		chooseDinoPage = transform.Find("ChooseDinoPage").GetComponent<ChooseDinoPage>();
		chooseDinoPage.initialize(houseDialogs, this);
		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += close;
		l.OnPressEndDelegateList += close;
		hide();
	}

	/// <summary>Shows the arena zoo's two dinos; runs until the window is closed.</summary>
	public IEnumerator open(bool animated, Zoo arenaZoo)
	{
		attackDino = arenaZoo.dino;
		defendDino = arenaZoo.defendDino != null ? arenaZoo.defendDino : arenaZoo.dino;
		closing = false;
		show();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		while (!closing)
			yield return null;
		hide();
	}

	/// <summary>
	/// Lets the player pick the attacker or the defender for an action; 1 is the attacker, 2 the
	/// defender and 0 a closed page. The pick is kept in selectedDinoType.
	/// </summary>
	public IEnumerator chooseDino(ChooseDinoPage.ArenaEditEventType eventType, System.Action<int> result)
	{
		int picked = 0;
		yield return StartCoroutine(chooseDinoPage.open(eventType, x => picked = x));
		if (picked == 1)
			selectedDinoType = DinoType.attack;
		else if (picked == 2)
			selectedDinoType = DinoType.defend;
		if (result != null)
			result(picked);
	}

	void close(GameObject go)
	{
		closing = true;
	}
}
