using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start, on the first scene's root object: it builds the objects that live through every
/// scene ("Database", "SFXspeaker", "CameraPivot", "StatusBar"), registers the builders of the scenes the code
/// loads by name, and runs the boot (DatabaseManager.startUp) that ends in the village.
/// </summary>
public class Boot : MonoBehaviour
{
	public const string sceneName = "Boot";

	static readonly string[] persistentObjects = { "Database", "SFXspeaker", "CameraPivot", "StatusBar", "_AssetBundleResources" };

	void Start ()
	{
		SceneBuilder.register ();
		createPersistentObjects ();
		DatabaseManager dbm = DatabaseManager.getRuntime ();
		dbm.StartCoroutine (dbm.startUp ());
	}

	static void createPersistentObjects ()
	{
		GameObject database = new GameObject ("Database");
		DontDestroyOnLoad (database);
		DatabaseManager dbm = database.AddComponent<DatabaseManager> ();
		database.AddComponent<MissionCenter> ();
		database.AddComponent<PeopleAtlasManager> ().initialize ();
		database.AddComponent<NPCatlasManager> ().initialize ();
		database.AddComponent<SystemDialog> ().initialize ();
		dbm.initialize ();

		GameObject sfxSpeaker = new GameObject ("SFXspeaker");
		DontDestroyOnLoad (sfxSpeaker);
		sfxSpeaker.AddComponent<SFXspeaker> ().initialize ();

		Transform pivot = createPersistent ("Camera/CameraPivot", "CameraPivot");
		pivot.GetComponent<CameraControl> ().initialize ();
		// The status bar goes with the camera, in view wherever it stands.
		createPersistent ("UI/StatusBar/StatusBar", "StatusBar").SetParent (pivot, true);
	}

	/// <summary>A view kept across scenes, under the name the code finds it by.</summary>
	public static Transform createPersistent (string view, string name)
	{
		Transform t = Instantiate (Resources.Load<Transform> (view));
		t.name = name;
		DontDestroyOnLoad (t.gameObject);
		return t;
	}

	/// <summary>Drops every object kept across scenes and starts from the first scene again.</summary>
	public static void reboot ()
	{
		foreach (string name in persistentObjects) {
			GameObject go = GameObject.Find (name);
			if (go != null) {
				Destroy (go);
			}
		}
		SceneManager.LoadScene (sceneName);
	}
}
