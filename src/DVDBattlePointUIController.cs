using UnityEngine;

/// <summary>
/// The arena's battle-point bar: the five dice of the attacker (tap a die to mark it for a
/// reroll), the dice cooldown, the skill energy and the use button, which rerolls the marked dice
/// and applies the roll. chooseTimeBar shows the time left to choose.
/// </summary>
public class DVDBattlePointUIController : MonoBehaviour
{
	public HealthBar chooseTimeBar;
	public HealthBar actionTimeBar;
	public HealthBar skillEnergyBar;
	public UIButton useBtn;
	public SpriteRenderer[] diceIcons = new SpriteRenderer[5];
	public GameObject[] diceMarks = new GameObject[5];
	/// <summary>
	/// Sprites of the dice faces, indexed by DVDDicePointType value.
	/// </summary>
	public Sprite[] pointSprites = new Sprite[4];
	public UILabel actionTimeLabel;

	private int[] changeList = new int[5];
	private bool canChoose;
	private DVDGameManager dvdGameManager;

	public void init()
	{
		dvdGameManager = DVDGameManager.getRuntime();
		restDicesChangeList();
		if (chooseTimeBar != null) {
			chooseTimeBar.gameObject.SetActive(false);
		}
		for (int i = 0; i < diceIcons.Length; i++) {
			if (diceIcons[i] == null) {
				continue;
			}
			UIEventListener listener = diceIcons[i].GetComponent<UIEventListener>();
			if (listener != null) {
				listener.OnTapDelegateList += diceTap;
			}
		}
		if (useBtn != null) {
			UIEventListener listener = useBtn.GetComponent<UIEventListener>();
			if (listener != null) {
				listener.OnTapDelegateList += useBtnPress;
			}
		}
		setUseBtnUseful(false);
	}

	private void diceTap(GameObject go)
	{
		if (!canChoose) {
			return;
		}
		for (int i = 0; i < diceIcons.Length; i++) {
			if (diceIcons[i] != null && diceIcons[i].gameObject == go) {
				changeList[i] = changeList[i] == 0 ? 1 : 0;
				if (i < diceMarks.Length && diceMarks[i] != null) {
					diceMarks[i].SetActive(changeList[i] != 0);
				}
			}
		}
	}

	/// <summary>
	/// Shows the dice faces; a fresh roll (isRolled false) can be chosen from until use is pressed.
	/// </summary>
	public void setBattlePointIcon(DVDGameManager.DVDDicePointType[] dices, bool isRolled)
	{
		for (int i = 0; i < diceIcons.Length && i < dices.Length; i++) {
			int face = (int)dices[i];
			if (diceIcons[i] != null && face >= 0 && face < pointSprites.Length) {
				diceIcons[i].sprite = pointSprites[face];
			}
		}
		canChoose = !isRolled;
	}

	/// <summary>
	/// Pops the dice that were applied.
	/// </summary>
	public void setPointAnimation(DVDGameManager.DVDDicePointType[] dices)
	{
		for (int i = 0; i < diceIcons.Length && i < dices.Length; i++) {
			if (diceIcons[i] != null && dices[i] != DVDGameManager.DVDDicePointType.None) {
				iTween.PunchScale(diceIcons[i].gameObject, Vector3.one * 0.3f, 0.4f);
			}
		}
	}

	public void restDicesChangeList()
	{
		for (int i = 0; i < changeList.Length; i++) {
			changeList[i] = 0;
			if (i < diceMarks.Length && diceMarks[i] != null) {
				diceMarks[i].SetActive(false);
			}
		}
	}

	public void setActionTime(float ratio, float cdTime)
	{
		if (actionTimeBar != null) {
			actionTimeBar.setHP(ratio);
		}
		if (actionTimeLabel != null) {
			actionTimeLabel.text = Mathf.CeilToInt((1f - ratio) * cdTime).ToString();
		}
	}

	public void setSkillEnger(float ratio)
	{
		if (skillEnergyBar != null) {
			skillEnergyBar.setHP(ratio);
		}
	}

	public void setUseBtnUseful(bool isUseful)
	{
		if (useBtn != null) {
			useBtn.enabled = isUseful;
		}
	}

	/// <summary>
	/// Rerolls the marked dice and applies the roll.
	/// </summary>
	public void useBtnPress(GameObject go)
	{
		if (dvdGameManager == null || !dvdGameManager.waitOffensiveDiceRun) {
			return;
		}
		canChoose = false;
		setUseBtnUseful(false);
		dvdGameManager.changeOffensiveDiceForIntList((int[])changeList.Clone());
	}
}
