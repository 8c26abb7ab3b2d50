/*
 * Shows one creature's stats, blessing, runes, equipped souls and team set bonus, with a toggle to
 * a soul detail page. open is a coroutine: it resets the close trigger, starts on the stats page
 * and shows the dialog. It then polls every frame, closing the blessing bubble on any mouse
 * release and leaving once cancel fires, after which it hides everything. setTargetInfo lets the
 * caller supply another tribe and guild; while these are null, the runtime's own tribe and guild
 * are used. updateInfo fills whichever page curPage names, and togglePages flips it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DinoInfoDialog : UIDialog
{
	DatabaseManager dbManager;
	TribalInfoObject targetTribalInfo;
	GuildSummaryInfoObject targetGuildSummaryInfo;
	
	[Header("---- Components -----------------------------------")]
	public UIIcon dinoInfoArea;
	public SpriteRenderer icon;
	public TextMeshEx dinoName;
	public SpriteRenderer elementRenderer;
	public SpriteRenderer genderRenderer;
	public UILabel idLabel;
	public UILabel lv;
	public UILabel dps;
	public UILabel hp;
	public UILabel gp;
	public TextMeshEx soulLv;
	public DinoAbilityDesc dinoAbilityDesc;
	public StarDisplay starDisplay;
	public RuneDisplay runeDisplay;
	public SpriteRenderer blessingIcon;
	public UIIcon blessingBubble;
	public TextMeshEx blessingInfo;
	public UIIcon dinoInZooIcon;
	public TextMeshEx passiveAbilityLabel;
	public TextMeshEx abilityLabel;
	public TextMeshEx soldierLabel1;
	public TextMeshEx soldierLabel2;
	public DinoSoulDisplay dinoSoulDisplay;
	public UIScrollField setField;
	public UIContent setContent;
	public TextMeshEx setDescLabel;
	public DinoSoulInfoPage soulDialog;
	
	[Header("---- Toggle Button --------------------------------")]
	public UIButton toggleBtn;
	public TextMeshEx toggleLabel;
	
	[Header("---- Resources --------------------------------")]
	public Sprite[] elementSprites;
	public Sprite maleSprite;
	public Sprite femaleSprite;
	
	Page curPage;
	
	/// <summary>
	/// Set by the cancel button and polled by open. It is reset at the start of each open so that
	/// an earlier press cannot close the dialog at once.
	/// </summary>
	CoroutineUtility.Trigger ok = new CoroutineUtility.Trigger();
	
	DinoDynamicInfoObject dinoInfo;
	/// <summary>
	/// True while the blessing bubble is up, so open knows to close it on the next mouse release.
	/// </summary>
	bool isShowingBubble;
	
	enum Page
	{
		dino,
		soul,
	}
	
	public DinoInfoDialog()
	{
	}

	public void setTargetInfo(TribalInfoObject targetTribalInfo, GuildSummaryInfoObject targetGuildSummaryInfo)
	{
		this.targetTribalInfo = targetTribalInfo;
		this.targetGuildSummaryInfo = targetGuildSummaryInfo;
	}
	
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		
		dinoAbilityDesc.initialize(true);
		runeDisplay.initialize();
		dinoSoulDisplay.initialize();
		soulDialog.initialize();
		
		passiveAbilityLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "passiveAbilityLabel"}));
		abilityLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "abilityLabel"}));
		soldierLabel1.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "soldierLabel"}));
		soldierLabel2.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "soldierLabel"}));
		
		UIEventListener listener;
		
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += ok.turnOn;
		listener.OnPressEndDelegateList += ok.turnOn;
		
		listener = blessingIcon.GetComponent<UIEventListener>();
		// Only touch start is wired, so the bubble appears as soon as the icon is touched;
		// showBlessingInfo ignores the touch when no blessing sprite is set.
		listener.OnTouchStartDelegateList += showBlessingInfo;
		
		listener = toggleBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += togglePages;
		listener.OnPressEndDelegateList += togglePages;
		
		hide();
	}
	
	public IEnumerator open(DinoDynamicInfoObject dinoInfo)
	{
		ok.reset();
		this.dinoInfo = dinoInfo;
		curPage = Page.dino;
		show();
		
		while(true)
		{
			// Any release of the primary mouse button hides the bubble, including a release over
			// the icon itself.
			if(isShowingBubble && Input.GetMouseButtonUp(0))
			{
				blessingBubble.hide();
				isShowingBubble = false;
			}
			
			if(ok.isOn()) break;
			
			yield return null;
		}
		
		hide();
	}
	
	void updateInfo()
	{
		switch(curPage)
		{
		case Page.dino:
			toggleLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "toggleSoul"}));
			updateDinoInfo();
			dinoInfoArea.show();
			soulDialog.hide();
			
			break;
		case Page.soul:
			toggleLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "toggleDino"}));
			// Only the stats widgets are hidden, not the dialog, so the soul page can take their
			// place.
			hideDinoInfo();
			soulDialog.show(dinoInfo);
			break;
		}
	}
	
	void updateDinoInfo()
	{
		TribalInfoObject curTribeInfo = (targetTribalInfo == null) ? dbManager.tribeInfo : targetTribalInfo;
		GuildSummaryInfoObject curGuildSummaryInfo = (targetGuildSummaryInfo == null) ? dbManager.guildSummary : targetGuildSummaryInfo;
		DinoStaticInfoObject info = dbManager.dinoSettings[dinoInfo.staticDataID];
	
		int curHP = Dino.getMaxHP(dinoInfo, info, dbManager, curTribeInfo, curGuildSummaryInfo);
		int curAtk = Dino.getAtk(dinoInfo, info, dbManager, curTribeInfo, curGuildSummaryInfo);
	
		icon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + dinoInfo.curSkin.ToString("00000"));
		elementRenderer.sprite = elementSprites[(int)dinoInfo.element];
		genderRenderer.sprite = (dinoInfo.gender == 1) ? maleSprite : femaleSprite;
		dinoName.setText(dbManager.localeString(new object[]{"dinos", info.id, "name"}));
		idLabel.text = "NO." + dinoInfo.staticDataID.ToString("000");
		lv.text = "LV:" + dinoInfo.level;
		// DPS is attack divided by attack speed; a speed of 0 shows 0 instead of dividing.
		dps.text = "DPS:" + (info.atkSpeed != 0 ? curAtk/info.atkSpeed : 0).ToString("0.#");
		hp.text = "HP:" + curHP;
		gp.text = "GP:" + dinoInfo.getGrowthPoint(curTribeInfo).ToString();
		// The shown limit is the smaller of the soul level limit and the level cap, raised to 1 if
		// it is 0 or below: a limit of 4 with a cap of 3 shows /3. At soul level 6 or more, (MAX)
		// replaces the limit.
		int SLLimit = dinoInfo.getSoulLevelLimit() >= dinoInfo.curLevelCap ? dinoInfo.curLevelCap : dinoInfo.getSoulLevelLimit();
		SLLimit = SLLimit <= 0 ? 1 : SLLimit;
		soulLv.setText("S.LV:" + dinoInfo.soulLevel + (dinoInfo.soulLevel >= 6 ? "(MAX)" : ("/" + SLLimit.ToString())));
		
		dinoAbilityDesc.setDino(dinoInfo);
		starDisplay.show(info.starLevel, Dino.getMaxStarLevel(info.id, dbManager)-info.starLevel);
		runeDisplay.show(dinoInfo.runeID);
		
		if(dinoInfo.dinoZooID > 0)
			dinoInZooIcon.show();
		else
			dinoInZooIcon.hide();
		
		// Only the first blessing of the dinoAtk type is shown. With none, the icon sprite is
		// cleared, which also stops the bubble from opening.
		BlessingDynamicInfoObject blessing = curTribeInfo.blessings.Find(x => dbManager.blessingSettings[x.id].type == DatabaseManager.BlessingEffect.dinoAtk);
		if(blessing != null)
		{
			DatabaseManager.BlessingEffect blessingType = dbManager.blessingSettings[blessing.id].type;
			blessingIcon.sprite = Resources.Load<Sprite>("UI/HouseDialog/Textures/blessing_" + ((int)blessingType).ToString("00"));
			blessingInfo.setText(dbManager.localeString(new object[]{"blessings", blessing.id.ToString(), "name"}));
		}
		else
		{
			blessingIcon.sprite = null;
		}
		
		// The target tribe is set only for this show call and reset to null right after, so it
		// does not stay set for later calls.
		dinoSoulDisplay.setTargetTribalInfo(curTribeInfo);
		dinoSoulDisplay.show(dinoInfo.equipDinoIds, SoulEquipDialog.FilterType.dino);
		dinoSoulDisplay.setTargetTribalInfo(null);
	
		List<int> equipDinoIDs = new List<int>();
		// Only the first three equip slots are read. Slots at 0 or below are empty and skipped,
		// and the rest are mapped to their static ids for the set lookup.
		for(int cnt = 0; cnt < 3; cnt ++)
		{
			if(dinoInfo.equipDinoIds[cnt] <= 0) 
				continue;
			equipDinoIDs.Add(curTribeInfo.dinos.Find(x => x.id == dinoInfo.equipDinoIds[cnt]).staticDataID);
		}
		
		// A null result means the equipped static ids match no set, and the description is then
		// cleared.
		DinoSetInfoObject dinoSetInfo = DatabaseManager.getDinoSetInfoObject(equipDinoIDs);
		
		if(dinoSetInfo != null)
		{
			// The set ability level is the floored average soul level of the three equipped
			// creatures.
			int avgSL = avgSoulLv(curTribeInfo, new int[]{dinoInfo.equipDinoIds[0] ,
				dinoInfo.equipDinoIds[1], dinoInfo.equipDinoIds[2]});
			
			string setDesc = "<color=#EB8E02FF>" + dbManager.localeString(new object[]{"abilities", dinoSetInfo.abilityID.ToString(), "name"}) 
								+ " Lv" + avgSL.ToString()  + ": </color>";
			setDesc += dbManager.localeStringWithValue(avgSL, new object[]{"abilities", dinoSetInfo.abilityID.ToString(), "desc"});
			setDescLabel.setText(setDesc);
		}
		else
		{
			setDescLabel.setText(string.Empty);
		}
		
		// The scroll content is made as tall as the description plus a 0.04 margin, but never
		// shorter than the field, so short text does not scroll.
		float descH = setDescLabel.renderer.bounds.size.y + 0.04f;
		
		setContent.width = setField.width;
		if(descH > setField.height)
			setContent.height = descH;
		else
			setContent.height = setField.height;
	}
	
	/// <summary>
	/// Adds up the soul levels of the given ids in the tribe and always divides by 3, so levels 2,
	/// 3 and 5 give floor(10 / 3) = 3. Each id must be present in the tribe's list, because the
	/// result of Find is used directly.
	/// </summary>
	int avgSoulLv(TribalInfoObject tribeInfo, int[] id)
	{
		float totalLv = 0;
		
		for(int i = 0; i < id.Length; ++i)
		{
			totalLv += tribeInfo.dinos.Find(x => x.id == id[i]).soulLevel;
		}
		
		return Mathf.FloorToInt(totalLv/3);
	}
	
	public override void show()
	{
		updateInfo();
		
		base.show();
	}
	
	/// <summary>
	/// Clears both pages so the next open starts with only what updateInfo shows.
	/// </summary>
	public override void hide()
	{
		hideDinoInfo();
		soulDialog.hide();
		base.hide();
	}
	
	void hideDinoInfo()
	{
		dinoInfoArea.hide();
		starDisplay.hide();
		runeDisplay.hide();
		dinoInZooIcon.hide();
		blessingBubble.hide();
		
		dinoSoulDisplay.hide();
	}
	
	public void showBlessingInfo(GameObject go)
	{
		if(blessingIcon.sprite != null)
		{
			blessingBubble.show();
			isShowingBubble = true;
		}
	}
	
	/// <summary>
	/// Flips between the two pages and refreshes at once; each time, the soul page is filled again
	/// from dinoInfo.
	/// </summary>
	public void togglePages(GameObject go)
	{
		if(curPage == Page.dino)
			curPage = Page.soul;
		else 
			curPage = Page.dino;
		
		updateInfo();
	}
}
