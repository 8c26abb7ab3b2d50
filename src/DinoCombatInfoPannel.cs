/*
 * Shows one dino's combat details: name, level, gender, element, stars, abilities, feed panel,
 * stamina, battle items and which rune and soul slots are filled. setDino switches the shown dino,
 * waits for the feed panel's own setDino, then rebuilds the panel. While the panel is visible,
 * Update keeps the stamina label and both bars current every frame.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using TMPro;

public class DinoCombatInfoPannel : UIIcon
{
	DatabaseManager dbManager;

	/// <summary>
	/// updateInfo indexes the dino's runeID and equipDinoIds by these array lengths, so those
	/// arrays need at least as many entries.
	/// </summary>
	public SpriteRenderer[] runeSlots = new SpriteRenderer[5];
	public SpriteRenderer[] soulSlots = new SpriteRenderer[3];

	public SpriteRenderer genderRenderer;
	public SpriteRenderer elementRenderer;
	public TextMeshEx nameLabel;
	public UILabel lvLabel;

	public DinoAbilityDescForCombat dinoAbilityDesc;
	public StarDisplay starDisplay;
	public DinoFeedPanel dinoFeedPanel;
	public UILabel staminaLabel;
	public HealthBar staminaBar;
	public HealthBar animatedStaminaBar;
	public BattleItemDisplay battleItemDisplay;

	public Sprite[] elementSprites;
	public Sprite maleSprite;
	public Sprite femaleSprite;

	DinoDynamicInfoObject dinoInfo;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		dinoAbilityDesc.initialize();
		// The feed panel gets its dino later, through setDino.
		dinoFeedPanel.initialize(null);
		staminaBar.initialize(1f);
		animatedStaminaBar.initialize(1f);
		battleItemDisplay.initialize();

		hide();
	}

	void Update()
	{
		if(isHiding() || dinoInfo == null)
			return;

		// The plain bar follows the dino's real stamina and the second bar the feed panel's
		// animated value, each as a fraction of the maximum stamina.
		float stamina = Dino.getStamina(dinoInfo, dbManager);
		float animatedStamina = dinoFeedPanel.getAnimatedStamina();

		// The label floors the animated value, so 37.8 of 100 reads 37/100.
		staminaLabel.text = Mathf.FloorToInt(animatedStamina).ToString() + "/" + dbManager.dinoMaxStamina.ToString();

		staminaBar.setHP(stamina/(float)dbManager.dinoMaxStamina);
		animatedStaminaBar.setHP(animatedStamina/(float)dbManager.dinoMaxStamina);
	}

	public IEnumerator setDino(DinoDynamicInfoObject dio)
	{
		// Passing the dino that is already shown does nothing and does not refresh the panel.
		if(dinoInfo != dio)
		{
			dinoInfo = dio;
			yield return StartCoroutine(dinoFeedPanel.setDino(dio));
			updateInfo();
		}
	}

	void updateInfo()
	{
		if(dinoInfo == null)
		{
			hide();
			return;
		}

		DinoStaticInfoObject staticInfo = dbManager.dinoSettings[dinoInfo.staticDataID];

		// Gender 1 shows the male sprite; any other value shows the female one.
		genderRenderer.sprite = dinoInfo.gender == 1 ? maleSprite : femaleSprite;
		elementRenderer.sprite = elementSprites[(int)dinoInfo.element];

		// "default" means no custom nickname; a custom one is followed by the species name in
		// brackets.
		if(dinoInfo.nickname != "default")
			nameLabel.setText(dinoInfo.nickname + " (" + dbManager.localeString("dinos", dinoInfo.staticDataID, "name") + ")");
		else
			nameLabel.setText(dbManager.localeString("dinos", dinoInfo.staticDataID, "name"));

		lvLabel.text = "LV:" + dinoInfo.level;

		// Filled stars are the species' star level, and empty stars make up the rest of its
		// maximum.
		starDisplay.show(staticInfo.starLevel, Dino.getMaxStarLevel(staticInfo.id, dbManager) - staticInfo.starLevel);
		dinoAbilityDesc.setDino(dinoInfo);
		dinoFeedPanel.show();

		float stamina = Dino.getStamina(dinoInfo, dbManager);
		float animatedStamina = dinoFeedPanel.getAnimatedStamina();

		staminaLabel.text = Mathf.FloorToInt(animatedStamina).ToString() + "/" + dbManager.dinoMaxStamina.ToString();

		staminaBar.setHPimmed(stamina/(float)dbManager.dinoMaxStamina);
		staminaBar.show();
		animatedStaminaBar.setHPimmed(animatedStamina/(float)dbManager.dinoMaxStamina);
		animatedStaminaBar.show();

		battleItemDisplay.show(dinoInfo.battleItems);

		// Rune and soul slot markers are shown only for positive ids.
		for(int i=0; i<runeSlots.Length; i++)
			runeSlots[i].enabled = dinoInfo.runeID[i] > 0;

		for(int i=0; i<soulSlots.Length; i++)
			soulSlots[i].enabled = dinoInfo.equipDinoIds[i] > 0;
	}

	void hideRuneSlots()
	{
		for(int i=0; i<runeSlots.Length; i++)
			runeSlots[i].enabled = false;
	}

	void hideSoulSlots()
	{
		for(int i=0; i<soulSlots.Length; i++)
			soulSlots[i].enabled = false;
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}

	public override void hide()
	{
		starDisplay.hide();
		dinoFeedPanel.hide();
		staminaBar.hide();
		animatedStaminaBar.hide();
		battleItemDisplay.hide();
		hideRuneSlots();
		hideSoulSlots();

		base.hide();
	}
}
