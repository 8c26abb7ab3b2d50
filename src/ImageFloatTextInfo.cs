/// <summary>
/// A queued defence text (dodge, resist, reduce with its percent) or dino soul cast text; only
/// one of the two is set.
/// </summary>
public class ImageFloatTextInfo
{
	public CreatHitFloatTextController.DefenseTextType defenseShowType = CreatHitFloatTextController.DefenseTextType.None;
	public int defensePercent;
	public enumCastEffect castEffect = enumCastEffect.None;

	public ImageFloatTextInfo(CreatHitFloatTextController.DefenseTextType defenseShowType, int defensePercent)
	{
		this.defenseShowType = defenseShowType;
		this.defensePercent = defensePercent;
	}

	public ImageFloatTextInfo(enumCastEffect castEffect)
	{
		this.castEffect = castEffect;
	}
}
