using UnityEngine;

/// <summary>
/// Hit points of a battle unit. MaxHP is the full amount and HP the share left, 0..1, so
/// MaxHP 200 with HP 0.25 means 50 points.
/// </summary>
public class HPController : MonoBehaviour
{
	public float MaxHP = 1f;
	public float HP = 1f;

	public float currentHP {
		get { return MaxHP * HP; }
	}

	public void setMaxHP(float maxHP, bool refill = true)
	{
		MaxHP = Mathf.Max(maxHP, 0f);
		if (refill) {
			HP = 1f;
		}
	}

	/// <summary>
	/// Takes amount points off, never below 0; returns the points really lost.
	/// </summary>
	public float damage(float amount)
	{
		if (MaxHP <= 0 || amount <= 0) {
			return 0;
		}
		float before = currentHP;
		HP = Mathf.Clamp01((before - amount) / MaxHP);
		return before - currentHP;
	}

	/// <summary>
	/// Adds amount points, never above MaxHP; returns the points really gained.
	/// </summary>
	public float heal(float amount)
	{
		if (MaxHP <= 0 || amount <= 0) {
			return 0;
		}
		float before = currentHP;
		HP = Mathf.Clamp01((before + amount) / MaxHP);
		return currentHP - before;
	}
}
