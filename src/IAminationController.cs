/// <summary>
/// Plays a battle unit's animations by state; the actor's enumAnimation picks the variant a buff
/// asked for (None plays the normal one).
/// </summary>
public interface IAminationController
{
	void pause();
	void playStunnedAnimation(bool isStunned);
	void playKnockedAnimation(bool isKnocked);
	void playAttackAnimation(enumAnimation _type);
	void playDeadAnimation(enumAnimation _type);
	void playRunAnimation(enumAnimation _type);
	void playIdleAnimation(enumAnimation _type);
	void playVictoryAnimation(enumAnimation _type);
	void playRestreatAfterDeadAnimation(enumAnimation _type);
	void playRetreatAnimation(enumAnimation _type);
	void playSkillAnimation(enumAnimation _type);
	void setAnimationSpeed(float speed);
	void resetVictoryAnimation();
}
