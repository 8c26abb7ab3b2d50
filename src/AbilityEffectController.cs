using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An ability effect placed on a target (a bomb's blast, a hit flash, a status mark). When it
/// starts it is laid out on the target (layerSet, which subclasses place differently), sends the
/// orders it carries as buff-system events from its actor to the target and gives the buffs to
/// the actor; after lifeTime seconds it removes itself and tells abilityEffectyDelegate.
/// </summary>
public class AbilityEffectController : MonoBehaviour
{
	public List<IBattleOrder> passOrderList = new List<IBattleOrder>();
	public List<IBattleBuff> buffList = new List<IBattleBuff>();
	public VoidDelegate abilityEffectyDelegate;
	public float lifeTime = 1f;

	protected Transform attackTarget;
	protected PVPActor pvpActor;
	private bool effectSet;

	public void setHitTarget(Transform target)
	{
		attackTarget = target;
	}

	public void setPVPActor(PVPActor actor)
	{
		pvpActor = actor;
	}

	/// <summary>
	/// Places the effect on its target; the base puts it at the target's position.
	/// </summary>
	protected virtual void layerSet()
	{
		transform.position = new Vector3(attackTarget.position.x, attackTarget.position.y, transform.position.z);
	}

	protected void abilityEffectSet()
	{
		if (effectSet) {
			return;
		}
		effectSet = true;
		if (attackTarget != null) {
			layerSet();
			sendOrders();
		}
		StartCoroutine(finish());
	}

	private void sendOrders()
	{
		PVPActor target = attackTarget.GetComponent<PVPActor>();
		if (pvpActor != null) {
			for (int i = 0; i < passOrderList.Count; i++) {
				BuffStaticInfoObject.Order order = passOrderList[i] as BuffStaticInfoObject.Order;
				if (order == null) {
					continue;
				}
				BtEvent eventCache = BtEventManager.getRuntime().createEvent(pvpActor, order);
				eventCache.currentTargets = target == null ? new BtEvent.ISender[0] : new BtEvent.ISender[] { target };
				eventCache.originElement = pvpActor.getCurrentElement();
				BtEventManager.getRuntime().addEventCache(eventCache);
			}
			for (int i = 0; i < buffList.Count; i++) {
				pvpActor.getIBuffKeeper().addBuff(buffList[i]);
			}
		}
		passOrderList.Clear();
		buffList.Clear();
	}

	private IEnumerator finish()
	{
		yield return new WaitForSeconds(lifeTime);
		if (abilityEffectyDelegate != null) {
			abilityEffectyDelegate(gameObject);
		}
		Destroy(gameObject);
	}
}
