using UnityEngine;
using System.Collections;

/// <summary>
/// The stamina part of the battle preparation panel. It keeps an animated stamina value that
/// runs toward the dino's real stamina (so refills are seen filling up) and shows the feed button
/// while the dino is not full.
/// </summary>
public class DinoFeedPanel : UIComponent
{
	public UIButton feedBtn;
	/// <summary>
	/// Stamina points the animated value moves a second.
	/// </summary>
	public float fillSpeed = 40f;

	private DatabaseManager dbManager;
	private DinoCombatInfoPannel owner;
	private DinoDynamicInfoObject dinoInfo;
	private float animatedStamina;

	public void initialize(DinoCombatInfoPannel owner)
	{
		this.owner = owner;
		dbManager = DatabaseManager.getRuntime();
	}

	/// <summary>
	/// A new dino starts its animated value at its real stamina.
	/// </summary>
	public IEnumerator setDino(DinoDynamicInfoObject dinoInfo)
	{
		this.dinoInfo = dinoInfo;
		animatedStamina = dinoInfo != null ? Dino.getStamina(dinoInfo, dbManager) : 0;
		updateFeedButton();
		yield return null;
	}

	public float getAnimatedStamina()
	{
		return animatedStamina;
	}

	private void updateFeedButton()
	{
		if (feedBtn == null) {
			return;
		}
		if (dinoInfo != null && Dino.getStamina(dinoInfo, dbManager) < dbManager.dinoMaxStamina) {
			feedBtn.show();
		} else {
			feedBtn.hide();
		}
	}

	void Update()
	{
		if (dinoInfo == null) {
			return;
		}
		float stamina = Dino.getStamina(dinoInfo, dbManager);
		if (animatedStamina != stamina) {
			animatedStamina = Mathf.MoveTowards(animatedStamina, stamina, fillSpeed * Time.deltaTime);
			if (animatedStamina == stamina) {
				updateFeedButton();
			}
		}
	}

	public override void show()
	{
		base.show();
		updateFeedButton();
	}

	public override void hide()
	{
		if (feedBtn != null) {
			feedBtn.hide();
		}
		base.hide();
	}
}
