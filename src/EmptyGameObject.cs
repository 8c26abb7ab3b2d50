using UnityEngine;

/// <summary>
/// A persistent empty object ("EmptyGameObject") for running coroutines of plain classes, such as
/// the purchaser's, that outlive the dialogs which started them.
/// </summary>
public class EmptyGameObject : MonoBehaviour
{
	private static EmptyGameObject instance;

	public static EmptyGameObject Instance
	{
		get
		{
			if (instance == null) {
				GameObject go = GameObject.Find("EmptyGameObject");
				if (go == null) {
					go = new GameObject("EmptyGameObject");
					DontDestroyOnLoad(go);
				}
				instance = go.GetComponent<EmptyGameObject>();
				if (instance == null) {
					instance = go.AddComponent<EmptyGameObject>();
				}
			}
			return instance;
		}
	}
}
