using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The camera rig on "CameraPivot": the main camera with its Raycaster, the screen anchors, the
/// fader and a filter. The village is panned by dragging where nothing else takes the drag, within
/// mouseBoundary, unless mouseLock is set; moveTo glides the camera to a point.
/// </summary>
public class CameraControl : MonoBehaviour
{
	/// <summary>Glide speed of moveTo, in world units a second.</summary>
	public float moveSpeed = 12f;
	/// <summary>Where the pivot may go: x in [xMin, xMax], y in [yMin, yMax].</summary>
	public Rect mouseBoundary;
	public bool mouseLock;

	public Transform top, bottom, left, right, topLeft, topRight, bottomLeft, bottomRight, center;

	private Raycaster raycaster;
	private CameraFader fader;
	private CameraFilter filter;
	private Vector3 lastDragPoint;
	private bool panning;
	private Coroutine moving;

	public static CameraControl getRuntime ()
	{
		GameObject pivot = GameObject.Find ("CameraPivot");
		return pivot == null ? null : pivot.GetComponent<CameraControl> ();
	}

	/// <summary>The screen in world units, around the main camera.</summary>
	public static Rect screenBoundary {
		get {
			Camera cam = Camera.main;
			float h = cam.orthographicSize * 2f;
			float w = h * cam.aspect;
			Vector3 p = cam.transform.position;
			return new Rect (p.x - w / 2f, p.y - h / 2f, w, h);
		}
	}

	/// <summary>The world point under a screen position, at depth z.</summary>
	public static Vector3 convertMousePositionToWorld (Vector3 mousePosition, float z)
	{
		Vector3 p = Camera.main.ScreenToWorldPoint (mousePosition);
		p.z = z;
		return p;
	}

	/// <summary>The point itself when it is off screen; else the nearer side's point, margin beyond the edge.</summary>
	public static Vector3 nearestOffscreenPosition (Vector3 pos, float margin)
	{
		Rect screen = screenBoundary;
		if (pos.x < screen.xMin - margin || pos.x > screen.xMax + margin) {
			return pos;
		}
		pos.x = (pos.x - screen.xMin < screen.xMax - pos.x) ? screen.xMin - margin : screen.xMax + margin;
		return pos;
	}

	void OnEnable ()
	{
		SceneManager.sceneLoaded += startView;
	}

	void OnDisable ()
	{
		SceneManager.sceneLoaded -= startView;
	}

	/// <summary>Each scene starts at its own view: the rig, kept from the scene before, stands at the origin again,
	/// free to pan, with no filter showing.</summary>
	void startView (Scene scene, LoadSceneMode mode)
	{
		stop ();
		transform.position = Vector3.zero;
		mouseLock = false;
		// A scene's own rig has no filter until its manager initializes it.
		if (filter != null) {
			filter.hide ();
		}
	}

	public void initialize ()
	{
		raycaster = GetComponentInChildren<Raycaster> ();
		Transform anchors = transform.Find ("UIAnchors");
		top = anchors.Find ("Top");
		bottom = anchors.Find ("Bottom");
		left = anchors.Find ("Left");
		right = anchors.Find ("Right");
		topLeft = anchors.Find ("TopLeft");
		topRight = anchors.Find ("TopRight");
		bottomLeft = anchors.Find ("BottomLeft");
		bottomRight = anchors.Find ("BottomRight");
		center = anchors.Find ("Center");
		fader = transform.Find ("CameraFader").GetComponent<CameraFader> ();
		fader.initialize ();
		// One filter for the rig, however often a scene initializes it again.
		if (filter == null) {
			filter = Instantiate (Resources.Load<Transform> ("Camera/CameraFilter")).GetComponent<CameraFilter> ();
			DontDestroyOnLoad (filter.gameObject);
			filter.initialize ();
		}
	}

	public string getLastEvent ()
	{
		return raycaster.lastEvent;
	}

	public Transform getLastObject ()
	{
		return raycaster.lastObject;
	}

	public void showFilter (float z = CameraFilter.defaultZ)
	{
		filter.show (z);
	}

	public void hideFilter ()
	{
		filter.hide ();
	}

	public IEnumerator fadeIn ()
	{
		yield return StartCoroutine (fader.fadeTo (new Color (0f, 0f, 0f, 0f)));
	}

	public IEnumerator fadeOut ()
	{
		yield return StartCoroutine (fader.fadeTo (Color.black));
	}

	public void resetFaderToBlack ()
	{
		StartCoroutine (fader.fadeTo (Color.black, 0f));
	}

	public void resetFaderToTransparent ()
	{
		StartCoroutine (fader.fadeTo (new Color (0f, 0f, 0f, 0f), 0f));
	}

	/// <summary>Glides to dest, kept inside mouseBoundary, or jumps there; returns the seconds it takes.</summary>
	public float moveTo (Vector2 dest, bool immediately = false)
	{
		stop ();
		Vector3 target = clamp (new Vector3 (dest.x, dest.y, transform.position.z));
		float eta = immediately ? 0f : Vector3.Distance (transform.position, target) / moveSpeed;
		if (immediately) {
			transform.position = target;
		} else {
			moving = StartCoroutine (glide (target));
		}
		return eta;
	}

	public void stop ()
	{
		if (moving != null) {
			StopCoroutine (moving);
			moving = null;
		}
		panning = false;
	}

	IEnumerator glide (Vector3 target)
	{
		while (transform.position != target) {
			transform.position = Vector3.MoveTowards (transform.position, target, moveSpeed * Time.deltaTime);
			yield return null;
		}
		moving = null;
	}

	Vector3 clamp (Vector3 p)
	{
		p.x = Mathf.Clamp (p.x, mouseBoundary.xMin, mouseBoundary.xMax);
		p.y = Mathf.Clamp (p.y, mouseBoundary.yMin, mouseBoundary.yMax);
		return p;
	}

	void LateUpdate ()
	{
		if (raycaster == null || mouseLock || !raycaster.isFreeDrag) {
			panning = false;
			return;
		}
		Vector3 point = Camera.main.ScreenToWorldPoint (Input.mousePosition) - transform.position;
		if (panning) {
			stop ();
			panning = true;
			transform.position = clamp (transform.position - (point - lastDragPoint));
		}
		panning = true;
		lastDragPoint = point;
	}
}
