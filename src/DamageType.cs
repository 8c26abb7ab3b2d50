/// <summary>
/// Abnormal state a soldier is in after a hit.
/// </summary>
public enum DamageType
{
	NORMAL,
	STUNNED,
	KNOCKED
}
