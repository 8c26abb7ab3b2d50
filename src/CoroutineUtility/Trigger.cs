using System.Collections;
using UnityEngine;

namespace CoroutineUtility
{
	/// <summary>
	/// A flag that a coroutine waits on. turnOn serves as a touch delegate too; it stays on until reset.
	/// </summary>
	public class Trigger
	{
		private bool on;

		public void turnOn(GameObject go = null)
		{
			on = true;
		}

		/// <summary>The same, as a parameterless callback (e.g. for CCCallFunc).</summary>
		public void turnOn()
		{
			turnOn(null);
		}

		public void reset()
		{
			on = false;
		}

		public bool isOn()
		{
			return on;
		}

		public bool value
		{
			get { return on; }
		}

		/// <summary>Waits a frame at a time until the trigger is on; it is left on.</summary>
		public IEnumerator wait()
		{
			while (!on)
			{
				yield return null;
			}
		}
	}
}
