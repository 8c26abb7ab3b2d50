using UnityEngine;

/// <summary>
/// The speech bubble over a villager. say takes "kind:text": the bubble is the prefab
/// UI/DialogBubbles/kind with the text in it, shown for the given seconds (negative: until
/// cleared); an empty content clears it.
/// </summary>
public class SLGtalker : MonoBehaviour
{
	public Transform currentDialogBubble { get; private set; }
	float timer = -1f;

	public void say(string content, float time)
	{
		clear();
		if (string.IsNullOrEmpty(content))
			return;
		int colon = content.IndexOf(':');
		string kind = colon >= 0 ? content.Substring(0, colon) : content;
		string text = colon >= 0 ? content.Substring(colon + 1) : string.Empty;
		Transform prefab = Resources.Load<Transform>("UI/DialogBubbles/" + kind);
		if (prefab == null)
		{
			Debug.LogWarning("SLGtalker: no bubble " + kind);
			return;
		}
		currentDialogBubble = Instantiate(prefab, transform.position + new Vector3(0f, 2.2f, -0.2f), Quaternion.identity);
		currentDialogBubble.parent = transform;
		TextMeshEx label = currentDialogBubble.GetComponentInChildren<TextMeshEx>();
		if (label != null)
			label.setText(text);
		timer = time;
	}

	public bool isGossiping()
	{
		return currentDialogBubble != null;
	}

	public void clear()
	{
		if (currentDialogBubble != null)
			Destroy(currentDialogBubble.gameObject);
		currentDialogBubble = null;
		timer = -1f;
	}

	void Update()
	{
		if (currentDialogBubble == null || timer < 0f)
			return;
		timer -= Time.deltaTime;
		if (timer <= 0f)
			clear();
	}
}
