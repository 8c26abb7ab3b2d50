using UnityEngine;

/// <summary>
/// Times one battle-point event of the arena (a dice roll being shown, the choose time): while
/// it plays the game clock stops; when animationTime seconds have passed, or quickEnd is called,
/// it ends and calls back. onUpDate must be called every frame.
/// </summary>
public class DVDDinoBattlePointAnimationController
{
	public float animationTime = 1f;
	public System.Action callBack;
	public bool isOnBattleEventAnimation { get; private set; }
	private float timer;

	public void palyAnimation()
	{
		timer = 0;
		isOnBattleEventAnimation = true;
	}

	/// <summary>
	/// 0 at the start, 1 at the end.
	/// </summary>
	public float getAnimationProgress()
	{
		if (!isOnBattleEventAnimation || animationTime <= 0) {
			return isOnBattleEventAnimation ? 0f : 1f;
		}
		return Mathf.Clamp01(timer / animationTime);
	}

	public void onUpDate()
	{
		if (!isOnBattleEventAnimation) {
			return;
		}
		timer += Time.deltaTime;
		if (timer >= animationTime) {
			finish();
		}
	}

	public void quickEnd()
	{
		if (isOnBattleEventAnimation) {
			finish();
		}
	}

	private void finish()
	{
		isOnBattleEventAnimation = false;
		if (callBack != null) {
			callBack();
		}
	}
}
