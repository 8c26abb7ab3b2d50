using UnityEngine;

/// <summary>
/// A soldier troop's slot on the battle preparation screen, with the stamina the troop will
/// spend: the player picks a value between the lowest and highest choice.
/// </summary>
public class SoldierCombatDisplay : UIComponent
{
	/// <summary>
	/// The stamina a troop spends in battle, within its allowed range.
	/// </summary>
	public class StaminaChoice
	{
		public int minStamina;
		public int stamina;
		public int maxStamina;

		public StaminaChoice(int minStamina, int stamina, int maxStamina)
		{
			this.minStamina = minStamina;
			this.maxStamina = Mathf.Max(maxStamina, minStamina);
			this.stamina = Mathf.Clamp(stamina, this.minStamina, this.maxStamina);
		}

		public void increase()
		{
			stamina = Mathf.Min(stamina + 1, maxStamina);
		}

		public void decrease()
		{
			stamina = Mathf.Max(stamina - 1, minStamina);
		}
	}

	public UILabel staminaLabel;
	public StaminaChoice staminaChoice { get; private set; }

	public void setStaminaChoice(StaminaChoice choice)
	{
		staminaChoice = choice;
		updateInfo();
	}

	public void updateInfo()
	{
		if (staminaLabel != null && staminaChoice != null) {
			staminaLabel.text = staminaChoice.stamina + "/" + staminaChoice.maxStamina;
		}
	}
}
