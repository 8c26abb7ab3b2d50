using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the soul bones won in a battle one after another: each pops in with its name and star
/// count. With setEndTapUse it then waits for a tap before returning.
/// </summary>
public class SoulBoneGetAnimationController : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel starLabel;
	public Transform soulBoneIcon;
	public float popTime = 0.3f;
	public float showTime = 0.8f;
	public bool setEndTapUse = false;

	private List<SoulBoneInfoObject> soulBoneInfos = new List<SoulBoneInfoObject>();

	public void initialize()
	{
		soulBoneInfos.Clear();
	}

	public void setSoulBoneInfoList(List<SoulBoneInfoObject> list)
	{
		soulBoneInfos = new List<SoulBoneInfoObject>(list);
	}

	public IEnumerator playAnimation()
	{
		show();
		for (int i = 0; i < soulBoneInfos.Count; i++) {
			ItemInfoObject.SoulBoneInfo info = new ItemInfoObject.SoulBoneInfo(soulBoneInfos[i]);
			if (nameLabel != null) {
				nameLabel.text = info.name.ToString();
			}
			if (starLabel != null) {
				starLabel.text = new string('*', Mathf.Max(info.star, 0));
			}
			if (soulBoneIcon != null) {
				float timer = 0;
				while (timer < popTime) {
					timer += Time.deltaTime;
					soulBoneIcon.localScale = Vector3.one * Mathf.Clamp01(timer / popTime);
					yield return null;
				}
			}
			yield return new WaitForSeconds(showTime);
		}
		if (setEndTapUse) {
			while (!Input.GetMouseButtonUp(0)) {
				yield return null;
			}
		}
		hide();
	}

	public void show()
	{
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
}
