using UnityEngine;

/// <summary>
/// Plays a PvP soldier's Spine animations by state (idle, walk, attack, dead, victory, retreat) and
/// steps its skeleton once a game frame while the battle runs, at the speed its actor sets; an
/// animation already playing goes on, so its keyed events (the attack's hit) are reached.
/// </summary>
public class SoldierAnimationController : MonoBehaviour, IAminationController
{
	private SkeletonFixedAnimation sAnim;
	private float speed = 1f;
	private bool paused;

	void Awake()
	{
		sAnim = GetComponent<SkeletonFixedAnimation>();
	}

	void Update()
	{
		PVPGameManager manager = PVPGameManager.getRuntime();
		if (sAnim == null || paused || manager == null || manager.pause || manager.gameStep < PVPGameManager.PVPGameStep.GamePlay) {
			return;
		}
		sAnim.Update(speed / PVPGameManager.gameFrame);
	}

	private void play(string animationName, bool loop)
	{
		if (sAnim == null) {
			return;
		}
		paused = false;
		Spine.TrackEntry current = sAnim.state.GetCurrent(0);
		if (current != null && current.Animation.Name == animationName) {
			return;
		}
		sAnim.state.SetAnimation(0, animationName, loop);
	}

	public void pause()
	{
		paused = true;
	}

	public void playStunnedAnimation(bool isStunned)
	{
		paused = isStunned;
	}

	public void playKnockedAnimation(bool isKnocked)
	{
	}

	public void playAttackAnimation(enumAnimation _type)
	{
		play("attack", true);
	}

	public void playDeadAnimation(enumAnimation _type)
	{
		play("dead", false);
	}

	public void playRunAnimation(enumAnimation _type)
	{
		play("walk", true);
	}

	public void playIdleAnimation(enumAnimation _type)
	{
		play("idle", true);
	}

	public void playVictoryAnimation(enumAnimation _type)
	{
		play("victory", true);
	}

	public void playRestreatAfterDeadAnimation(enumAnimation _type)
	{
		play("retreat", false);
	}

	public void playRetreatAnimation(enumAnimation _type)
	{
		play("retreat", false);
	}

	public void playSkillAnimation(enumAnimation _type)
	{
		play("attack", true);
	}

	public void setAnimationSpeed(float speed)
	{
		this.speed = speed;
	}

	public void resetVictoryAnimation()
	{
		if (sAnim != null) {
			sAnim.state.SetAnimation(0, "victory", true);
		}
	}
}
