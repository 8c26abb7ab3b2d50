/*
 * Shows a before-and-after comparison for raising a creature's level cap by 10, and decides
 * whether the confirm button can be used. initialize finds every label and icon under fixed child
 * paths, wires cancel, back and confirm to triggers on the parent DinoDialogs, and hides the
 * dialog. open stores the target creature and then calls show, which refreshes all text through
 * updateInfo before the base show, so the creature must be set first. Only the cap differs between
 * the two columns; HP, DPS and soul level are repeated unchanged.
 */
using UnityEngine;

public class DinoGrowingDialog : UIDialog
{
	DatabaseManager dbManager;
	DinoDialogs dinoDialogs;
	
	TextMeshEx nameB;
	TextMeshEx nameA;
	
	UILabel lvB;
	UILabel lvA;
	
	UILabel hpB;
	UILabel hpA;
	
	UILabel dpsB;
	UILabel dpsA;
	
	TextMeshEx soulLvB;
	TextMeshEx soulLvA;
	
	[HideInInspector] public SpriteRenderer dinoIcon;
	[HideInInspector] public SpriteRenderer itemIcon;
	
	UIButton confirm;
	TextMeshEx hint;
	
	Dino dino;
	SpriteSheet itemGray;
	
	public DinoGrowingDialog()
	{
	}
	
	// Use this for initialization
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

		nameB = transform.Find("MergeDinoInfo(Before)/Name").GetComponent<TextMeshEx>();
		nameA = transform.Find("MergeDinoInfo(After)/Name").GetComponent<TextMeshEx>();

		lvB = transform.Find("MergeDinoInfo(Before)/Level").GetComponent<UILabel>();
		lvA = transform.Find("MergeDinoInfo(After)/Level").GetComponent<UILabel>();
	
		hpB = transform.Find("MergeDinoInfo(Before)/HP").GetComponent<UILabel>();
		hpA = transform.Find("MergeDinoInfo(After)/HP").GetComponent<UILabel>();
	
		dpsB = transform.Find("MergeDinoInfo(Before)/DPS").GetComponent<UILabel>();
		dpsA = transform.Find("MergeDinoInfo(After)/DPS").GetComponent<UILabel>();
	
		soulLvB = transform.Find("MergeDinoInfo(Before)/SoulLevel").GetComponent<TextMeshEx>();
		soulLvA = transform.Find("MergeDinoInfo(After)/SoulLevel").GetComponent<TextMeshEx>();
	
		confirm = transform.Find("ConfirmButton").GetComponent<UIButton>();
		
		dinoIcon = transform.Find("Dino_Grow_BG/DinoIcon").GetComponent<SpriteRenderer>();
		itemIcon = transform.Find("Dino_Grow_BG/ItemIcon").GetComponent<SpriteRenderer>();
		
		hint = transform.Find ("Hint").GetComponent<TextMeshEx>();

		// The gray sheet supplies the icon when the required item is missing; its frames are
		// looked up by the item type's enum name.
		itemGray = new SpriteSheet("UI/MenuDialog/Textures/LevelUp_gray");	
	
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString(new object[]{"dialogs", "growing", "title"}));
		confirm.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs", "growing"}));
	
		UIEventListener listener;
	
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		// Tap and press-end both fire the same trigger, so either gesture counts as a press.
		listener.OnTapDelegateList += dinoDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += dinoDialogs.exit.turnOn;
	
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += dinoDialogs.back.turnOn;
		listener.OnPressEndDelegateList += dinoDialogs.back.turnOn;
	
		listener = confirm.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += dinoDialogs.confirmGrowing.turnOn;
		listener.OnPressEndDelegateList += dinoDialogs.confirmGrowing.turnOn;
		
		// Starts hidden; open makes it visible.
		hide();
	}
	
	public void open(bool animated, Dino targetDino)
	{
		dino = targetDino;
		show();
		
		if(animated)
		{
			BouncyEffect bounce = gameObject.AddComponent<BouncyEffect>();		
			bounce.begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		}
	}
	
	void updateInfo()
	{ 
		DinoStaticInfoObject dinoInfo = dbManager.dinoSettings[dino.staticDataID];
		
		dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dino.curSkin.ToString("00000"));
		
		
		int levelCap = dino.curLevelCap;
		// DPS is floored for display, so 12.8 shows as 12.
		int dps = Mathf.FloorToInt(dino.dps);
		
		nameB.setText(dbManager.localeString(new object[]{"dinos", dinoInfo.id, "name"}));
		lvB.text = dino.curLevelCap.ToString();
		hpB.text = "HP:"+ dino.maxHP.ToString();
		dpsB.text = "DPS:" + dps.ToString();
		soulLvB.setText(dbManager.localeString(new object[]{"dialogs", "soulLevel"}) + ":" + dino.soulLevel.ToString());
		
		nameA.setText(dbManager.localeString(new object[]{"dinos", dinoInfo.id, "name"}));
		// The after column adds 10 to the current cap, so a cap of 30 shows as 40(+10).
		lvA.text = (dino.curLevelCap + 10).ToString() + "<color=#30a930ff>(+10)</color>";
		hpA.text = "HP:"+ dino.maxHP.ToString();
		dpsA.text = "DPS:" + dps.ToString();
		soulLvA.setText(dbManager.localeString(new object[]{"dialogs", "soulLevel"}) + ":" + dino.soulLevel.ToString());
		
		// The item id comes from the zone type and the tens of the current cap: zone type 2 at cap
		// 30 gives 500 + 10 + 3 = 513. Integer division drops the units, so caps 30 to 39 all need
		// the same item.
		int requiredItemID = 500 + (dinoInfo.dinoZooType - 1)*10 + levelCap/10;
		// Takes the first backpack entry of that type; a missing entry and a zero amount both
		// count as not owned.
		ItemInfoObject requiredItem = dbManager.tribeInfo.backpack.Find (x => x.type == requiredItemID);
		
		if(requiredItem != null && requiredItem.amount > 0)
		{
			confirm.enabled = true;
			confirm.transform.Find ("Label").GetComponent<UILabel> ().color = new Color(1f, 1f, 1f, 1f);
			
			itemIcon.sprite = dbManager.getItemIcon (requiredItem.type);
			
			hint.setText(string.Empty);
		}
		else
		{
			// Disabling the button and graying its label blocks a confirm without the item. The
			// hint then names the item and the zone, which is the same cap/10 value used in the
			// id.
			confirm.enabled = false;
			confirm.transform.Find ("Label").GetComponent<UILabel> ().color = new Color(0.5f, 0.5f, 0.5f, 1f);
			
			itemIcon.sprite = itemGray.get(((DatabaseManager.ItemType)requiredItemID).ToString());
			hint.setText(string.Format(dbManager.localeString(new object[]{"dialogs", "growing", "needItem"}), "<color=#8effb6ff>[" + dbManager.localeString(new object[]{"items", ((DatabaseManager.ItemType)requiredItemID).ToString(), "name"}) + "]</color>" , "<color=#9FFFFFFF>[zone " + levelCap/10 + "]</color>"));
		}
		
	} // end updateInfo
	
	public void close()
	{
		hide();
	}
	
	/// <summary>
	/// Refreshes before the base show so the dialog never appears with the previous creature's
	/// data.
	/// </summary>
	public override void show()
	{
		updateInfo();
		base.show();
	}
}
