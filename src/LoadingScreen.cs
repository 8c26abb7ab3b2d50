using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes from one scene to the next through the loading scene, where the asset bundles that the next
/// scene needs are loaded and the previous scene's are released.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public const string sceneName = "Loading";

	/// <summary>The scene left and the scene to load.</summary>
	public static string prvScene = string.Empty;
	public static string nxtScene = string.Empty;

	public static void loadNextScene (string nextSceneName)
	{
		prvScene = SceneManager.GetActiveScene ().name;
		nxtScene = nextSceneName;
		SceneManager.LoadScene (sceneName);
	}

	IEnumerator Start ()
	{
		yield return StartCoroutine (AssetBundleResources.getRuntime ().resourcesControllOnLoadingScene (prvScene, nxtScene));
		SceneManager.LoadScene (nxtScene);
	}
}
