using UnityEngine;

/// <summary>
/// The village scene's root, on "Managers": it lets the camera fade in on the village and holds the
/// tutor of the mission tutorials.
/// </summary>
public class SLGgameManager : MonoBehaviour
{
	public MissionTutorialTutor missionTutorialTutor;

	public static SLGgameManager getRuntime ()
	{
		GameObject managers = GameObject.Find ("Managers");
		return managers == null ? null : managers.GetComponent<SLGgameManager> ();
	}

	void Start ()
	{
		CameraControl cameraCtrl = CameraControl.getRuntime ();
		cameraCtrl.StartCoroutine (cameraCtrl.fadeIn ());
	}
}
