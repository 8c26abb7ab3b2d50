using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The touch dispatcher on the main camera. A press over colliders becomes UIEventListener events:
/// touch start on press; drag start once the finger moves; press start when it is held still; tap on a
/// quick release, press end on the release of a held press; deep press where the touch reports
/// pressure. Each event goes to the nearest listener under the press that handles that event, so a
/// listener without drag handlers lets a drag through to the one behind it.
/// </summary>
[RequireComponent (typeof (Camera))]
public class Raycaster : MonoBehaviour
{
	/// <summary>How far the finger moves, in world units, before a press becomes a drag.</summary>
	public float dragThreshold = 0.15f;
	/// <summary>How long a still finger is held, in seconds, before a press starts.</summary>
	public float pressThreshold = 0.5f;
	public float deepPressThreshold = 0.75f;

	/// <summary>
	/// The last event sent and the object it went to, for tutorials that wait on a tap. They change at
	/// the end of the frame, so a tutorial sees a tap after the flows the tap turned on have answered
	/// it (a dialog they open is there).
	/// </summary>
	public string lastEvent { get; private set; }
	public Transform lastObject { get; private set; }
	private string sentEvent;
	private Transform sentObject;
	/// <summary>A drag is under way that no listener took: the camera pans with it.</summary>
	public bool isFreeDrag { get; private set; }

	private Camera cam;
	private List<UIEventListener> hits = new List<UIEventListener> ();
	private bool touching, dragging, pressing, deepPressed;
	private Vector2 startPosition;
	private float startTime;

	void Awake ()
	{
		cam = GetComponent<Camera> ();
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			begin ();
		}
		if (!touching) {
			return;
		}
		Vector2 position = cam.ScreenToWorldPoint (Input.mousePosition);
		if (Input.GetMouseButton (0)) {
			if (!dragging && !pressing && (position - startPosition).magnitude > dragThreshold) {
				dragging = true;
				UIEventListener l = find (x => x.OnDragStartDelegateList.Count > 0);
				if (l != null) {
					record ("OnDragStart", l);
					l.OnDragStart (position - startPosition);
				} else {
					isFreeDrag = true;
				}
			}
			if (!dragging && !pressing && Time.time - startTime >= pressThreshold) {
				pressing = true;
				UIEventListener l = find (x => x.OnPressStartDelegateList.Count > 0);
				if (l != null) {
					record ("OnPressStart", l);
					l.OnPressStart (startTime);
				}
			}
			if (!deepPressed && Input.touchPressureSupported && Input.touchCount > 0) {
				Touch t = Input.GetTouch (0);
				float pressure = t.pressure / t.maximumPossiblePressure;
				if (pressure >= deepPressThreshold) {
					deepPressed = true;
					UIEventListener l = find (x => x.OnDeepPressDelegateList.Count > 0);
					if (l != null) {
						record ("OnDeepPress", l);
						l.OnDeepPress (pressure);
					}
				}
			}
		} else {
			touching = false;
			isFreeDrag = false;
			if (pressing) {
				UIEventListener l = find (x => x.OnPressEndDelegateList.Count > 0);
				if (l != null) {
					record ("OnPressEnd", l);
					l.OnPressEnd ();
				}
			} else if (!dragging) {
				UIEventListener l = find (x => x.OnTapDelegateList.Count > 0);
				if (l != null) {
					record ("OnTap", l);
					l.OnTap ();
				}
			}
		}
	}

	/// <summary>Takes the listeners under the press within the camera's sight, nearest the camera first, and sends touch start.</summary>
	void begin ()
	{
		touching = true;
		dragging = pressing = deepPressed = false;
		startTime = Time.time;
		startPosition = cam.ScreenToWorldPoint (Input.mousePosition);
		hits.Clear ();
		foreach (Collider2D c in Physics2D.OverlapPointAll (startPosition)) {
			// What lies beyond the camera's far plane (a blocker parked out of the way) is out of sight and takes nothing.
			if (c.transform.position.z > transform.position.z + cam.farClipPlane) {
				continue;
			}
			UIEventListener l = c.GetComponent<UIEventListener> ();
			if (l != null && !hits.Contains (l) && !l.isBlockByCutoffArea (Input.mousePosition)) {
				hits.Add (l);
			}
		}
		UIEventListener first = find (x => x.OnTouchStartDelegateList.Count > 0);
		if (first != null) {
			record ("OnTouchStart", first);
			first.OnTouchStart ();
		}
	}

	UIEventListener find (System.Predicate<UIEventListener> handles)
	{
		foreach (UIEventListener l in hits) {
			// A listener destroyed or switched off since the press no longer answers.
			if (l == null || !l.isActiveAndEnabled) {
				continue;
			}
			Collider2D c = l.GetComponent<Collider2D> ();
			if (c != null && !c.enabled) {
				continue;
			}
			if (handles (l)) {
				return l;
			}
		}
		return null;
	}

	void record (string eventName, UIEventListener target)
	{
		sentEvent = eventName;
		sentObject = target.transform;
	}

	void LateUpdate ()
	{
		if (sentEvent != null) {
			lastEvent = sentEvent;
			lastObject = sentObject;
			sentEvent = null;
		}
	}
}
