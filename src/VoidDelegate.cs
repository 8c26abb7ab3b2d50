using UnityEngine;

/// <summary>Called with the object that was touched, tapped or released.</summary>
public delegate void VoidDelegate(GameObject go);
