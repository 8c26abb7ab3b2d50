using System.Collections.Generic;

/// <summary>
/// The arena buff system's bridge to the two fighting dinos (DvdConst.IAgent): it resolves
/// target selectors, gives reference values and draws random numbers from the match's shared
/// random list, so both sides of a match roll the same values.
/// </summary>
public class DVDEnvironment : DvdConst.IAgent
{
	private DVDDinoCreateManager dinoCreateManager {
		get {
			DVDGameManager manager = DVDGameManager.getRuntime();
			return manager != null ? manager.dinoCreateManager : null;
		}
	}

	public void findTargets(DvdTarget target, DvdBuffKeeper.IActor firstPerson, List<DvdBuffKeeper.IActor> resultList)
	{
		DVDDino self = firstPerson as DVDDino;
		switch (target) {
		case DvdTarget.BuffMaster:
		case DvdTarget.BuffOrigin:
		case DvdTarget.EventSender:
		case DvdTarget.EventCurrent:
		case DvdTarget.Self:
			if (firstPerson != null) {
				resultList.Add(firstPerson);
			}
			break;
		case DvdTarget.Current:
		case DvdTarget.Opponent:
			if (self != null) {
				DVDDino opponent = self.attackTarget != null ? self.attackTarget : getOpponent(self);
				if (opponent != null) {
					resultList.Add(opponent);
				}
			}
			break;
		case DvdTarget.All:
			if (dinoCreateManager != null) {
				if (dinoCreateManager.offensiveDino != null) {
					resultList.Add(dinoCreateManager.offensiveDino);
				}
				if (dinoCreateManager.defenceDino != null) {
					resultList.Add(dinoCreateManager.defenceDino);
				}
			}
			break;
		}
	}

	private DVDDino getOpponent(DVDDino self)
	{
		if (dinoCreateManager == null) {
			return null;
		}
		return self == dinoCreateManager.offensiveDino ? dinoCreateManager.defenceDino : dinoCreateManager.offensiveDino;
	}

	public float getReferenceValue(DvdBuffKeeper.IActor actor, DvdRefArg refArg)
	{
		DVDDino dino = actor as DVDDino;
		if (dino == null) {
			return 0;
		}
		switch (refArg) {
		case DvdRefArg.HP:
			return dino.getHP();
		case DvdRefArg.MaxHP:
			return dino.maxHP;
		case DvdRefArg.Energy:
			return dino.energy;
		default:
			return dino.getATK();
		}
	}

	/// <summary>
	/// The shared list holds 1..99; it is scaled into [min, max).
	/// </summary>
	public float random(float min, float max)
	{
		return min + (max - min) * (nextNumber() - 1) / 99f;
	}

	public int random(int min, int max)
	{
		if (max <= min) {
			return min;
		}
		return min + (nextNumber() - 1) % (max - min);
	}

	private int nextNumber()
	{
		DVDGameManager manager = DVDGameManager.getRuntime();
		if (manager != null && manager.randomList.Count > 0) {
			return manager.getRandomNumber();
		}
		return UnityEngine.Random.Range(1, 100);
	}
}
