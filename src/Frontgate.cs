using UnityEngine;

namespace Entities
{
	/// <summary>
	/// The village gate. In the own village it stands open ("Opened" child shown); for a raid it is
	/// closed ("Closed" child shown).
	/// </summary>
	public class Frontgate : MonoBehaviour
	{
		public bool isOpened { get; private set; }

		public void initialize(bool opened)
		{
			isOpened = opened;
			Transform o = transform.Find("Opened");
			Transform c = transform.Find("Closed");
			if (o != null)
				o.gameObject.SetActive(opened);
			if (c != null)
				c.gameObject.SetActive(!opened);
		}
	}
}
