/// <summary>
/// Moves this object to a screen corner, edge midpoint or center chosen by anchorPosition, once at
/// Start and again whenever resize is called. It builds a screen-space point from Screen.width and
/// Screen.height, with the halves using integer division (a 1081-pixel height gives 540). It
/// converts that point with the main camera's ScreenToWorldPoint and keeps the object's own z.
/// Screen y grows upward, so Top uses the full height and Bottom uses zero.
/// </summary>
public class UIAnchor : UnityEngine.MonoBehaviour
{
	public enum AnchorPosition
	{
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		BottomLeft,
		Left,
		Center
	}

	public UIAnchor.AnchorPosition anchorPosition;

	private void Start ()
	{
		this.resize ();
	}

	public void resize ()
	{
		UnityEngine.Vector3 vector;
		switch (this.anchorPosition) {
		case UIAnchor.AnchorPosition.TopLeft:
			vector = new UnityEngine.Vector3 (0f, UnityEngine.Screen.height, 0f);
			break;
		case UIAnchor.AnchorPosition.Top:
			vector = new UnityEngine.Vector3 (UnityEngine.Screen.width / 2, UnityEngine.Screen.height, 0f);
			break;
		case UIAnchor.AnchorPosition.TopRight:
			vector = new UnityEngine.Vector3 (UnityEngine.Screen.width, UnityEngine.Screen.height, 0f);
			break;
		case UIAnchor.AnchorPosition.Right:
			vector = new UnityEngine.Vector3 (UnityEngine.Screen.width, UnityEngine.Screen.height / 2, 0f);
			break;
		case UIAnchor.AnchorPosition.BottomRight:
			vector = new UnityEngine.Vector3 (UnityEngine.Screen.width, 0f, 0f);
			break;
		case UIAnchor.AnchorPosition.Bottom:
			vector = new UnityEngine.Vector3 (UnityEngine.Screen.width / 2, 0f, 0f);
			break;
		case UIAnchor.AnchorPosition.BottomLeft:
			vector = new UnityEngine.Vector3 (0f, 0f, 0f);
			break;
		case UIAnchor.AnchorPosition.Left:
			vector = new UnityEngine.Vector3 (0f, UnityEngine.Screen.height / 2, 0f);
			break;
		case UIAnchor.AnchorPosition.Center:
			vector = new UnityEngine.Vector3 (UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0f);
			break;
		default:
			vector = new UnityEngine.Vector3 (0f, 0f, 0f);
			break;
		}
		UnityEngine.Vector3 position = UnityEngine.Camera.main.ScreenToWorldPoint (vector);
		position.z = base.transform.position.z;
		base.transform.position = position;
	}
}
