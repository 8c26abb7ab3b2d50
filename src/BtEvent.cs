using System.Collections.Generic;

/// <summary>
/// One command of the PvP buff system on its way to its targets: who sent it, which order it
/// carries, which buff (if any) sent it and the trigger notification it answers. BtEventManager
/// resolves the targets, runs the order and fills the result fields, and the abilities that took
/// part leave an AbilityEffectInfo behind for the actors and the debugger.
/// </summary>
public class BtEvent
{
	/// <summary>
	/// Anything that can send or receive an event (soldiers, houses, the dino, projectiles).
	/// </summary>
	public interface ISender
	{
	}

	/// <summary>
	/// How one damage or heal was split between a main target and its sharing partners.
	/// </summary>
	public class ShareInfo
	{
		public float baseValue;
		public ISender mainTartget;
		public float mainRate;
		public ISender[] shartTartgets;
		public float shareRate;
	}

	/// <summary>
	/// What one ability did to this event. Only the fields of its abilityType are filled.
	/// </summary>
	public class AbilityEffectInfo
	{
		public enumAbility abilityType;
		public BtBuffKeeper keeper;
		public BtBuff[] buffs = new BtBuff[0];

		// Increase
		public BuffStaticInfoObject increaseBuffData;
		public int increaseBuffLevel;

		// Resist
		public int resistDiceValue;
		public float resistProbability;
		public float resistResultRate = 1f;

		// ShareDamage / ShareHeal
		public ShareInfo[] shareInfos = new ShareInfo[0];

		// Ignore
		public float beforeIgnore;

		// Shield
		public float beforeShieldAbsorb;
		public float afterShieldAbsorb;

		public AbilityEffectInfo(enumAbility abilityType, BtBuffKeeper keeper)
		{
			this.abilityType = abilityType;
			this.keeper = keeper;
		}
	}

	private static int serialCounter = 0;

	/// <summary>
	/// Running number, so the debugger and logs can tell events apart.
	/// </summary>
	public int serial { get; private set; }
	public ISender sender;
	public BuffStaticInfoObject.Order order;
	public BtBuff fromBuff;
	public BtTrigger.Notification passingNotification;

	/// <summary>
	/// Targets chosen by the sender (an attack fills its attack target); when null the manager
	/// resolves order.orderTarget instead.
	/// </summary>
	public ISender[] currentTargets;
	/// <summary>
	/// Targets that finally received the event.
	/// </summary>
	public ISender[] acceptTargets;
	/// <summary>
	/// Element the attack was made with; ElementOrigin means the sender's current element.
	/// </summary>
	public string originElement = BtConst.ElementOrigin;

	public string damageAtkElement = BtConst.ElementNone;
	public string damageHitElement = BtConst.ElementNone;
	public enumElementRelation damageElementRelation = enumElementRelation.None;
	public float damageElementRateResult = 1f;
	public float damageResult;
	public float healResult;
	public float robbersResult;
	public float knockDistanceResult;
	public float knockTimeResult;

	private Dictionary<enumAbility, AbilityEffectInfo> abilityEffectInfos = new Dictionary<enumAbility, AbilityEffectInfo>();

	public BtEvent(ISender sender, BuffStaticInfoObject.Order order, BtBuff fromBuff = null, BtTrigger.Notification passingNotification = null)
	{
		serial = ++serialCounter;
		this.sender = sender;
		// Each event works on its own copy, so ability changes never reach the static table.
		this.order = order != null ? new BuffStaticInfoObject.Order(order) : new BuffStaticInfoObject.Order();
		this.fromBuff = fromBuff;
		this.passingNotification = passingNotification;
	}

	/// <summary>
	/// Returns the info of the ability, or null when that ability took no part in this event.
	/// </summary>
	public AbilityEffectInfo getAbilityEffectInfo(enumAbility ability)
	{
		AbilityEffectInfo info;
		if (abilityEffectInfos.TryGetValue(ability, out info)) {
			return info;
		}
		return null;
	}

	/// <summary>
	/// Returns the info of the ability, creating it for keeper on first use.
	/// </summary>
	public AbilityEffectInfo setAbilityEffectInfo(enumAbility ability, BtBuffKeeper keeper)
	{
		AbilityEffectInfo info = getAbilityEffectInfo(ability);
		if (info == null) {
			info = new AbilityEffectInfo(ability, keeper);
			abilityEffectInfos.Add(ability, info);
		}
		return info;
	}

	public override string ToString()
	{
		return "BtEvent#" + serial + " " + order.type;
	}
}
