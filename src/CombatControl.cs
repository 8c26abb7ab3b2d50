/// <summary>How a fight ended, as CombatResultInfoObject.result counts it.</summary>
public static class CombatControl
{
	public enum WinConditionWho
	{
		NONE = 0,
		PLAYER = 1,
		ENEMY = 2
	}
}
