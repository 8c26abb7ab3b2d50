using UnityEngine;

/// <summary>
/// A unit that takes part in a battle: it has a position, hit points and a buff keeper.
/// </summary>
public interface IBattleActor
{
	Transform transform { get; }
	float getHP();
	float getMaxHP();
	IBattleBuffKeeper getIBuffKeeper();
}
