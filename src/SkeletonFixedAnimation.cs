/// <summary>
/// A skeleton animation that its owner steps by hand, calling Update(deltaTime) at the rate it
/// chooses (a fixed battle frame, say); it does not move on with the frame by itself.
/// </summary>
public class SkeletonFixedAnimation : SkeletonAnimation
{
	public override void Update()
	{
		// Stepped only by its owner through Update(float).
	}
}
