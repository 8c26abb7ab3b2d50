/*
 * Runs the healing shrine: slots hold villagers being healed, a patient list supplies villagers to
 * drag, and an NPC reacts and gossips. A drag starts in HealingShrineDisplay.startDrag, Update
 * moves the dragged villager and lights the idle slot under the pointer, and on release stopDrag
 * charges coins or soul gems, asks the server to start production and records the new ProduceData.
 * Most buttons only turn on triggers in the parent HouseDialogs, with the chosen villager id left
 * in activatedPeopleID.
 */
using UnityEngine;
using System.Collections;
using CoroutineUtility;
using Spine;
using Spine.Unity;

public class HealingShrineDialog : UIDialog {
	private DatabaseManager dbManager;

	private HouseDialogs houseDialogs;

	/// <summary>
	/// Index i here also indexes dropAreaCollider and the produce id built in setData.
	/// </summary>
	public HealingShrineSlotDisplay[] slotDisplays;

	public UIButton patientListUpBtn;
	public UIButton patientListDownBtn;
	public HealingShrineScrollAdder patientList;

	/*
	 * For the usage of sharing profession info.
	 */
	[HideInInspector]
	public HealingShrineSlotDisplay activatedSlotDisplay;
	public Animator fireAnimator;
	public AbilityInfo abilityInfo;
	private bool isAbilityInfoShowing = false;

	/*
	 * For the usage of banishing people.
	 */
	public int activatedPeopleID;	

	/*
	 * Patient list display type.
	 */
	private PeopleInfoDisplay.Type displayType = PeopleInfoDisplay.Type.Simple;
	
	/*
	 * NPC
	 */
	public Transform npc;
	public UIIcon npcSpeechBubble;
	private TextMeshEx npcSpeechContext;
	/// <summary>
	/// Seconds left before the speech bubble hides; a value of zero or below means no countdown is
	/// running.
	/// </summary>
	private float timer = -1;
	/// <summary>
	/// Running gossip index passed to getGossipingGroup; each NPC tap adds 1 or 2.
	/// </summary>
	private int counter = 0;

	
	
	/*
	 * For the usage of healing people.
	 */
	public HealingShrineDisplay activatedDisplay;
	public Villager dragger;
	/// <summary>
	/// Pointer positions added during a drag; the dragged villager is placed at route.value().
	/// </summary>
	private AverageTrack route = new AverageTrack(8);
	private bool isDragging = false;
	/// <summary>
	/// Index of the slot whose drag glow is lit, or -1 when no glow is lit.
	/// </summary>
	private int preSlot = -1;
	private BoxCollider2D[] dropAreaCollider;



	private int houseType = 0;


	#region Initialize
	public override void initialize() {
		dbManager = DatabaseManager.getRuntime ();
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();

		npcSpeechContext = npcSpeechBubble.transform.Find ("Text").GetComponent<TextMeshEx> ();
		abilityInfo.initialize ();
		patientList.initialize (this);

		dropAreaCollider = new BoxCollider2D[slotDisplays.Length];

		for (int i = 0; i < slotDisplays.Length; ++i) {
			slotDisplays [i].initialize (houseDialogs, this);
			dropAreaCollider [i] = slotDisplays[i].dropArea;
		}

		houseType = (int)HouseType.HealingShrine;

		//UI setting
		dbManager.GetComponent<NPCatlasManager> ().applyCutoffSkin ("Nix", npc.GetComponent<SkeletonAnimation> ());
		transform.Find ("TitleBar/Title").GetComponent<TextMeshEx> ().setText (dbManager.localeString (new object[]{"dialogs", "healingShrine", "title"}));

		//For listening input from ui.
		UIEventListener ui = transform.Find ("ButtonCancel").GetComponent<UIEventListener> ();
		// A tap and a press end both turn on the same trigger, as for every button here.
		ui.OnTapDelegateList += houseDialogs.exit.turnOn;
		ui.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		
		ui = npc.GetComponent<UIEventListener> ();
		ui.OnTapDelegateList += npcTapped;
		ui.OnPressEndDelegateList += npcTapped;
		
		ui = transform.Find ("ButtonBack").GetComponent<UIEventListener> ();
		ui.OnTapDelegateList += houseDialogs.back.turnOn;
		ui.OnPressEndDelegateList += houseDialogs.back.turnOn;
		
		ui = patientListUpBtn.GetComponent<UIEventListener> ();
		ui.OnTapDelegateList += houseDialogs.changePeopleDisplayType.turnOn;
		ui.OnPressEndDelegateList += houseDialogs.changePeopleDisplayType.turnOn;
		
		ui = patientListDownBtn.GetComponent<UIEventListener> ();	
		ui.OnTapDelegateList += houseDialogs.changePeopleDisplayType.turnOn;
		ui.OnPressEndDelegateList += houseDialogs.changePeopleDisplayType.turnOn;

		ui = patientList.GetComponent<UIEventListener> ();	
		// Starting to scroll the patient list closes any open profession tooltip.
		ui.OnDragStartDelegateList += (GameObject x, Vector2 y) => hideAbilityInfo();
		
		//Set active.
		hide ();
	}
	#endregion

	#region open and close
	#region Open
	public void open(bool animated) {
		// Clears a drag left over from an earlier opening; setData runs before show, because
		// show's updateInfo reads the slot states.
		isDragging = false;
		setData ();
		show ();

		if(animated) {
			this.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(this.gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	private void setData() {
		int houseProduceId;
		ProduceData produceData;
		People people;
		LivingAreaRequirement lockInfo = null;
		
		// livingAreaSize of the shrine house is the number of unlocked slots.
		int livingAreaSize = dbManager.tribeInfo.houses.Find(
			delegate(HouseDynamicInfoObject x) {
				return x.type == (int)HouseType.HealingShrine;
			}
		).livingAreaSize;
		
		for (int i = 0; i < slotDisplays.Length; ++i) {	
			// The slot id joins the house type and the 1-based slot number as digits: with a type
			// value of 5, the third slot gets "53", which parses to 53.
			houseProduceId = int.Parse (houseType.ToString () + (i + 1).ToString ());
			produceData = null;
			people = null;
			
			// An unlocked slot looks up its running production and that villager, and both stay
			// null when the slot is empty; a locked slot looks up its unlock requirement, keyed by
			// the 1-based slot number.
			if (i < livingAreaSize) {
				if (dbManager.tribeInfo.produceDataList.ContainsKey (houseProduceId)) {
					produceData = dbManager.tribeInfo.produceDataList [houseProduceId];					
					people = dbManager.tribeInfo.people.Find (delegate(People x) {
						return x.id == produceData.peopleID;
					});
				}
			} else if (dbManager.livingAreaRequirements [HouseType.HealingShrine].ContainsKey (i + 1)) {
				lockInfo = dbManager.livingAreaRequirements [HouseType.HealingShrine] [i + 1];
			}
			
			slotDisplays [i].setData (houseProduceId, produceData, people, lockInfo);
		}
	}
	#endregion

	#region Update
	private void Update() {
		if(isHiding()) {
			return;
		}
		if(isAbilityInfoShowing && Input.GetMouseButtonUp(0)) {
			hideAbilityInfo();
		}

		if(timer > 0) {
			timer -= Time.deltaTime;

			if(timer <= 0) {
				npcSpeechBubble.hide();
			}
		}

		if(isDragging) {
			// The dragged villager follows the pointer in world space, one unit below it, and its
			// Spine animation is advanced by hand with the frame time.
			Vector3 v = CameraControl.convertMousePositionToWorld(Input.mousePosition, -8.0f) + Vector3.down * 1.0f;
			
			route.add(v);
			
			dragger.transform.position = route.value();
			dragger.sAnim.Update(Time.deltaTime);
			
			//CheckOverlap.
			int b = getMouseSlotPos();
			// The glow changes only when the pointer reaches another slot; leaving every idle slot
			// turns off the last glow and resets preSlot.
			if(b < slotDisplays.Length) {
				if(preSlot != b) {
					if(preSlot > -1) {
						slotDisplays[preSlot].dragGlow.hide();
					}
					slotDisplays[b].dragGlow.show();
					preSlot = b;
				}
			} else if(preSlot > -1) {
				slotDisplays[preSlot].dragGlow.hide();
				preSlot = -1;
			}
			
			//Mouse up.
			if(Input.GetMouseButtonUp(0)) {
				// stopDrag clears isDragging before its first yield, so each drag handles only one
				// release.
				StartCoroutine(stopDrag());
			}
		}
	}
	#endregion

	#region updateInfo
	public void updateInfo() {
		updateToggleButton();
		patientList.updateInfo();
		updateNpcAction();
		
		
		//Offset the animation of the fire
		AnimatorStateInfo animatorInfo = fireAnimator.GetCurrentAnimatorStateInfo(0);
		// Restarts the current fire state at a random normalized time between 0 and 1.
		fireAnimator.Play(animatorInfo.fullPathHash, -1, Random.Range(0f, 1f));
	}

	private void updateNpcAction() {
		bool processing = false;
		bool collecting = false;
		bool justUnlock = false;
		// Each slot counts only toward the first state it matches, in the order unlocking,
		// processing, collecting.
		foreach(HealingShrineSlotDisplay display in this.slotDisplays) {
			if(display.isJustUnlocking()) {
				justUnlock = true;
			} else if (display.isProcessing()) {
				processing = true;
			} else if (display.isCollecting()) {
				collecting = true;
			}
		}
		
		// A new unlock plays the happy animation three times and then loops working if any slot is
		// processing, or idle if none is; without an unlock, processing beats collecting and
		// collecting beats idle.
		if(justUnlock) {
			npc.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "action_happy_01", false);
			npc.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "action_happy_01", false, 0.0f);
			npc.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "action_happy_01", false, 0.0f);
			if(processing) {
				npc.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "action_working_01", true, 0.0f);
			} else {
				npc.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle_village", true, 0.0f);
			}
		} else if(processing) {
			npc.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "action_working_01", true);
		} else if(collecting) {
			npc.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "action_happy_01", true);
		} else {
			npc.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle_village", true);
		}
	}

	/// <summary>
	/// Returns the first idle slot whose drop area contains the pointer, or slotDisplays.Length
	/// when there is none; with 4 slots and the pointer over idle slot 2 it returns 2, and over
	/// nothing it returns 4.
	/// </summary>
	private int getMouseSlotPos() {
		int total = slotDisplays.Length;
		for (int i = 0; i < total; ++i) {
			if (slotDisplays [i].isIdling () && dropAreaCollider [i].OverlapPoint (CameraControl.convertMousePositionToWorld (Input.mousePosition, 0f))) {
				total = i;
				break;
			}
		}
		
		return total;
	}

	private void updateToggleButton() {
		if(displayType == PeopleInfoDisplay.Type.Simple) {
			patientListUpBtn.show();
			patientListDownBtn.hide();
		} else {
			patientListUpBtn.hide();
			patientListDownBtn.show();
		}
	}
	#endregion

	#region Close
	public void close() {
		hide();
	}

	/// <summary>
	/// updateInfo runs before base.show, so the list, the toggle buttons and the NPC are current
	/// when the dialog appears.
	/// </summary>
	public override void show() {
		updateInfo();

		npc.GetComponent<Renderer>().enabled = true;
		npc.GetComponent<BoxCollider2D>().enabled = true;
		
		base.show();
	}

	public override void hide() {
		npc.GetComponent<Renderer>().enabled = false;
		npc.GetComponent<BoxCollider2D>().enabled = false;

		npcSpeechBubble.hide();
		patientListDownBtn.hide ();
		patientListUpBtn.hide ();

		hideAbilityInfo();
		
		base.hide();		
	}
	#endregion
	#endregion

	#region Animation
	/// <summary>
	/// Flips displayType and animates patientList.sizeAnimation over 0.2 seconds. Collapsing to
	/// Simple runs the tween first and switches the row type afterwards; expanding switches the
	/// type as the tween starts. The toggle buttons update when the tween ends, and the coroutine
	/// returns only once the trigger fires.
	/// </summary>
	public IEnumerator togglePatientListAnim() {
		float time = 0.2f;
		CCActionInterval moveAction = null;
		
		if(displayType == PeopleInfoDisplay.Type.Complete) {
			displayType = PeopleInfoDisplay.Type.Simple;
			
			moveAction = CCSequence.Create(
				CCEaseIn.Create(CCActionTween.Create(time, patientList.sizeAnimation, displayType, 0.0, 1.0), 2),
				CCCallFunc.Create(delegate() { patientList.setDisplayType(displayType); })
			);	
		} else {		
			displayType = PeopleInfoDisplay.Type.Complete;
			
			moveAction = CCSpawn.Create(
				CCCallFunc.Create(delegate() { patientList.setDisplayType(displayType); }),
				CCEaseOut.Create(CCActionTween.Create(time, patientList.sizeAnimation, displayType, 0.0, 1.0), 2)
			);
		}
		
		Trigger trigger = new Trigger();
		CocosAction.RunAction(this.gameObject, CCSequence.Create(
			moveAction,
			CCCallFunc.Create(updateToggleButton),
			CCCallFunc.Create(trigger.turnOn)
		));
		
		yield return StartCoroutine(trigger.wait());
	}
	#endregion

	#region Healing people
	/// <summary>
	/// Called by a list row when a drag starts; the dragger shows the same person hanging until
	/// release.
	/// </summary>
	public void startDrag(HealingShrineDisplay activatedDisplay) {
		this.activatedDisplay = activatedDisplay;

		//Info
		dragger.initialize(activatedDisplay.people, dbManager.tribeInfo.country, true);

		//Animation
		dragger.sAnim.state.SetAnimation(0, "hang_02", true);
		
		//Activate.
		dragger.gameObject.SetActive(true);

		route.clear();
		isDragging = true;
	}
	
	private IEnumerator stopDrag() {
		if(!isDragging) yield break;

		dragger.gameObject.SetActive (false);

		isDragging = false;
		bool isSuccess = false;
		int currentSlot = getMouseSlotPos();
		if(currentSlot < slotDisplays.Length) {
			HealingShrineSlotDisplay curSlotDisplay = slotDisplays[currentSlot];
			curSlotDisplay.dragGlow.hide();

			int resourceType = 1;
			int cost = curSlotDisplay.produceCost;
			int soulgemCost = dbManager.getSoulgemCost (cost);
			int ok = -1;
			// Neither enough coins nor enough gems offers the shop and heals nobody; too few coins
			// asks to pay the gem price instead, and reaching that branch already means soulGem >=
			// soulgemCost; otherwise coins are spent without asking.
			if((dbManager.tribeInfo.coin < cost) && (dbManager.tribeInfo.soulGem < soulgemCost)){
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString(new object[]{"dialogs", "notEnoughCoinNorSoulgem"}), soulgemCost, dbManager.tribeInfo.soulGem),(x) => {ok = x;}));
				if(ok == YesNoDialog.yes){
					houseDialogs.gotoShop.turnOn();
				}
			} else if (dbManager.tribeInfo.coin < cost) {
				yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString(new object[]{"dialogs", "healingShrine","confirmSpeedUpWithSoulgem"}),soulgemCost, (x) => {ok = x;}));
				if(ok == 1){
					// resourceType 2 marks a gem payment for both the local deduction and the
					// server request; 1 means coins.
					resourceType = 2;
					isSuccess = true;
				}
			} else {
				isSuccess = true;
			}

			//The exchanging of coin or souldgem is success.
			if(isSuccess){
				// Currency is deducted locally before the server call, and only gem payments count
				// toward the mission.
				if(resourceType == 1){
					dbManager.tribeInfo.coin -= cost;
				} else {
					dbManager.tribeInfo.soulGem -= soulgemCost;
					dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.limitedConsumeSoulgem, soulgemCost);
				}

				People people = dragger.data;
				ProduceData data = new ProduceData(curSlotDisplay.produceId, people.id, DatabaseManager.now);

				SystemDialog.showConnectingSplash(0.1f);
				yield return StartCoroutine(dbManager.startProduceResource(curSlotDisplay.produceId, data.peopleID, resourceType));
				SystemDialog.hideConnectingSplash();

				// The new record is stored under the slot's id and the slot is redrawn without
				// lock info; updateInfo then refreshes the list and the NPC.
				dbManager.tribeInfo.produceDataList.Add(curSlotDisplay.produceId, data);
				curSlotDisplay.setData (curSlotDisplay.produceId, data, people, null);
				updateInfo();	
			}
			
		}	
			
		// On a declined payment or a drop outside an idle slot, the villager hidden when the drag
		// began is shown again in its row.
		if(!isSuccess) {
			activatedDisplay.peopleInfo.showVillager();
		}
	}

	/*
	 * Return the peopleinfo that is related to the producedata
	 * */
	private People getHealingVillager(ProduceData d) {
		// Null data gives null; otherwise the first villager with a matching id, or null if there
		// is none.
		return d == null ? null : dbManager.tribeInfo.people.Find(delegate(People x) { return x.id == d.peopleID; });
	}
	#endregion

	#region People banish
	public void onBanish(int peopleID) {
		// Set before the trigger fires so that the banish handling reads this id.
		this.activatedPeopleID = peopleID;
		
		houseDialogs.banish.turnOn();
	}
	#endregion

	#region Profession info
	public void showProfessionInfo(People.Profession profession, Vector3 launchPosition) {
		// Shows the localized profession name 0.3 units above the touched icon; the flag lets
		// Update close it on the next release.
		abilityInfo.show(dbManager.localeString(new object[] {"profession", profession.ToString(), "name"}), launchPosition + Vector3.up * 0.3f);
		isAbilityInfoShowing = true;
	}
	
	public void hideAbilityInfo() {
		abilityInfo.hide();
		isAbilityInfoShowing = false;
	}
	#endregion

	#region Detail Info
	public void onDetailBtnPressed(int peopleID) {
		this.activatedPeopleID = peopleID;
		
		houseDialogs.showDetail.turnOn();
	}
	#endregion

	#region NPC
	public void npcTapped(GameObject go) {
		// Integer Random.Range excludes the upper bound, so the counter grows by 1 or 2.
		counter += Random.Range (1, 3);
		
		string[] context = dbManager.getGossipingGroup ("AIhint(HealingShrineDialog)", counter);
		npcSpeaks (context[0]);
	}

	/// <summary>
	/// A null or empty text hides the bubble at once; otherwise Update hides it after timer
	/// seconds, 2.5 by default.
	/// </summary>
	public void npcSpeaks(string text, float timer = 2.5f) {
		if(string.IsNullOrEmpty(text)) {
			npcSpeechBubble.hide();
		} else {
			npcSpeechContext.setText(text);
			npcSpeechBubble.show();
			this.timer = timer;
		}
	}
	#endregion
}
