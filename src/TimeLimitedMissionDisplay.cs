/*
 * Row for one time-limited mission. It shows the description, a progress bar, up to two reward
 * items, and a button that claims the reward when the mission is finished or jumps elsewhere
 * otherwise. TimeLimitedMissionScrollAdder creates and positions the rows. initialize must receive
 * the dialog before setMissionData, which looks up the static settings by taskID and redraws.
 * Button presses go back to the dialog's getReward or jumpToAnother, and the dialog's
 * isDepositMission picks between the deposit and normal layouts.
 */
using UnityEngine;

public class TimeLimitedMissionDisplay : UIIcon
{
	//Public Handler
	public UIIcon normalType;
	public UIIcon depositType;
	
	public UIIcon normalBackground;
	public UIIcon depositBackground;
	
	public TextMeshEx normalMissionTitle;
	public TextMeshEx depositMissionTitle;
	public TextMeshEx normalRewardTitle;
	public TextMeshEx depositRewardTitle;
	
	public TextMeshEx normalInfoText;
	public TextMeshEx depositInfoText;
	public TextMeshEx depositRewardText;
	
	public HealthBar progressBar;
	public TextMeshEx progressCount;
	
	public ItemDisplay itemDisplay_01;
	public ItemDisplay itemDisplay_02;
	
	public UIEventListener normalFunctionButton;
	public TextMeshEx normalFunctionText;
	
	public UIEventListener depositFunctionButton;
	public TextMeshEx depositFunctionText;
	
	public Sprite rewardNormalSprite;
	public Sprite rewardPressSprite;
	
	public Sprite gotoNormalSprite;
	public Sprite gotoPressSprite;
	
	//Private value
	private DatabaseManager dbManager;
	private MissionCenter missionCenter;
	private TimeLimitedMissionDialog missionDialog;
	
	private MissionStaticInfoObject data;
	private MissionDynamicInfoObject mission;

	public void initialize(TimeLimitedMissionDialog timeLimitedMissionDialog){
		//Initializing handlers
		dbManager = DatabaseManager.getRuntime ();
		missionCenter = dbManager.missionCenter;
		missionDialog = timeLimitedMissionDialog;
		
		//Initializing GUI
		normalMissionTitle.setText(dbManager.localeString("dialogs","newbieMission","mission"));
		depositMissionTitle.setText(dbManager.localeString("dialogs","newbieMission","mission"));
		normalRewardTitle.setText(dbManager.localeString("dialogs","newbieMission","reward"));
		depositRewardTitle.setText(dbManager.localeString("dialogs","newbieMission","reward"));
		depositFunctionText.setText(dbManager.localeString("dialogs","newbieMission","goTo"));
		
		//Display sub-items
		itemDisplay_01.initialize (true, false);
		itemDisplay_02.initialize (true, false);



		//Initializing info display
		progressBar.initialize (1);
		
		//Initializing listener
		normalFunctionButton.OnTapDelegateList += onFunctionBtnPress;
		normalFunctionButton.OnPressEndDelegateList += onFunctionBtnPress;
		depositFunctionButton.OnTapDelegateList += onFunctionBtnPress;
		depositFunctionButton.OnPressEndDelegateList += onFunctionBtnPress;

		// Stays hidden until the adder positions and shows it.
		hide ();
	}
	
	public void setMissionData (MissionDynamicInfoObject mission)
	{
		this.mission = mission;
		// Static settings are indexed by taskID, so the mission's taskID must be a key there.
		data = missionCenter.settings [mission.taskID];
		updateInfo ();
	}

	//Logic
	private void updateInfo(){
		// Rows shown before any mission is set skip drawing.
		if(mission == null)
		{
			return;
		}
		
		if(missionDialog.isDepositMission(mission)){
			normalType.hide();
			GetComponent<UIComponent>().height = depositBackground.height;
			progressBar.gameObject.SetActive(false);
			
			// In the deposit layout, maxCount is used as the store event key.
			StoreEventStaticInfoObject depositData = dbManager.shop.storeEventData[data.maxCount];
			
			depositInfoText.setText(depositData.title);
			depositRewardText.setText(depositData.desc);
		}else{
			depositType.hide();
			GetComponent<UIComponent>().height = normalBackground.height;
			progressBar.gameObject.SetActive(true);
			
			//Update information
			string missionString = dbManager.localeString("Missions",(mission.taskID - mission.taskID % 100).ToString(),"text");
			// The listed groups take extra format arguments: 3042–3046 use the count and a dino
			// name looked up from argument01, and 3047 uses the count and argument01 directly. All
			// others use only the count.
			switch(mission.groupID){
			case 3042:
			case 3043:
			case 3044:
			case 3045:
			case 3046:
				missionString = string.Format(missionString,data.maxCount,dbManager.localeString("dinos",data.argument01,"name"));
				break;
			case 3047:
				missionString = string.Format(missionString,data.maxCount,data.argument01);
				break;
			default:
				missionString = string.Format(missionString,data.maxCount);
				break;
			}
			normalInfoText.setText(missionString);
			//Current progress information
			MissionProgress missionProgress = missionCenter.getMissionProgress (mission);
			// A finished mission shows the localized "complete" text instead of its progress
			// label.
			progressCount.text = mission.finished ?  dbManager.localeString ("dialogs", "complete") : missionProgress.progressLabel;
			// The fill is clamped to 0..1 before it is drawn.
			progressBar.setHPimmed(Mathf.Clamp01(missionProgress.progressBar));
			
			//Display rewards
			if(data.rewards.Count>0)
			{
				itemDisplay_01.setItem(data.rewards[0]);
				itemDisplay_01.show();
			}
			else{
				itemDisplay_01.hide();
			}
			if(data.rewards.Count>1)
			{
				itemDisplay_02.setItem(data.rewards[1]);
				itemDisplay_02.show();
			}
			else{
				itemDisplay_02.hide();
			}
			
			//Reward or goto state
			if (mission.finished) { //Get rewards
				normalFunctionText.setText(dbManager.localeString("dialogs","newbieMission","receive"));
				UIButton button = normalFunctionButton.GetComponent<UIButton>();
				button.enabled = true;
				button.normal = rewardNormalSprite;
				button.pressed = rewardPressSprite;
			} else { //Goto page
				normalFunctionText.setText(dbManager.localeString("dialogs","newbieMission","goTo"));
				
				UIButton button = normalFunctionButton.GetComponent<UIButton>();
				if(data.groupID == 3000)
				{//Special mission with no function button
					button.enabled = false;
				}else{
					button.enabled = true;
				}
				
				button.normal = gotoNormalSprite;
				button.pressed = gotoPressSprite;
			}
		}
	}

	//Event listener
	private void onFunctionBtnPress(GameObject go){
		// Presses before any mission is set are ignored.
		if (mission == null) {
			return;
		}
		
		if (mission.finished) {
			missionDialog.getReward (mission);
		} else {
			missionDialog.jumpToAnother (mission);
		}
	}

	//Show / Hide
	public override void show ()
	{
		base.show ();
		// The refresh runs after the base show, and it reactivates the progress bar in the normal
		// layout.
		updateInfo ();
	}
	
	public override void hide ()
	{
		base.hide ();
		
		// Deactivated on hide; updateInfo turns it back on for normal missions.
		progressBar.gameObject.SetActive (false);
	}

	//Update cutoff status
	public override void setCutoff (bool _cutoff, Vector4 _cutoffArea)
	{
		base.setCutoff (_cutoff, _cutoffArea);
		progressBar.setCutoff (_cutoff, _cutoffArea);
	}
}
