/*
 * Dialog that lists time-limited missions grouped into categories, one for each
 * LimitedTimeTaskSetting whose start-to-end window contains the current time. updateMissions
 * rebuilds the missions dictionary from the mission center. updateInfo redraws the category tabs,
 * then asks the scroll adder to lay out the missions of categorySelectionFocus, which the adder
 * reads back through the public properties. show, reward claims and expiry all run both steps in
 * that order. updateInFlowControl is a coroutine that writes the focused category's remaining time
 * and, once it reaches zero, confirms with the player and drops that category. initialize must run
 * before anything else.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TimeLimitedMissionDialog : UIDialog
{
    //Handlers
    private DatabaseManager dbManager;
    private MissionCenter missionCenter;
    private MenuDialogs menuDialogs;
    public TextMeshEx title;
    public UIEventListener btnCancel;
    public UIScrollField categoryDisplayScrollField;
    /// <summary>
    /// Serves as the first pooled tab. Extra tabs are cloned from it and take its x and z position.
    /// </summary>
    public TimeLimitedMissionTabDisplay categoryDisplayPrototype;
    public TimeLimitedMissionScrollAdder timeLimitedMissionScrollAdder;
    public TextMeshEx allCompleteMessage;
    public TextMeshEx remainTimeLabel;
    public TextMeshEx remainTimeCount;
    //Sprites
    public Sprite dayFocusBg;
    public Sprite dayOpenedBg;
    public Sprite dayClosedBg;
    public Sprite pageFocusBg;
    public Sprite pageNonFocusBg;
    public Color dayTextFocusColor;
    public Color dayTextNonFocusColor;
    public Color pageTextFocusColor;
    public Color pageTextNonFocusColor;

    //Datas
	private List<TimeLimitedMissionTabDisplay> categoryDisplays = new List<TimeLimitedMissionTabDisplay>();
	/// <summary>
	/// Keyed by LimitedTimeTaskSetting id. Each value holds the mission center's missions whose
	/// taskID is in that setting's taskIDs.
	/// </summary>
	public Dictionary<int,List<MissionDynamicInfoObject>> missions {get;private set;}
	/// <summary>
	/// -1 means no category is focused. updateCategorySelections replaces any focus that is no
	/// longer a key.
	/// </summary>
	public int categorySelectionFocus {get;private set;}
	/// <summary>
	/// Set by jumpToAnother just before the jump dialog is turned on.
	/// </summary>
	public MissionDynamicInfoObject missionJumpTo{get;private set;} //Info for jump to another scene

    //Initialization
    public override void initialize()
    {
		dbManager = DatabaseManager.getRuntime ();
		missionCenter = dbManager.missionCenter;
		// MenuDialogs must be on the parent, since the cancel button and jumpToAnother use its
		// exit and jumpToAnother entries.
		menuDialogs = transform.parent.GetComponent<MenuDialogs> ();
        timeLimitedMissionScrollAdder.initializingAdder(this);
        missions = new Dictionary<int, List<MissionDynamicInfoObject>>();

        title.setText(dbManager.localeString("dialogs", "timeLimitedMission", "title"));
        remainTimeLabel.setText(dbManager.localeString("dialogs", "timeLimitedMission", "timeLeft"));

        missions = new Dictionary<int, List<MissionDynamicInfoObject>>();

        // The prototype takes pool slot 0, so the first category never needs a clone.
        categoryDisplays.Add(categoryDisplayPrototype);
        //Listen to day selection
        categoryDisplayPrototype.eventListener.OnTapDelegateList += onCategorySelected;
        categoryDisplayPrototype.eventListener.OnPressEndDelegateList += onCategorySelected;
        //Listen to cancel btn
        btnCancel.OnTapDelegateList += menuDialogs.exit.turnOn;
        btnCancel.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		//Set default focus
		categorySelectionFocus = -1;
		
		hide();
	}


    /// <summary>
    /// When no setting matches the focus, shows zero and stops. remainTime is taken as
    /// milliseconds, since each unit becomes 10,000 ticks of 100 ns. For example 259,200,000 gives
    /// TotalDays 3, so the label reads "3" plus the localized days word. Two days or less uses the
    /// detailed time string.
    /// </summary>
    public IEnumerator updateInFlowControl()
    {
        LimitedTimeTaskSetting limitedTask = dbManager.limitedTimeTaskSettings.Find(x => x.id == categorySelectionFocus);
        if(limitedTask == null)
        {
            remainTimeCount.setText(UILabel.getTimeLeftString(0));
            yield break;
        }
        long remainTime = limitedTask.endTime - DatabaseManager.now;
        if(remainTime < 0)
        {
            remainTime = 0;
        }

        TimeSpan timeSpan = new TimeSpan(remainTime * 10000);
        string timeStr;
        if (timeSpan.TotalDays > 2) //More than 2 days
        {
             timeStr = Mathf.FloorToInt((float)timeSpan.TotalDays) + " " + dbManager.localeString("dialogs", "storeMonthly", "days");
        }
        else
        {
            timeStr = UILabel.getTimeLeftString(remainTime);
        }
        
        remainTimeCount.setText(timeStr);

        // On expiry it waits for the player's confirmation, then removes the category's missions
        // from the mission center and from the dictionary. After that it rebuilds and redraws.
        if(remainTime <= 0)
        {
            yield return StartCoroutine(SystemDialog.confirmDialog(
                dbManager.localeString("dialogs", "timeLimitedMission", "expired"),""));
            for(int i = 0;i < missions[categorySelectionFocus].Count; i ++)
            {
                missionCenter.missions.Remove(missions[categorySelectionFocus][i]);
            }
            missions.Remove(categorySelectionFocus);
            updateMissions();
            updateInfo();
        }
    }


	/// <summary>
	/// Category selections update first because they can change categorySelectionFocus, which both
	/// the message and the scroll adder read.
	/// </summary>
	private void updateInfo(){
		updateCategorySelections ();
		//Handle no mission case
		if (categorySelectionFocus == -1) {
			allCompleteMessage.setText(dbManager.localeString("dialogs", "timeLimitedMission", "noMission"));
			allCompleteMessage.GetComponent<UIComponent>().show();
		} else if (isCategoryAllComplete (categorySelectionFocus)) {
			allCompleteMessage.setText(dbManager.localeString("dialogs", "newbieMission", "allComplete"));
			allCompleteMessage.GetComponent<UIComponent>().show();
		}
		else{
			allCompleteMessage.GetComponent<UIComponent>().hide();
		}
		//Create mission tasks of selected category
		timeLimitedMissionScrollAdder.updateInfo ();
	}


    public void open(bool animated)
    {
        show();
        if (animated)
        {
            // A new BouncyEffect is added on each animated open.
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    public void close()
    {
        hide();
    }

    //Public functions
		//Get reward
		public void getReward(MissionDynamicInfoObject missionInfoObject){
			StartCoroutine(getRewardAnim(missionInfoObject));
		}
		
		/// <summary>
		/// If any reward item is already at its maximum, the player is asked first, and answering
		/// no stops the claim. Otherwise the routine waits for completeMission to finish, then
		/// removes the mission from the center's list and refreshes.
		/// </summary>
		IEnumerator getRewardAnim(MissionDynamicInfoObject missionInfoObject){
			bool isAnyItemReachMax = false;
			foreach(ItemInfoObject item in missionCenter.settings[missionInfoObject.taskID].rewards){
				if(dbManager.isItemAmountReachMax(item)){
					isAnyItemReachMax = true;
					break;
				}
			}
			
			if(isAnyItemReachMax){
				int ok = -1; //0 cancel
				yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "mission", "reachMaximun"),(y) =>{
					ok = y;
				}));
				
				if (ok == YesNoDialog.no) yield break;
			}
			
			yield return StartCoroutine(missionCenter.completeMission (missionInfoObject));
			missionCenter.missions.Remove (missionInfoObject);
			updateMissions ();
			updateInfo ();
		}

		//Jump to another
		public void jumpToAnother(MissionDynamicInfoObject mission){
			this.missionJumpTo = mission;
			menuDialogs.jumpToAnother.turnOn ();
		}

		//Open / Close
		public override void show ()
		{
			base.show ();
			updateMissions ();
			updateInfo();
		}
		
		public override void hide ()
		{
			base.hide ();
		}

		//Others
		private void updateMissions(){
			//Initialize missions
			missions.Clear ();
			missionCenter.updateMissionProgress ();

            foreach (LimitedTimeTaskSetting task in dbManager.limitedTimeTaskSettings)
            {
                if(task.startTime <= DatabaseManager.now && DatabaseManager.now <= task.endTime)
                {
                    // Dictionary.Add throws on a repeated key, so active settings need distinct
                    // ids.
                    missions.Add(task.id,new List<MissionDynamicInfoObject>());
                    for(int i = 0;i<missionCenter.missions.Count;i++)
                    {
                        MissionDynamicInfoObject mission = null;
                        for(int j = 0;j<task.taskIDs.Count;j++)
                        {
                            if(missionCenter.missions[i].taskID == task.taskIDs[j])
                            {
                                mission = missionCenter.missions[i];
                                break;
                            }
                        }

                        if(mission!=null) missions[task.id].Add(mission);
                    }
                }
			}
		}

		//Update category selections
		private void updateCategorySelections(){
            // A focus that is no longer a key, such as -1 or an expired category, moves to the
            // first key in enumeration order, or stays -1 when there are none.
            if (!missions.ContainsKey(categorySelectionFocus))
            {
                categorySelectionFocus = -1;
                foreach(int i in missions.Keys)
                {
                    categorySelectionFocus = i;
                    break;
                }
			}

            int categoryCount = missions.Count;
			float topOffset = 0;
			int categoryIndex = 0;
			foreach (int category in missions.Keys) {
				TimeLimitedMissionTabDisplay tab;
				
				//Create category tap
				if (categoryIndex < categoryDisplays.Count) {
					tab = categoryDisplays [categoryIndex];
				} else {
					GameObject newDisplay = GameObject.Instantiate (categoryDisplayPrototype.gameObject);
					tab = newDisplay.GetComponent <TimeLimitedMissionTabDisplay> ();
					categoryDisplays.Add (tab);
					categoryDisplayScrollField.scrollContent.addChild(tab.GetComponent<UIIcon>());
					
					//Listen to day selection
					tab.eventListener.OnTapDelegateList += onCategorySelected;
					tab.eventListener.OnPressEndDelegateList += onCategorySelected;
				}
				tab.show ();
				
                //Set category
                tab.categoryStamp = category;
				
				//Set layout
				if(categoryIndex>0 && categoryCount>7)
				{
					topOffset -= 0.08f;
				}
				tab.transform.localPosition = new Vector3(categoryDisplayPrototype.transform.localPosition.x,topOffset,categoryDisplayPrototype.transform.localPosition.z);
				topOffset -= tab.GetComponent<UIIcon>().height;
				
                //Set category information
                LimitedTimeTaskSetting limitedTask = dbManager.limitedTimeTaskSettings.Find(x => x.id == category);
                // Titles shorter than 13 characters use size 54, and longer ones use 50.
                if (limitedTask.title.Length < 13)
                {
                    tab.title.nonUTF8FontSize = 54;
                }
                else
                {
                    tab.title.nonUTF8FontSize = 50;
                }

                tab.title.setText(limitedTask.title);
               
				// Both branches enable the collider, so every tab stays tappable and only the
				// sprite and text colour mark the focus.
				if (category == categorySelectionFocus) {
					tab.background.sprite = dayFocusBg;
					tab.title.color = dayTextFocusColor;
					tab.eventListener.transform.GetComponent<BoxCollider2D>().enabled = true;
				} else {
					tab.background.sprite = dayOpenedBg;
					tab.title.color = dayTextNonFocusColor;
					tab.eventListener.transform.GetComponent<BoxCollider2D>().enabled = true;
				}
				
				//Set icons
				if (isCategoryFinished (category)) {
					tab.rewardNotification.show ();
				} else {
					tab.rewardNotification.hide ();
				}
				
				//If all missions are completed
				if (isCategoryAllComplete (category)) {
					tab.completeNotification.show ();
				} else {
					tab.completeNotification.hide ();
				}
				
                categoryIndex++;
			}
			
			//Disable rest of it
			for (int i = categoryCount; i < categoryDisplays.Count; i ++) {
				categoryDisplays [i].hide ();
			}

			//Update field
			categoryDisplayScrollField.scrollContent.width = categoryDisplayScrollField.width;
			categoryDisplayScrollField.scrollContent.height = Mathf.Abs (topOffset);
			if(categoryDisplayScrollField.scrollContent.height < categoryDisplayScrollField.height){
				categoryDisplayScrollField.scrollContent.height = categoryDisplayScrollField.height;
			}
		}

	/// <summary>
	/// Finds the tab whose listener was tapped. Tapping the tab that already has focus does
	/// nothing.
	/// </summary>
	private void onCategorySelected(GameObject obj){
		for (int i = 0; i < categoryDisplays.Count; i++) {
			if (obj == categoryDisplays[i].eventListener.gameObject) {
				if(categorySelectionFocus != categoryDisplays[i].categoryStamp)
				{
					SFXspeaker.play(gameObject,"click");
					categorySelectionFocus = categoryDisplays[i].categoryStamp;
					updateInfo();
				}
				break;
			}
		}
	}

	public bool isDepositMission(MissionDynamicInfoObject mission){
		// Returns false for every mission, so each TimeLimitedMissionDisplay takes its normal
		// layout.
		return false;
	}

    
	private bool isCategoryFinished(int categoryId)
    {
        // A category id that isn't a key gives false.
        if (!missions.ContainsKey(categoryId)) return false;
        return (missions[categoryId].Find(x => x.finished) != null);
	}
	private bool isCategoryAllComplete(int categoryId){
        if (!missions.ContainsKey(categoryId)) return false;
        return missions[categoryId].Count == 0;
    }
    
}
