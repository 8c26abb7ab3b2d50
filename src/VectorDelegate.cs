using UnityEngine;

/// <summary>Called with the dragged object and the drag's movement since the last frame, in world units.</summary>
public delegate void VectorDelegate(GameObject go, Vector2 delta);
