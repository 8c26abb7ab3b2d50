using UnityEngine;

namespace Entities
{
	/// <summary>
	/// The sign at the village entrance where newcomers stop and wait to be taken in. It shows the
	/// newcomer hint while someone is waiting.
	/// </summary>
	public class StopSign : MonoBehaviour
	{
		Transform hint;

		public void initialize()
		{
			hint = transform.Find("Hint");
			showHint(false);
		}

		public void showHint(bool show)
		{
			if (hint != null)
				hint.gameObject.SetActive(show);
		}

		void Update()
		{
			if (hint == null)
				return;
			SLGpeopleManager m = GameObject.Find("Managers") != null ? GameObject.Find("Managers").GetComponent<SLGpeopleManager>() : null;
			bool waiting = m != null && m.newPeople != null;
			if (hint.gameObject.activeSelf != waiting)
				showHint(waiting);
		}
	}
}
