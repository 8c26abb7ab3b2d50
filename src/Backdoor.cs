using UnityEngine;

/// <summary>
/// The back door past the arena, where friends' backpackers queue. anchors are the queue places
/// (children "Anchor0", "Anchor1" ...); tapping the door welcomes the first in line.
/// </summary>
public class Backdoor : MonoBehaviour
{
	public Transform[] anchors;
	public UIEventListener eventListener;

	void Awake()
	{
		if (eventListener == null)
			eventListener = GetComponent<UIEventListener>();
		if (anchors == null || anchors.Length == 0)
		{
			System.Collections.Generic.List<Transform> found = new System.Collections.Generic.List<Transform>();
			for (int i = 0; transform.Find("Anchor" + i) != null; ++i)
				found.Add(transform.Find("Anchor" + i));
			anchors = found.ToArray();
		}
	}
}
