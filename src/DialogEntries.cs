using UnityEngine;

/// <summary>
/// A set of dialogs that WindowManager opens by name. open takes the entry to show and its
/// arguments, and runs that dialog's flow.
/// </summary>
public abstract class DialogEntries : MonoBehaviour
{
	public abstract void open (params object[] param);
}
