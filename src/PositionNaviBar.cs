using UnityEngine;

/// <summary>
/// Shows where the camera is along the village: a marker slides over the bar between the left and
/// right edges of the camera's boundary. Tapping the bar moves the camera to the tapped place.
/// size is how many event icon places the bar takes on screen.
/// </summary>
public class PositionNaviBar : UIIcon
{
	private CameraControl cameraCtrl;

	public float size = 3f;
	public Transform marker;
	public UIEventListener eventListener;

	void Start()
	{
		cameraCtrl = CameraControl.getRuntime();
		if (eventListener != null)
		{
			eventListener.OnTapDelegateList += onTap;
			eventListener.OnPressEndDelegateList += onTap;
		}
	}

	void LateUpdate()
	{
		if (cameraCtrl == null || marker == null || isHiding())
			return;
		Vector3 p = marker.localPosition;
		p.x = (cameraRatio() - 0.5f) * width;
		marker.localPosition = p;
	}

	/// <summary>Where the camera stands along its boundary, 0 at the left edge and 1 at the right.</summary>
	float cameraRatio()
	{
		Rect b = cameraCtrl.mouseBoundary;
		if (b.width <= 0f)
			return 0.5f;
		return Mathf.Clamp01((cameraCtrl.transform.position.x - b.xMin) / b.width);
	}

	void onTap(GameObject go)
	{
		if (cameraCtrl == null)
			return;
		Rect b = cameraCtrl.mouseBoundary;
		Vector3 touch = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z);
		float ratio = width > 0f ? Mathf.Clamp01((touch.x - transform.position.x) / width + 0.5f) : 0.5f;
		cameraCtrl.moveTo(new Vector2(b.xMin + ratio * b.width, cameraCtrl.transform.position.y));
	}
}
