using UnityEngine;

/// <summary>Called with the pressed object and the touch pressure.</summary>
public delegate void DeepPressDelegate(GameObject go, float pressure);
