/*
 * Explains what limits a creature's level: the tribal level, the cap raised by growth items, and
 * ten times its star level. The smallest of the three is reported as the effective limit.
 * initialize sets the captions, stops touches from passing through the page and wires close to
 * hide. show stores the creature and its static settings, fills the page and then shows it.
 */
using UnityEngine;

public class DinoLevelInfoPage : UIIcon
{
	DatabaseManager dbManager;
	
	[Header("---- Components -----------------------------------")]
	public UIButton closeBtn;
	public TextMeshEx titleLabel;
	public TextMeshEx tribalLevel;
	public TextMeshEx tribalLevelDesc;
	public TextMeshEx growLevel;
	public ItemDisplay[] growthItems;
	public UIIcon[] checks;
	public TextMeshEx growLevelDesc;
	public TextMeshEx starLevel;
	public StarDisplay starDisplay;
	public TextMeshEx starLevelDesc;
	public TextMeshEx summaryLabel;

	DinoDynamicInfoObject dynamicData;
	DinoStaticInfoObject staticData;
		
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		
		for(int i = 0; i < growthItems.Length; ++i)
		{
			growthItems[i].initialize(true, false);
		}
						
		titleLabel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "title"}));
		tribalLevelDesc.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "tribalLevelDesc"}));
		growLevel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "growLevel"}));
		starLevel.setText(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "starLevel"}));
		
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
		// Starts at int.MaxValue so the first limit always replaces it. After all three it holds
		// the minimum: tribal level 45, cap 30 and star 4 (40) give 30.
		int goalValue = int.MaxValue;
		
		int tribalLevelValue = dbManager.tribeInfo.tribalLevel;
		tribalLevel.setText(string.Format(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "tribalLevel"}), tribalLevelValue));
		
		if(tribalLevelValue < goalValue)
			goalValue = tribalLevelValue;
		
		int curLevelCapValue = dynamicData.curLevelCap;

		int zone = staticData.dinoZooType;
		// Exactly five slots are filled, so growthItems and checks each need at least five
		// entries.
		for(int i=0; i < 5; ++i)
		{
			if(i < staticData.starLevel - 1)
			{
				// Slot i shows the item the growing dialog asks for at cap (i+1)*10, using the
				// same 500 + (zone-1)*10 + tens formula. One slot is shown for each star above the
				// first.
				int itemType = 500 + (zone - 1) * 10 + i + 1;
				growthItems[i].setItem(new ItemInfoObject(itemType, 1, 1));
				growthItems[i].show();
			}
			else
			{
				growthItems[i].hide();
			}
			
			// A check marks items already used: a cap of 30 gives 30/10 - 1 = 2, so slots 0 and 1
			// are checked.
			if(i < curLevelCapValue/10 - 1)
				checks[i].show();
			else
				checks[i].hide();
		}
		
		growLevelDesc.setText(string.Format(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "growLevelDesc"}), curLevelCapValue));
		
		if(curLevelCapValue < goalValue)
			goalValue = curLevelCapValue;
		
		int starLevelValue = staticData.starLevel*10;
		starDisplay.show(staticData.starLevel, Dino.getMaxStarLevel(staticData.id, dbManager)-staticData.starLevel);
		starLevelDesc.setText(string.Format(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "starLevelDesc"}), starLevelValue));
		
		if(starLevelValue < goalValue)
			goalValue = starLevelValue;
		
		summaryLabel.setText(string.Format(dbManager.localeString(new object[]{"dialogs", "dinoInfo", "lvDetail", "summary"}), goalValue));
	}
	
	public override void hide()
	{
		starDisplay.hide();
		
		// checks is indexed using the length of growthItems, so it must be at least as long.
		for(int i=0; i<growthItems.Length; ++i)
		{
			growthItems[i].hide();
			checks[i].hide();
		}
		
		base.hide();
	}
	
	public void hide(GameObject go)
	{
		hide();
	}
}
