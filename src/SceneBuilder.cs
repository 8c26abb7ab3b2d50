using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scenes that the code loads by name: each creates the scene's root objects and their
/// components, and loads views for the rest.
/// </summary>
public static class SceneBuilder
{
	public static void register ()
	{
		SceneManager.Builders [Boot.sceneName] = () => new GameObject ("Boot").AddComponent<Boot> ();
		SceneManager.Builders [LoadingScreen.sceneName] = () => new GameObject ("LoadingScreen").AddComponent<LoadingScreen> ();
		SceneManager.Builders ["SLG"] = buildSLG;
	}

	/// <summary>The village: its managers on "Managers".</summary>
	static void buildSLG ()
	{
		new GameObject ("Managers").AddComponent<SLGgameManager> ();
	}
}
