/*
 * Picks one of four banners by battle kind and result, hides the other three, and slides it down
 * from dropHeight above its resting place over dropTime seconds; initialize and hide switch all
 * four off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The title of the battle result screen: the win or lose banner of the battle kind (PvP or PvE),
/// dropped in and settled.
/// </summary>
public class ResultTitlePanel : MonoBehaviour
{
	public enum ShowType
	{
		PVP,
		PVE
	}

	public GameObject pvpWin;
	public GameObject pvpLose;
	public GameObject pveWin;
	public GameObject pveLose;
	public float dropTime = 0.3f;
	public float dropHeight = 1f;

	public void initialize()
	{
		hideAll();
	}

	private void hideAll()
	{
		GameObject[] titles = { pvpWin, pvpLose, pveWin, pveLose };
		for (int i = 0; i < titles.Length; i++) {
			if (titles[i] != null) {
				titles[i].SetActive(false);
			}
		}
	}

	public IEnumerator show(bool isWin, ShowType type)
	{
		gameObject.SetActive(true);
		hideAll();
		// PVE picks the PvE banners and any other type the PvP ones; an unset banner ends the
		// coroutine with nothing shown.
		GameObject title = type == ShowType.PVE ? (isWin ? pveWin : pveLose) : (isWin ? pvpWin : pvpLose);
		if (title == null) {
			yield break;
		}
		title.SetActive(true);
		Vector3 end = title.transform.localPosition;
		Vector3 start = end + new Vector3(0, dropHeight, 0);
		float timer = 0;
		while (timer < dropTime) {
			timer += Time.deltaTime;
			title.transform.localPosition = Vector3.Lerp(start, end, Mathf.Clamp01(timer / dropTime));
			yield return null;
		}
		// With a dropTime of 0 the loop never runs, and this line puts the banner at rest at once.
		title.transform.localPosition = end;
	}

	public void hide()
	{
		hideAll();
		gameObject.SetActive(false);
	}
}
