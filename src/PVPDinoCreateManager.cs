using UnityEngine;

/// <summary>
/// Keeps the attacker's dino of a PvP raid: finds it in the scene and starts it as a battle
/// actor.
/// </summary>
public class PVPDinoCreateManager : MonoBehaviour
{
	public PVPDino pvpDino;

	public void collectDino()
	{
		if (pvpDino == null) {
			pvpDino = FindObjectOfType<PVPDino>();
		}
	}

	public void registerDino()
	{
		if (pvpDino != null) {
			pvpDino.init(ActorType.Dino);
		}
	}
}
