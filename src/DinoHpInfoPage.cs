/*
 * Breaks a creature's maximum HP into base, soul level, rune, skin and guild parts and adds them
 * up. initialize sets fixed captions, makes the page swallow every touch gesture so input does not
 * reach what lies beneath, and wires the close button to hide. show(dinoInfo) stores the dynamic
 * data and its static settings, fills in the numbers and then shows the page.
 */
using UnityEngine;

public class DinoHpInfoPage : UIIcon
{
	DatabaseManager dbManager;
	
	[Header("---- Components -----------------------------------")]
	public UIButton closeBtn;
	public TextMeshEx titleLabel;
	
	public TextMeshEx baseHpNameLabel;
	public UILabel baseHpLabel;
	
	public TextMeshEx soulLvNameLabel;
	public UILabel soulLvLabel;
	
	public TextMeshEx runeNameLabel;
	public UILabel runeLabel;
	
	public TextMeshEx skinNameLabel;
	public UILabel skinLabel;
	
	public TextMeshEx bandNameLabel;
	public UILabel bandLabel;
	
	public TextMeshEx totalNameLabel;
	public UILabel totalLabel;
	
	DinoDynamicInfoObject dynamicData;
	DinoStaticInfoObject staticData;
		
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
						
		titleLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "hpDetail", "title"}));
		
		baseHpNameLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "hpDetail", "base"}));
		soulLvNameLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "soulLv"}));
		runeNameLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "rune"}));
		skinNameLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "skin"}));
		bandNameLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "band"}));
		totalNameLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "total"}));
		
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		listener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		listener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		listener.OnTapDelegateList += UIEventListener.blockTapEvent;
		listener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		listener.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
		
		listener = closeBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += hide;
		listener.OnPressEndDelegateList += hide;
		
		hide();
	}
	
	public void show(DinoDynamicInfoObject dinoInfo)
	{
		dynamicData = dinoInfo;
		staticData = dbManager.dinoSettings[dinoInfo.staticDataID];
		
		updateInfo();
		
		show ();
	}
	
	void updateInfo()
	{
		// Base HP is interpolated linearly from baseHP at level 1 to maxHP at maxLevel: baseHP
		// 100, maxHP 1000, maxLevel 10 and level 4 give 100 + 900 * 3/9 = 400. The float cast
		// keeps the fraction from being truncated to 0.
		float baseHpValue = staticData.baseHP + (staticData.maxHP - staticData.baseHP) * ((dynamicData.level - 1)/((float)staticData.maxLevel - 1));
		baseHpLabel.text = baseHpValue.ToString("0");
		
		// Each soul level adds 5% of base HP, so a base of 400 at soul level 2 adds 40.
		float soulLvValue = baseHpValue * Dino.soulLevelBonusRate * dynamicData.soulLevel;
		soulLvLabel.text = "+" +soulLvValue.ToString("0");
		
		float runeValue = 0;
		for(int i = 0; i < dynamicData.runeID.Count; ++i)
		{
			// Negative rune ids mark empty slots and are skipped; only runes whose item type is
			// 110 add their parameter.
			if (dynamicData.runeID[i] < 0)
				continue;

			int type = dbManager.itemSettings[dynamicData.runeID[i]].type;
			if (type == (int)EquipmentType.DinoHp)
				runeValue += dbManager.itemSettings[dynamicData.runeID[i]].parameter;
		}
		runeLabel.text = "+" +runeValue.ToString("0");
		
		float skinValue = DinoSkinStaticInfoObject.getSkillsEffect(dynamicData, dbManager, 0, DinoSkinSkillType.HP);
		skinLabel.text = "+" +skinValue.ToString("0");
		
		float curHP = baseHpValue + soulLvValue + runeValue + skinValue;
		// The guild bonus is a fraction of the sum of all earlier parts, so it has to be computed
		// last: an effect of 0.1 on 460 adds 46.
		float bandValue = GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.DinoHp, dbManager, dbManager.guildSummary).effect * curHP;
		bandLabel.text = "+" +bandValue.ToString("0");
		
		// Only the total is floored, while each part label rounds on its own, so the shown parts
		// may not add up exactly to the total.
		curHP = Mathf.Floor(curHP + bandValue);
		
		totalLabel.text = curHP.ToString("0");
	}
	
	public void hide(GameObject go)
	{
		hide();
	}
}
