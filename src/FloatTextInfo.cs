/// <summary>
/// One HP change to show above a unit: the amount (negative for damage), the unit's maximum HP
/// (to judge how big the hit is) and the kind of hit, which picks the text's look.
/// </summary>
public class FloatTextInfo
{
	public int hitHP;
	public int maxHP;
	public CreatHitFloatTextController.FloatTextType hitType;

	public FloatTextInfo(int hitHP, int maxHP, CreatHitFloatTextController.FloatTextType hitType)
	{
		this.hitHP = hitHP;
		this.maxHP = maxHP;
		this.hitType = hitType;
	}
}
