/*
 * Scrolls a content object inside a clipping rectangle that spans right and down from the field's
 * transform. A drag that starts inside the cutoff sets mousePressing, and each Update then moves
 * the content by the pointer's capped movement. On release, OnMouseUpUpdate turns recent movement
 * into a fling: a target position, a per-axis speed and a braking rate that later Updates use to
 * glide there. checkBoundary clamps every move and zeroes the speed of any clamped axis. Optional
 * UIScrollFieldAdder components receive SendMessage calls and can snap the fling target.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScrollField : UIComponent {
	public UIContent scrollContent;
	public UIScrollbar scrollbarVertical;
	public UIScrollbar scrollbarHorizontal;


	/// <summary>
	/// Optional; when it is present, its snapTo redirects flings.
	/// </summary>
	private UIScrollFieldAdder scrollFieldAdder;
	
	/// <summary>
	/// Last scaled size and position pushed to the children, so updateClippingArea can skip frames
	/// where nothing changed.
	/// </summary>
	private float _scaledWidth;
	private float _scaledHeight;
	private float _x;
	private float _y;
	
	public float scaledWidth{
		get{
			return _scaledWidth;
		}
	}
	
	public float scaledHeight{
		get{
			return _scaledHeight;
		}
	}
	
	public override void show (){
		(collider2D as BoxCollider2D).enabled = true;
		speed = Vector2.zero;
		SendMessage ("updateScrollFieldElements", SendMessageOptions.DontRequireReceiver);
		
		_y = 500f; // use to force updateClippingArea, bacause _x & _y will set to zero when hiding, so next showing will not update UI cutoff if scroll field has not moved.
		updateClippingArea();
		
		base.show ();
	}
	
	public override void hide (){
		(collider2D as BoxCollider2D).enabled = false;
		speed = Vector2.zero;
		hideScrollBar();
		base.hide ();
	}
	
	public void hideScrollBar (){
		if (scrollbarVertical != null) {
			scrollbarVertical.hide();
		}
		
		if (scrollbarHorizontal != null) {
			scrollbarHorizontal.hide();
		}
	}
	
	/// <summary>
	/// The collider is sized to width × height and offset by (width/2, −height/2), so it covers the
	/// same right-and-down area as the clipping rectangle.
	/// </summary>
	private void Start (){
		// 掃瞄設置
		if (scrollContent == null) {
			Debug.LogError (gameObject.name + "Cannot found content in scroll view");
		}
		
		scrollFieldAdder = GetComponent <UIScrollFieldAdder>();
		updateClippingArea();
		
		(collider2D as BoxCollider2D).size = new Vector2 (width, height);
		(collider2D as BoxCollider2D).offset = new Vector2 (width/2f, -height/2f);
		
		GetComponent <UIEventListener>().OnDragStartDelegateList += OnDragStart;
	}
	
	private void Update (){
		if (isHiding()) {
			return;
		}
		
		SendMessage ("updateScrollFieldElements", SendMessageOptions.DontRequireReceiver);
		updateClippingArea();
		
		updateScrollbars();//update scrollbar
		
		// Polling the button state ends a drag on any left-button release.
		if (Input.GetMouseButtonUp (0)) {//沒有觸發成功
			OnMouseUpUpdate ();
		}
		
		//update scroll track information
		if (mousePressing) {//if drag
			Vector2 currentPosition = getMousePosition ();
			Vector2 movement = currentPosition - lastPosition;
			// Each frame's pointer movement is capped at 1.5 world units before it enters route,
			// which limits how far one frame can push the content.
			if (movement.magnitude > 1.5f) {
				movement = movement.normalized * 1.5f;
			}
			
			route.add (movement);
			lastPosition = currentPosition;// store mouse position
			
			// The content moves by route.value(), not by this frame's raw movement.
			Vector3 p = scrollContent.transform.localPosition + route.value();
			Vector3 newP = checkBoundary (p);
			scrollContent.transform.localPosition = newP;
		}
		
		// With no fling in progress, the content is only kept inside its bounds.
		if (speed == Vector2.zero) {
			scrollContent.transform.localPosition = checkBoundary (scrollContent.transform.localPosition);
			return;
		}
		
		Vector3 distance = newPosition - scrollContent.transform.localPosition;
		// v²/(2·b) is the distance needed to stop from speed v at deceleration b, and braking
		// starts only once the remaining distance falls below it. Example: speed 6 and breaker 7.2
		// give 2.5 units.
		if (Mathf.Abs (distance.x) < speed.x * speed.x / breaker.x / 2f) {
			speed.x -= breaker.x * Time.deltaTime;
			if (speed.x < 0f) {
				speed.x = 0f;
			}
		}
		
		if (Mathf.Abs (distance.y) < speed.y * speed.y / breaker.y / 2f) {
			speed.y -= breaker.y * Time.deltaTime;
			if (speed.y < 0f) {
				speed.y = 0f;
			}
		}
		
		Vector3 p1 = scrollContent.transform.localPosition;
		// Steps toward newPosition by speed × deltaTime and lands exactly on it rather than
		// passing it.
		if (Mathf.Abs (distance.x) > speed.x * Time.deltaTime) {
			p1.x += Mathf.Sign (distance.x) * speed.x * Time.deltaTime;
		} else {
			p1.x = newPosition.x;
		}
		
		if (Mathf.Abs (distance.y) > speed.y * Time.deltaTime) {
			p1.y += Mathf.Sign (distance.y) * speed.y * Time.deltaTime;
		} else {
			p1.y = newPosition.y;
		}

		p1 = checkBoundary (p1);

		scrollContent.transform.localPosition = p1;
	}
	
	/// <summary>
	/// Local x stays in [minX, 0] and y in [0, maxY], so content can only move left and up from its
	/// start. At scale 1, field width 4 and content width 10 give minX −6; narrower content gives
	/// 0.
	/// </summary>
	private Vector3 checkBoundary (Vector3 pos){
		if (pos.x > 0f) {
			pos.x = 0f;
			speed.x = 0f;
		}
		if (pos.y < 0f) {
			pos.y = 0f;
			speed.y = 0f;
		}
		
		float minX = Mathf.Min (0f, (width - scrollContent.width) * (_scaledWidth / width));
		if (pos.x < minX) {
			pos.x = minX;
			speed.x = 0f;
		}
		
		float maxY = Mathf.Max (0f, (scrollContent.height - height) * (_scaledHeight / height));
		if (pos.y > maxY) {
			pos.y = maxY;
			speed.y = 0f;
		}

		return pos;
	}
	
	private void updateScrollbars (){
		//垂直方向
		if (scrollbarVertical != null) {
			if (scrollContent.height > height) {
				float max = scrollContent.height - height;
				float current = scrollContent.transform.position.y - transform.position.y;
				// The value is 1 with the content at its top and falls as the content moves up.
				// Content 10 high in a field 4 high, moved up 3, gives 0.5.
				scrollbarVertical.value = 1f - current / max;
				scrollbarVertical.show();
			} else {
				scrollbarVertical.value = 1f;
				scrollbarVertical.hide();
			}
			
		}
		
		//水平方向
		if (scrollbarHorizontal != null) {
			if (scrollContent.width > width) {
				float max = scrollContent.width - width;
				float current = transform.position.x - scrollContent.transform.position.x;
				scrollbarHorizontal.value = current / max;
				scrollbarHorizontal.show();
			} else {
				scrollbarHorizontal.value = 0f;
				scrollbarHorizontal.hide();
			}
		}
	}
	
	public void OnDragStart (GameObject go, Vector2 delta){
		// Drags that start outside the clipped area are ignored.
		if (checkInsideCutoff (Input.mousePosition)) {
			speed = Vector2.zero;
			lastPosition = getMousePosition();
			route.clear();
			mousePressing = true;
		}
	}
	
	public void OnMouseUpUpdate (){
		if (mousePressing) {// if dragging, release with speed
			// Velocity is the route value divided by the last frame's duration. The target offset
			// v × 1.2 × 0.8333333² × 0.5 is about 0.4167·v, the same as the stopping distance
			// v²/(2·breaker) with breaker = 1.2·v. Braking therefore begins at once and ends on
			// newPosition; v = 6 glides 2.5 units.
			Vector3 v = route.value() / Time.deltaTime * 1f;
			
			v = adjustSpeedToSnap (v);
			
			newPosition = scrollContent.transform.localPosition + v * friction * 0.8333333f * 0.8333333f * 0.5f;
			
			// Update takes direction from the sign of the remaining distance, so speeds are stored
			// as magnitudes.
			v.x = Mathf.Abs (v.x);
			v.y = Mathf.Abs (v.y);
			
			speed = v; // set moving speed
			breaker = speed * friction; // stopBreaker = friction * speedPower(when speed = 1), 阻力大小隨速度增加而增加，速度=1時候阻力等於摩擦力
			mousePressing = false;
		}
	}
	
	private Vector2 getMousePosition (){
		return (Vector2)CameraControl.convertMousePositionToWorld (Input.mousePosition, 0f) - (Vector2)transform.position;
	}
	
	/// <summary>
	/// Predicts the fling target with the same formula as OnMouseUpUpdate. For each axis where
	/// snapTo returns a number rather than NaN, the speed is rescaled so the glide ends on the snap
	/// point: a distance of 3 gives speed 7.2, and 7.2 × 0.4167 = 3.
	/// </summary>
	private Vector2 adjustSpeedToSnap (Vector2 speed){
		Vector2 newPos = new Vector2();
		newPos.x = scrollContent.transform.localPosition.x + speed.x * friction * 0.8333333f * 0.8333333f * 0.5f;
		newPos.y = scrollContent.transform.localPosition.y + speed.y * friction * 0.8333333f * 0.8333333f * 0.5f;
		
		if (scrollFieldAdder != null) {
			Vector2 snapPos = scrollFieldAdder.snapTo (newPos);
			if (!float.IsNaN (snapPos.x)) {
				float distance = snapPos.x - scrollContent.transform.localPosition.x;
				speed.x = distance * 2f / 0.8333333f;
			}
			
			if (!float.IsNaN (snapPos.y)) {
				float distance = snapPos.y - scrollContent.transform.localPosition.y;
				speed.y = distance * 2f / 0.8333333f;
			}			
		}
		
		return speed;
	}
	
	private void updateClippingArea (){
		Vector3 scale = getWorldScale();
		float scaledWidthTmp = width * scale.x;
		float scaledHeightTmp = height * scale.y;
		
		// cutoffArea is (xMin, yMin, xMax, yMax) and spans right and down from the transform. It
		// is rebuilt and sent to the children only when the scaled size or position changed.
		if (scaledWidthTmp != _scaledWidth || scaledHeightTmp != _scaledHeight || transform.position.x != _x || transform.position.y != _y) {
			cutoffArea = new Vector4 (transform.position.x, transform.position.y - scaledHeightTmp, transform.position.x + scaledWidthTmp, transform.position.y);
			
			foreach (UIComponent child in children) {
				child.setCutoff (true, cutoffArea);
			}
			
			_scaledWidth = scaledWidthTmp;
			_scaledHeight = scaledHeightTmp;
			_x = transform.position.x;
			_y = transform.position.y;
		}
	}
	
	private Vector3 getWorldScale (){ // 取得世界空間下的大小
		Vector3 worldScale = transform.localScale;// 將縮放減去，得到正確的世界大小
		Transform t = transform.parent;
		while (t != null) {
			// World scale is the product of local scales up the parent chain.
			worldScale = Vector3.Scale (worldScale, t.localScale);
			t = t.parent;
		}
		
		return worldScale;
	}
	
	public void initializingAdder (List<int> _list){
		// Forwards the list to any component on this object that has an initializingAdder method;
		// no receiver is required.
		SendMessage ("initializingAdder", _list, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Set by OnDragStart, read by Update, and cleared by OnMouseUpUpdate.
	/// </summary>
	private bool mousePressing;
	private Vector2 lastPosition;
	private const float friction = 1.2f;
	private const float minSpeed = 5f;
	private AverageTrack route = new AverageTrack (5);
	/// <summary>
	/// Per-axis magnitudes in units per second; zero on both axes means no fling.
	/// </summary>
	private Vector2 speed = new Vector2();
	private Vector2 breaker = new Vector2();
	
	/// <summary>
	/// Fling target set on release; later Updates glide the content toward it.
	/// </summary>
	private Vector3 newPosition;
}
