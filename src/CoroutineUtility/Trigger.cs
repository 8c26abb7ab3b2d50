using System.Collections;
using UnityEngine;

namespace CoroutineUtility
{
	/// <summary>
	/// A one-shot flag that a coroutine waits on. turnOn serves as a touch delegate too; isOn reports it
	/// and turns it off, so a flow that checks it acts once per turnOn (a flow that leaves on back turns
	/// it on again for the next check).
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
			bool wasOn = on;
			on = false;
			return wasOn;
		}

		public bool value
		{
			get { return on; }
		}

		/// <summary>Waits a frame at a time until the trigger is on, and turns it off.</summary>
		public IEnumerator wait()
		{
			while (!isOn())
			{
				yield return null;
			}
		}
	}
}
