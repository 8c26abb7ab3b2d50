using UnityEngine;

/// <summary>
/// Marks a serialized field that is shown in the inspector but set only by code.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
public class ReadOnlyAttribute : PropertyAttribute
{
}
