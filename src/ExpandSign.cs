using UnityEngine;

namespace Entities
{
	/// <summary>The sign past the last house slot; tapping it opens the house dialogs to buy a new slot.</summary>
	public class ExpandSign : MonoBehaviour
	{
		public void initialize()
		{
			UIGeneralHouse avatar = GetComponentInChildren<UIGeneralHouse>();
			if (avatar != null)
				avatar.initialize(() => { WindowManager.getRuntime().open("houseDialogs", this); });
		}
	}
}
