/// <summary>
/// Something that reacts when an attack lands on it (a soldier, a test dummy ...).
/// </summary>
public interface IHitTarget
{
	void onHit(int _damge, CreatHitFloatTextController.FloatTextType type);
}
