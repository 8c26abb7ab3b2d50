using UnityEngine;

/// <summary>Called with the pressed object and the time the press began.</summary>
public delegate void FloatDelegate(GameObject go, float value);
