/*
 * Runs the dialog for editing one soul bone set. It shows the set's slots, totals the set's stat
 * and set-piece bonuses, and lists backpack soul bones filtered by slot position and by name. From
 * here the player can rename the set, equip, unequip, enhance and sell. initialize wires the child
 * widgets' tap and press-end events to the methods here, and must run before open. open resets the
 * filters and selections for a set, then calls show, which fills every label through updateInfo.
 * Equip, unequip and enhance are handed to steps on dinoDialogs, and their results come back
 * through updateEquipSoulBoneResult and updateEnhanceResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoulBoneEditDialog : UIDialog
{
	/// <summary>
	/// Set in initialize from DatabaseManager.getRuntime(); the stat math, localized strings and
	/// backpack all come through it.
	/// </summary>
	DatabaseManager dbManager;
	/// <summary>
	/// Taken from the parent transform in initialize, so this dialog must sit under a DinoDialogs
	/// object; sell, back, equip and enhance actions are started through its members.
	/// </summary>
	DinoDialogs dinoDialogs;
	[Header("---- Soul Bone Set Component handlers --------------------------------")]
	public UIInputBox inputBox;
	public SoulBoneSetDisplay soulBoneSetDisplay;
	[Header("---- Soul Bone Set Info Component handlers --------------------------------")]
	public TextMeshEx atkTitle;
	public TextMeshEx atkLabel;
	public TextMeshEx chitTitle;
	public TextMeshEx chitLabel;
	public TextMeshEx chitdTitle;
	public TextMeshEx chitdLabel;
	public TextMeshEx hpTitle;
	public TextMeshEx hpLabel;
	public TextMeshEx defendTitle;
	public TextMeshEx defendLabel;
	public TextMeshEx cureTitle;
	public TextMeshEx cureLabel;
	public TextMeshEx powerballTitle;
	public TextMeshEx powerballLabel;
	public TextMeshEx[] soulBoneBonusLabel;
	[Header("---- Soul Bone List Component handlers --------------------------------")]
	public BackpackSoulBoneScrollAdder soulBoneScrollAdder;
	public SoulBoneSelectBubble soulBoneSelectBubble;
	[Header("---- Soul Bone List Position Filter Component handlers --------------------------------")]
	public UIIcon soulBonePositionFilterBar;
	public UIIcon[] soulBonePositionFilterIcons;
	public UIIcon[] soulBonePositionFilterSelectedIcons;
	public TextMesh[] soulBonePositionFilterTexts;
	[Header("---- Soul Bone Edit Component handlers --------------------------------")]
	public SoulBoneInfoBubble soulboneInfoBubble;
	public SoulBoneEnhanceDialog soulBoneEnhanceDialog;

	/// <summary>
	/// Name filter picked in the select bubble; open sets it to All, and showFilterAnim pushes it
	/// into soulBoneFilter once the bubble closes.
	/// </summary>
	SoulBoneName soulBoneNameFilter;
	/// <summary>
	/// 0 means no position filter. A positive value is a slot ID and is also used directly as an
	/// index into the filter icon and text arrays, which is why every loop over those arrays starts
	/// at 1.
	/// </summary>
	int soulBonePositionFilter;
	/// <summary>
	/// Three shared selection slots: a soul bone equipped in the set display, one picked from the
	/// backpack list, and the one that a pending equip or enhance acts on. The handlers below clear
	/// or replace them so that they match soulBonePositionFilter.
	/// </summary>
	public SoulBoneInfoObject selectedSoulBoneInSet;
	public SoulBoneInfoObject selectedSoulBoneInList;
	public SoulBoneInfoObject targetSoulBone;
	public SoulBoneSet soulBoneSet;
	/// <summary>
	/// Tracks the rename flow: unname after open, naming while the keyboard is up, check while the
	/// name is validated, then permit or unpermitted.
	/// </summary>
	namedSituation setNamedSituation;
	/// <summary>
	/// -1 means no empty slot is selected; otherwise it holds the slot ID of the empty slot tapped
	/// in the set display.
	/// </summary>
	public int selectedUnequipSoulBoneSlotID;
	public SoulBoneFilter soulBoneFilter = new SoulBoneFilter();
	
	/// <summary>
	/// Each control gets the same handler on both tap and press-end. Children that call back into
	/// this dialog receive this, and the dialog ends hidden until open is called.
	/// </summary>
	public override void initialize(){
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

		atkTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","ATK"}));
		chitTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","criticalHit"}));
		chitdTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","critivalHitDamage"}));
		hpTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","HP"}));
		defendTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","stableDefend"}));
		cureTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","cure"}));
		powerballTitle.setText(dbManager.localeString(new string[]{"dialogs","dinoList","focusEnergy"}));
		transform.Find("SellButton/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString(new string[]{"dialogs","soulBone","sell"}));
		transform.Find("TypeButton/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString(new string[]{"dialogs","soulBone","nameFilter"}));

		soulBoneSetDisplay.initialize(false,true,false);
		// Tapping a slot in the set display reports its slot ID to selectSoulBonePositionBySet.
		soulBoneSetDisplay.selectSoulBoneEvent += selectSoulBonePositionBySet;

		soulBoneScrollAdder.initializingAdder(this);
		soulBoneSelectBubble.initialize();

		soulboneInfoBubble.initialize(this);
		soulBoneEnhanceDialog.initialize(this);

		UIEventListener _e = transform.GetComponent<UIEventListener>();
		// Taps on the dialog background and on the set display clear every selection through
		// diselect.
		_e.OnTapDelegateList += diselect;
		_e.OnPressEndDelegateList += diselect;

		_e = soulBoneSetDisplay.GetComponent<UIEventListener>();
		_e.OnTapDelegateList += diselect;
		_e.OnPressEndDelegateList += diselect;

		_e = transform.Find("SoulBoneSetName").GetComponent<UIEventListener>();
		_e.OnTapDelegateList += inputBox.startInput;
		_e.OnPressEndDelegateList += inputBox.startInput;

		// Index 0 is skipped; each icon from 1 up carries its position as UIIcon.id, which
		// selectSoulBonePositionByBar reads.
		for (int i = 1; i < soulBonePositionFilterIcons.Length; i++)	{
			_e = soulBonePositionFilterIcons[i].GetComponent<UIEventListener>();
			_e.OnTapDelegateList += selectSoulBonePositionByBar;
			_e.OnPressEndDelegateList += selectSoulBonePositionByBar;
		}

		_e = transform.Find("SellButton").GetComponent<UIEventListener>();
		_e.OnTapDelegateList += dinoDialogs.sellSoulBone.turnOn;
		_e.OnPressEndDelegateList += dinoDialogs.sellSoulBone.turnOn;

		_e = transform.Find("TypeButton").GetComponent<UIEventListener>();
		_e.OnTapDelegateList += showFilter;
		_e.OnPressEndDelegateList += showFilter;

		_e = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		_e.OnTapDelegateList += dinoDialogs.back.turnOn;
		_e.OnPressEndDelegateList += dinoDialogs.back.turnOn;

		_e = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		_e.OnTapDelegateList += dinoDialogs.goBackToArenaZoo.turnOn;
		_e.OnPressEndDelegateList += dinoDialogs.goBackToArenaZoo.turnOn;
		
		hide();
	}

	// Update is called once per frame
	void Update () {
		// While the keyboard is up the state is naming. On the first frame after input ends, the
		// check coroutine starts; for a set id that is not negative, it sets the state to check as
		// its first step, so the next frame does not start it again.
		if(!isHiding()){
			if(inputBox.inputing){
				setNamedSituation = namedSituation.naming;
			}else if(!inputBox.inputing && setNamedSituation == namedSituation.naming){
				StartCoroutine(checkSoulBoneSetName());
			}
		}
	}

	/// <summary>
	/// The set must be assigned before show, because show calls updateInfo, which reads it.
	/// </summary>
	public void open(bool animated, SoulBoneSet soulBoneSet){
		this.soulBoneSet = soulBoneSet;
		soulBoneNameFilter = SoulBoneName.All;
		selectedSoulBoneInSet = null;
		selectedSoulBoneInList = null;
		selectedUnequipSoulBoneSlotID = -1;
		// The filter is reset first and then given addEquipped(2) before the position filter is
		// cleared below.
		soulBoneFilter.resetFilter();
		soulBoneFilter.addEquipped( 2 );
		resetSoulBonePostionFilter();

		setNamedSituation = namedSituation.unname;

		inputBox.keyBoardType = TouchScreenKeyboardType.Default;

		show();
		if(animated){
			// Only the animated open adds the bounce effect and plays the sound.
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject,"SE_Fuse",0.5f);
		}
	}
	
	/// <summary>
	/// Refreshes the slot display, stat labels, backpack list and input box text from soulBoneSet.
	/// show calls it, and so do the equip and enhance result handlers.
	/// </summary>
	public void updateInfo(){
		soulBoneSetDisplay.setItem(soulBoneSet,false);
		setSoulBoneSetInfo();
		soulBoneScrollAdder.updateInfo();
		inputBox.content = soulBoneSet.name;
	}

	void setSoulBoneSetInfo(){
		// With a dino attached, ATK and HP add the flat bonus plus the percent of the dino's base
		// stat: a flat 20, base 300 and percent 0.1 give 20 + 300 * 0.1 = "+50". If the dino or
		// its static data is not found, these three labels keep their previous text.
		if( soulBoneSet.dinoID > 0 ){
			DinoDynamicInfoObject _dino = dbManager.tribeInfo.dinos.Find(x => x.id == soulBoneSet.dinoID);
			DinoStaticInfoObject _dinoStatic = null;
			if(_dino != null){
				_dinoStatic = dbManager.dinoSettings[_dino.staticDataID];
			}
			if( _dinoStatic != null ){
				float _value1 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableATk, soulBoneSet, dbManager.tribeInfo, dbManager);
				float _value2 = Dino.getAtkWithoutBonus (_dino, _dinoStatic, dbManager, dbManager.tribeInfo, dbManager.guildSummary);
				float _value3 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentATK, soulBoneSet, dbManager.tribeInfo, dbManager);
				atkLabel.setText("+" + Mathf.FloorToInt( _value1 + _value2 * _value3) );

				_value1 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableHP, soulBoneSet, dbManager.tribeInfo, dbManager);
				_value2 = Dino.getMaxHPWithoutBonus (_dino, _dinoStatic, dbManager, dbManager.tribeInfo, dbManager.guildSummary);
				_value3 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentHP, soulBoneSet, dbManager.tribeInfo, dbManager);
				hpLabel.setText("+" + Mathf.FloorToInt( _value1 + _value2 * _value3) );

				_value1 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableDefend, soulBoneSet, dbManager.tribeInfo, dbManager);
				_value2 = _dinoStatic.defense;
				_value3 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentDefend, soulBoneSet, dbManager.tribeInfo, dbManager);
				// Like ATK and HP, the percent scales the static defense plus the flat bonus, which
				// adds on top. For example, 10 + (10 + 50) * 0.1 gives "+16".
				defendLabel.setText("+" + Mathf.FloorToInt( _value1 + (_value1 + _value2) * _value3) );
			}
		}else{
			// Without a dino, the flat bonus is scaled by one plus the percent: a flat 20 with 0.1
			// gives 20 * 1.1 = "+22".
			float _value1 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableATk, soulBoneSet, dbManager.tribeInfo, dbManager);
			float _value2 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentATK, soulBoneSet, dbManager.tribeInfo, dbManager);
			atkLabel.setText("+" + Mathf.FloorToInt( _value1 * (1 + _value2) ));
			
			_value1 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableHP, soulBoneSet, dbManager.tribeInfo, dbManager);
			_value2 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentHP, soulBoneSet, dbManager.tribeInfo, dbManager);
			hpLabel.setText("+" + Mathf.FloorToInt( _value1 * (1 + _value2)) );
			
			_value1 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.stableDefend, soulBoneSet, dbManager.tribeInfo, dbManager);
			_value2 = SoulBoneSet.getValueForSoulBoneType(SoulBoneType.percentDefend, soulBoneSet, dbManager.tribeInfo, dbManager);
			defendLabel.setText("+" + Mathf.FloorToInt( _value1 * (1 + _value2)));
		}

		// These bonuses are fractions shown floored as percentages, so 0.125 becomes "+12%".
		// focusEnergy is printed unrounded, with a leading minus and an "s".
		chitLabel.setText("+"+Mathf.FloorToInt(SoulBoneSet.getValueForSoulBoneType(SoulBoneType.criticalHit, soulBoneSet, dbManager.tribeInfo, dbManager)*100)+"%");
		chitdLabel.setText("+"+Mathf.FloorToInt(SoulBoneSet.getValueForSoulBoneType(SoulBoneType.critivalHitDamage, soulBoneSet, dbManager.tribeInfo, dbManager)*100)+"%");
		cureLabel.setText("+"+Mathf.FloorToInt(SoulBoneSet.getValueForSoulBoneType(SoulBoneType.cure, soulBoneSet, dbManager.tribeInfo, dbManager)*100)+"%");
		powerballLabel.setText("-"+SoulBoneSet.getValueForSoulBoneType(SoulBoneType.focusEnergy, soulBoneSet, dbManager.tribeInfo, dbManager)+"s");

		
		// Set bonuses come from how many pieces of each soul bone name are in the set. A count of
		// 2 or 3 adds the 2-part line, and a count of 4 or more adds both lines; 5 pieces, for
		// example, give two lines.
		Dictionary<SoulBoneName,int> _soulBoneKindCount = new Dictionary<SoulBoneName, int>();
		_soulBoneKindCount = soulBoneSet.getSoulBoneKindCount();
		List<string> soulBoneBonusContent = new List<string>();
		foreach (KeyValuePair<SoulBoneName,int> kind in _soulBoneKindCount){
			if(kind.Value>=2){
				soulBoneBonusContent.Add(dbManager.localeString(new string[]{"dialogs","soulBone","2parts"})+SoulBoneInfoObject.getSoulBoneBonusDescription(kind.Key,2));
			}
			if(kind.Value>=4){
				soulBoneBonusContent.Add(dbManager.localeString(new string[]{"dialogs","soulBone","4parts"})+SoulBoneInfoObject.getSoulBoneBonusDescription(kind.Key,4));
			}
		}

		// Shortest text first. List.Sort is not stable, so the order of lines with equal length is
		// not fixed.
		soulBoneBonusContent.Sort(delegate(string x, string y){ 
			return x.Length.CompareTo(y.Length);
		});
	
		// Lines beyond the label count are dropped, and unused labels are cleared to empty.
		for(int i=0; i<soulBoneBonusLabel.Length; i++){
			if(i<soulBoneBonusContent.Count){
				soulBoneBonusLabel[i].setText(soulBoneBonusContent[i]);
			}else{
				soulBoneBonusLabel[i].setText(string.Empty);
			}

			// Each label after the first is placed below the previous one by that label's text
			// height plus a 0.05 gap, so multi-line entries push the rest down. Label 0 keeps its
			// own position.
			if(i!=0){
				float _height = soulBoneBonusLabel[i-1].getTextHeight();
				soulBoneBonusLabel[i].transform.localPosition = soulBoneBonusLabel[i-1].transform.localPosition + new Vector3(0f, -(_height+0.05f),0f);
			}
		}
	}

	/// <summary>
	/// Sets with a negative id return at once, leaving the name unchanged.
	/// </summary>
	IEnumerator checkSoulBoneSetName (){
		if(soulBoneSet.id < 0){
			yield break;
		}
		setNamedSituation = namedSituation.check;
		// The old name is kept so that a rejected entry can be written back into the input box.
		string name = soulBoneSet.name;
		string setContent = inputBox.content;
		setContent = setContent.Trim();
		if(!WordFilter.isValid(setContent)){//檢查違禁字
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString(new string[]{"dialogs","invalidWord"}), string.Empty));
			inputBox.content = name;
			setNamedSituation = namedSituation.unpermitted;
			yield break;
		}
		// This runs after the word check, on the trimmed text, so an entry of only spaces ends
		// here.
		if(string.IsNullOrEmpty(setContent)){
			yield return StartCoroutine( SystemDialog.confirmDialog(dbManager.localeString(new string[]{"dialogs","createGuild","bandAndTagNameNullOrEmpty"}),string.Empty) );
			inputBox.content = name;
			setNamedSituation = namedSituation.unpermitted;
			yield break;
		}
		// The local name is changed before the server call. The request is sent whenever both
		// checks pass, even when the trimmed text equals the current name.
		setNamedSituation = namedSituation.permit;
		soulBoneSet.name = setContent;
		// change set name.
		SystemDialog.showConnectingSplash(0f);
		yield return StartCoroutine(dbManager.renameSoulBoneSet(soulBoneSet.id,setContent));
		SystemDialog.hideConnectingSplash();
	}

	/// <summary>
	/// updateInfo runs before base.show so the labels are filled when the dialog appears.
	/// </summary>
	public override void show(){
		updateInfo();
		for(int i = 1; i < soulBonePositionFilterIcons.Length; i++) soulBonePositionFilterIcons[i].show();
		base.show();
	}

	/// <summary>
	/// Also closes the filter bar, both bubbles and the enhance dialog, so nothing stays open over
	/// a hidden dialog.
	/// </summary>
	public override void hide(){
		soulBonePositionFilterBar.hide();
		soulBoneSelectBubble.hide();
		soulboneInfoBubble.hide();
		soulBoneEnhanceDialog.hide();
		base.hide();
	}

	/// <summary>
	/// isAdd false selects data from the list: the previously selected list item is visually
	/// deselected, then data is looked up in the backpack by reference. If it is not there, the
	/// list selection ends up null. isAdd true only clears the list selection.
	/// </summary>
	public void selectSoulBone(SoulBoneInfoObject data, bool isAdd){
		if(!isAdd){
			if(selectedSoulBoneInList != null && soulBoneScrollAdder.items.Find(x=>x.GetComponent<SoulBoneDisplay>().data == selectedSoulBoneInList) != null){
				SoulBoneDisplay _preDisplay = soulBoneScrollAdder.items.Find(x=>x.GetComponent<SoulBoneDisplay>().data == selectedSoulBoneInList).GetComponent<SoulBoneDisplay>();
				if(_preDisplay != null){
					_preDisplay.diselectCurrentSoulBone();
				}
				
			}
			selectedSoulBoneInList = null;	
			selectedSoulBoneInList = dbManager.tribeInfo.soulBoneBackPack.Find(x=>x == data);
		}else{
			selectedSoulBoneInList = null;
		}
		
		if(selectedSoulBoneInList != null){
			soulboneInfoBubble.show();
		}else{
			soulboneInfoBubble.hide();
		}
	}

	public void selectSoulBonePositionBySet (int slotID){
		// Clears the current icon highlight first; when no position is active, this resets every
		// icon instead.
		hideSelectedSoulBonePositionIcon();
		// Tapping the slot that is already selected, whether it is an equipped bone's slot or the
		// same empty slot, toggles off the set selection and the position filter.
		if( slotID == selectedUnequipSoulBoneSlotID || (selectedSoulBoneInSet != null && slotID == selectedSoulBoneInSet.slotID) ){
			soulBonePositionFilter = 0;
			selectedSoulBoneInSet = null;
			selectedUnequipSoulBoneSlotID = -1;
		}else{
			// An equipped bone (soulBoneID above 0) in the tapped slot becomes the set selection;
			// otherwise the slot is recorded as an empty slot.
			if(soulBoneSetDisplay.selectedSoulBone != null && soulBoneSetDisplay.selectedSoulBone.soulBoneID >0){
				selectedSoulBoneInSet = soulBoneSetDisplay.selectedSoulBone;
				selectedUnequipSoulBoneSlotID = -1;
			}else{
				selectedSoulBoneInSet = null;
				selectedUnequipSoulBoneSlotID = slotID;
			}
			soulBonePositionFilter = slotID;
			showSelectedSoulBonePositionIcon();
		}

		// A list selection that no longer matches the position is dropped, so a bone from another
		// slot cannot stay selected against this filter.
		if( selectedSoulBoneInList != null && selectedSoulBoneInList.slotID != soulBonePositionFilter ){
			selectedSoulBoneInList = null;
		}
		soulBoneFilter.add(soulBonePositionFilter);
		soulBoneScrollAdder.updateInfo();

		// The info bubble follows only the set selection here; an empty slot hides it.
		if(selectedSoulBoneInSet != null){
			soulboneInfoBubble.show();
		}else{
			soulboneInfoBubble.hide();
		}
	}

	/// <summary>
	/// Tapping the active position icon clears the filter to 0, and tapping another one switches to
	/// it. Set, empty-slot and list selections that do not match the new position are then cleared,
	/// and the bubble is always hidden.
	/// </summary>
	public void selectSoulBonePositionByBar (GameObject go){
		if(soulBonePositionFilter>0){
			hideSelectedSoulBonePositionIcon();
			int _id = go.GetComponent<UIIcon>().id;
			if(soulBonePositionFilter == _id){
				soulBonePositionFilter = 0;
			}else{
				soulBonePositionFilter = _id;
				showSelectedSoulBonePositionIcon();
			}

		}else{
			int _id = go.GetComponent<UIIcon>().id;
			soulBonePositionFilter = _id;
			showSelectedSoulBonePositionIcon();
		}
		
		if(selectedSoulBoneInSet != null && selectedSoulBoneInSet.slotID != soulBonePositionFilter){
			soulBoneSetDisplay.diselectSoulBone(selectedSoulBoneInSet);
			selectedSoulBoneInSet = null;
		}
		if(soulBoneSetDisplay.selectedUnequipSlotID != soulBonePositionFilter){
			soulBoneSetDisplay.disselectUnequipSlot();
			selectedUnequipSoulBoneSlotID = -1;
		}
		if( selectedSoulBoneInList != null && selectedSoulBoneInList.slotID != soulBonePositionFilter ){
			selectedSoulBoneInList = null;
		}
		soulBoneFilter.add(soulBonePositionFilter);
		soulBoneScrollAdder.updateInfo();
		soulboneInfoBubble.hide();
	}

	void showSelectedSoulBonePositionIcon(){
		// Only positive positions have an icon; soulBonePositionFilter must be within the icon and
		// text arrays.
		if(soulBonePositionFilter > 0){
			soulBonePositionFilterSelectedIcons [soulBonePositionFilter].show ();
			soulBonePositionFilterTexts[soulBonePositionFilter].color = setSoulBonePositionFilterTextColor(true);
		}
	}

	void hideSelectedSoulBonePositionIcon(){
		if(soulBonePositionFilter > 0){
			soulBonePositionFilterSelectedIcons [soulBonePositionFilter].hide ();
			soulBonePositionFilterTexts[soulBonePositionFilter].color = setSoulBonePositionFilterTextColor(false);
		}else{
			// With no active position there is no single icon to clear, so every icon is reset.
			resetSoulBonePostionFilter();
		}
	}

	void resetSoulBonePostionFilter (){
		soulBonePositionFilter = 0;
		for(int i = 1; i < soulBonePositionFilterSelectedIcons.Length; i++){
			soulBonePositionFilterSelectedIcons [i].hide ();
			soulBonePositionFilterTexts[i].color = setSoulBonePositionFilterTextColor(false);
		}
	}

	/// <summary>
	/// Returns one fixed color for a selected position and a grey for an unselected one.
	/// </summary>
	Color setSoulBonePositionFilterTextColor(bool isSelected = false){
		Color _color;
		if(isSelected){
			_color = new Color(0.1764706f,1,0.6431373f);
		}else{
			_color = new Color(0.52156866f,0.52156866f,0.52156866f);
		}
		return _color;
	}

	void showFilter (GameObject go){
		soulboneInfoBubble.hide();
		StartCoroutine(showFilterAnim());
		// The camera filter is placed just behind the select bubble's depth while the bubble is
		// open.
		CameraControl.getRuntime().showFilter(soulBoneSelectBubble.transform.position.z+0.1f);
	}

	IEnumerator showFilterAnim(){
		// Waits until the bubble closes; its callback stores the chosen name.
		yield return StartCoroutine (soulBoneSelectBubble.open (soulBoneNameFilter, delegate(SoulBoneName selected) {
			soulBoneNameFilter = selected;
		}));
		// The name filter is replaced, not added to, so only one name, or All, applies at a time.
		soulBoneFilter.resetNameFilter();
		soulBoneFilter.add(new SoulBoneName[]{soulBoneNameFilter});
		soulBoneScrollAdder.updateInfo();
		CameraControl.getRuntime().showFilter(-5);
	}

	/// <summary>
	/// Stores the target for the enhance dialog and for updateEnhanceResultAnim, then raises the
	/// camera filter behind that dialog.
	/// </summary>
	public void enhance (SoulBoneInfoObject targetSoulBone){
		soulboneInfoBubble.hide();
		this.targetSoulBone = targetSoulBone;
		StartCoroutine(enhanceAnim());
		CameraControl.getRuntime().showFilter(soulBoneEnhanceDialog.transform.position.z+0.1f);
	}

	IEnumerator enhanceAnim(){
		// When the enhance dialog closes, the camera filter is moved back and the info bubble is
		// shown again.
		yield return StartCoroutine (soulBoneEnhanceDialog.open (targetSoulBone));
		CameraControl.getRuntime().showFilter(-5);
		soulboneInfoBubble.show();
	}

	/// <summary>
	/// The enhance itself is run by the dinoDialogs.enhance step, which reports back through
	/// updateEnhanceResult.
	/// </summary>
	public void startEnhance(){
		dinoDialogs.enhance.turnOn();
	}

	public void updateEnhanceResult(SoulBoneInfoObject enhancedSoulBone){
		StartCoroutine(updateEnhanceResultAnim(enhancedSoulBone));
	}

	IEnumerator updateEnhanceResultAnim(SoulBoneInfoObject enhancedSoulBone){
		yield return StartCoroutine (soulBoneEnhanceDialog.enhanceAnim(enhancedSoulBone));
		// Every backpack entry whose soulBoneID matches the target is replaced by the enhanced
		// object. setSoulBoneInfos is then given the updated backpack before updateInfo redraws.
		for (int i = 0; i < dbManager.tribeInfo.soulBoneBackPack.Count; i++){
			if(dbManager.tribeInfo.soulBoneBackPack[i].soulBoneID == targetSoulBone.soulBoneID){
				dbManager.tribeInfo.soulBoneBackPack[i] = enhancedSoulBone;
			}
		}
		soulBoneSet.setSoulBoneInfos(dbManager.tribeInfo.soulBoneBackPack);
		updateInfo();
		targetSoulBone = enhancedSoulBone;
		// The selection is restored to the set or to the list, depending on whether the enhanced
		// bone is equipped.
		if( enhancedSoulBone.isEquipped){
			selectedSoulBoneInSet = enhancedSoulBone;
		}else{
			selectedSoulBoneInList = enhancedSoulBone;
		}

		if( selectedSoulBoneInSet != null && selectedSoulBoneInSet.soulBoneID > 0){
			// Slot displays are indexed by slotID - 1, so slot IDs start at 1; for example, slot 3
			// is soulBoneDisplays[2].
			soulBoneSetDisplay.soulBoneDisplays[enhancedSoulBone.slotID-1].selectSoulBone();
		}
	}

	public void equipSoulBone(SoulBoneInfoObject targetSoulBone){
		soulboneInfoBubble.hide();
		this.targetSoulBone = targetSoulBone;
		// Picks the equip or the disequip step by the target's isEquipped; that step reads
		// targetSoulBone from here.
		if( !targetSoulBone.isEquipped ){
			dinoDialogs.equipSoulBone.turnOn();
		}else{
			dinoDialogs.disequipSoulBone.turnOn();
		}
	}

	/// <summary>
	/// The position is read before the selections are cleared: from the list selection after an
	/// equip, and from the set selection after an unequip, so that one must be non-null. After the
	/// refresh, that slot is selected again: the equipped bone after an equip, or the emptied
	/// slot's collider after an unequip, both at index positionID - 1.
	/// </summary>
	public void updateEquipSoulBoneResult (bool isEquipped){
		int positionID = 0;
		if(isEquipped){
			soulBoneSetDisplay.diselectSoulBone(selectedSoulBoneInSet);
			soulBoneSetDisplay.disselectUnequipSlot();
			positionID = selectedSoulBoneInList.slotID;
		}else{
			soulBoneSetDisplay.diselectSoulBone(selectedSoulBoneInSet);
			soulBoneSetDisplay.disselectUnequipSlot();
			positionID = selectedSoulBoneInSet.slotID; 
		}

		selectedSoulBoneInSet = null;
		selectedSoulBoneInList = null;
		selectedUnequipSoulBoneSlotID = -1;
		targetSoulBone = null;
		updateInfo();
		if(isEquipped){
			soulBoneSetDisplay.soulBoneDisplays[positionID-1].selectCurrentSoulBone(this.gameObject);
		}else{
			soulBoneSetDisplay.selectUnequipSlot(soulBoneSetDisplay.unequipSlotsColliders[positionID-1].gameObject);
		}
	}

	/// <summary>
	/// Clears each kind of selection that is present and hides the bubble; the position filter is
	/// left as it is.
	/// </summary>
	void diselect (GameObject go){
		if( selectedSoulBoneInSet != null && selectedSoulBoneInSet.soulBoneID > 0){
			soulBoneSetDisplay.diselectSoulBone(selectedSoulBoneInSet);
			selectedSoulBoneInSet = null;
		}
		if( selectedUnequipSoulBoneSlotID > 0){
			soulBoneSetDisplay.disselectUnequipSlot();
			selectedUnequipSoulBoneSlotID = -1;
		}
		if( selectedSoulBoneInList != null && selectedSoulBoneInList.soulBoneID > 0){
			// The list item is found among the scroll items by data reference; if it has scrolled
			// out or is filtered away, only the field is cleared.
			Transform _transform = soulBoneScrollAdder.items.Find(x=>x.GetComponent<SoulBoneDisplay>().data == selectedSoulBoneInList);
			SoulBoneDisplay _soulBoneDisplay = _transform!=null? _transform.GetComponent<SoulBoneDisplay>() : null;
			if(_soulBoneDisplay != null){
				_soulBoneDisplay.diselectCurrentSoulBone();
			}
			selectedSoulBoneInList = null;
		}
		soulboneInfoBubble.hide();
	}
}
