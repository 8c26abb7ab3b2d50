/*
 * Holds one instance, made by the first getRuntime and then set as the buff system's agent. Actors
 * join the list through addActor in PVPActor.init, and reset clears that list, so reset has to
 * come before the battle's actors run init or they fall out of target selection. The buff system's
 * target selectors go through findActors, and its reference values and random draws come from the
 * same instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The units of the running PvP raid and the buff system's bridge to them (BtConst.IAgent):
/// actors register themselves in PVPActor.init and leave on destroy. It resolves target
/// selectors to units, gives reference values and draws the battle's random numbers from a
/// seeded generator, so a replay with the same seed rolls the same dice.
/// </summary>
public class PVPEnvironment : BtConst.IAgent
{
	/// <summary>
	/// Created on the first getRuntime call and kept after that.
	/// </summary>
	private static PVPEnvironment _instance;

	private List<PVPActor> actors = new List<PVPActor>();
	/// <summary>
	/// Unseeded until reset gives it the battle's seed.
	/// </summary>
	private System.Random randomGenerator = new System.Random();
	private int maxHouseNumber;

	public static PVPEnvironment getRuntime()
	{
		if (_instance == null) {
			_instance = new PVPEnvironment();
			// Set only once, when the instance is created.
			BtConst.getRuntime().setAgent(_instance);
		}
		return _instance;
	}

	/// <summary>
	/// Starts a new battle: forgets every unit and reseeds the dice.
	/// </summary>
	public static void reset(int seed, int houseNumber)
	{
		PVPEnvironment env = getRuntime();
		// The buff events are cleared along with the units, so no pending event from a past battle
		// reaches the new one.
		env.actors.Clear();
		env.randomGenerator = new System.Random(seed);
		env.maxHouseNumber = houseNumber;
		BtEventManager.getRuntime().clear();
	}

	public static void addActor(PVPActor actor)
	{
		// A unit already in the list is not added twice.
		if (actor != null && !getRuntime().actors.Contains(actor)) {
			getRuntime().actors.Add(actor);
		}
	}

	public static void removeActor(PVPActor actor)
	{
		getRuntime().actors.Remove(actor);
	}

	public static List<PVPActor> getActors()
	{
		return getRuntime().actors;
	}

	public static PVPActor getDino()
	{
		// The first dino in registration order.
		return getRuntime().actors.Find(x => x != null && x.actorType == ActorType.Dino);
	}

	public static PVPActor getFirstHouse()
	{
		// Houses in registration order, fallen ones included, since this does not check
		// isBuffActivatable.
		List<PVPActor> houses = getRuntime().actors.FindAll(x => x != null && x.actorType == ActorType.House);
		return houses.Count > 0 ? houses[0] : null;
	}

	public static PVPActor getSecondHouse()
	{
		List<PVPActor> houses = getRuntime().actors.FindAll(x => x != null && x.actorType == ActorType.House);
		return houses.Count > 1 ? houses[1] : null;
	}

	public static int getmaxHouseNumber()
	{
		return getRuntime().maxHouseNumber;
	}

	#region BtConst.IAgent
	public BtEvent.ISender actorToSender(BtBuffKeeper.IActor actor)
	{
		// Null when the actor does not also implement ISender; senderToActor works the same way.
		return actor as BtEvent.ISender;
	}

	public BtBuffKeeper actorToKeeper(BtBuffKeeper.IActor actor)
	{
		PVPActor pvpActor = actor as PVPActor;
		return pvpActor != null ? pvpActor.getBuffKeeper() : null;
	}

	public BtBuffKeeper.IActor senderToActor(BtEvent.ISender sender)
	{
		return sender as BtBuffKeeper.IActor;
	}

	public BtBuffKeeper senderToKeeper(BtEvent.ISender sender)
	{
		PVPActor pvpActor = sender as PVPActor;
		return pvpActor != null ? pvpActor.getBuffKeeper() : null;
	}

	private void findActors(enumTarget target, BtBuffKeeper.IActor firstPerson, List<PVPActor> result)
	{
		// The four self selectors resolve to the first person. AllHouse, AllSoldier and the
		// soldier kinds keep only units with isBuffActivatable, and any other selector adds
		// nothing.
		PVPActor self = firstPerson as PVPActor;
		switch (target) {
		case enumTarget.BuffMaster:
		case enumTarget.BuffOrigin:
		case enumTarget.EventSender:
		case enumTarget.EventCurrent:
			if (self != null) {
				result.Add(self);
			}
			break;
		case enumTarget.Current:
			if (self != null && self.attackTarget != null) {
				result.Add(self.attackTarget);
			}
			break;
		case enumTarget.Dino:
			PVPActor dino = getDino();
			if (dino != null) {
				result.Add(dino);
			}
			break;
		case enumTarget.House:
			// Adds the attack target only when it is a house.
			if (self != null && self.attackTarget != null && self.attackTarget.actorType == ActorType.House) {
				result.Add(self.attackTarget);
			}
			break;
		case enumTarget.AllHouse:
			result.AddRange(actors.FindAll(x => x != null && x.actorType == ActorType.House && x.isBuffActivatable()));
			break;
		case enumTarget.AllSoldier:
			result.AddRange(actors.FindAll(x => x is Soldier && x.isBuffActivatable()));
			break;
		case enumTarget.Armor:
		case enumTarget.Bomb:
		case enumTarget.Shark:
			// A soldier's soldierTypeID is compared with the selector itself, so Armor, Bomb and
			// Shark each pick soldiers of their own kind.
			result.AddRange(actors.FindAll(x => x is Soldier && ((Soldier)x).soldierTypeID == target && x.isBuffActivatable()));
			break;
		}
	}

	public void findSenderTargets(enumTarget target, BtBuffKeeper.IActor firstPerson, List<BtEvent.ISender> resultList)
	{
		List<PVPActor> found = new List<PVPActor>();
		findActors(target, firstPerson, found);
		for (int i = 0; i < found.Count; i++) {
			resultList.Add(found[i]);
		}
	}

	public void findKeeperTargets(enumTarget target, BtBuffKeeper.IActor firstPerson, List<BtBuffKeeper> resultList)
	{
		List<PVPActor> found = new List<PVPActor>();
		findActors(target, firstPerson, found);
		for (int i = 0; i < found.Count; i++) {
			// Gives the keepers of the same units findSenderTargets would give.
			resultList.Add(found[i].getBuffKeeper());
		}
	}

	public float getReferenceValue(BtBuffKeeper.IActor actor, enumRefArg refArg)
	{
		PVPActor pvpActor = actor as PVPActor;
		if (pvpActor == null) {
			return 0;
		}
		// Count is 1 for each unit, and every refArg not listed falls through to the buffed
		// attack, getATK.
		switch (refArg) {
		case enumRefArg.HP:
			return pvpActor.getHP();
		case enumRefArg.MaxHP:
			return pvpActor.getMaxHP();
		case enumRefArg.DPS:
			return pvpActor.getOriginalDPS();
		case enumRefArg.Count:
			return 1;
		case enumRefArg.MaxHouseNumber:
			return maxHouseNumber;
		default:
			return pvpActor.getATK();
		}
	}

	public float random(float min, float max)
	{
		// Example: min 2, max 5 and a draw of 0.5 give 3.5; max itself is never returned.
		return min + (float)randomGenerator.NextDouble() * (max - min);
	}

	/// <summary>
	/// Max is exclusive, like Unity's integer Random.Range.
	/// </summary>
	public int random(int min, int max)
	{
		// An empty range returns min without drawing, so it does not advance the seeded sequence.
		if (max <= min) {
			return min;
		}
		return randomGenerator.Next(min, max);
	}
	#endregion
}
