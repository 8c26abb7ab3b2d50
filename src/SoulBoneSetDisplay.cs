/*
 * Shows one soul bone set as a tile: a locked background and lock icon when the set's id is zero
 * or less, otherwise one SoulBoneDisplay per slot, a tap target on each empty slot and an icon for
 * the equipped dino when it is found. initialize must run first. It caches the database and wires
 * taps on this object to ChooseSet. When soul bones are selectable it also wires each slot display
 * to selectSoulBone and, for sets that are not selectable, the empty-slot colliders to
 * selectUnequipSlot. Those two handlers share the selection state, and picking a filled slot or an
 * empty one clears the other.
 */
using UnityEngine;

public class SoulBoneSetDisplay : UIIcon
{
	//Handler, manage all soul bone display of the set
	[Header("---- Soul Bone Set Component handlers --------------------------------")]
	public SpriteRenderer backGround;
	public UIIcon soulBones;
	/// <summary>
	/// updateInfo indexes this array, data.soulBones and unequipSlotsColliders with the same index,
	/// so they must line up slot for slot. Slot ids are 1-based, so slot N sits at index N-1.
	/// </summary>
	public SoulBoneDisplay[] soulBoneDisplays;
	/// <summary>
	/// Tap targets shown only over empty slots of an obtained set. Each one's UIIcon id is the
	/// 1-based slot number that selectUnequipSlot reads.
	/// </summary>
	public UIIcon[] unequipSlotsColliders;
	/// <summary>
	/// Highlight for the chosen empty slot, shown at index selectedUnequipSlotID-1.
	/// </summary>
	public UIIcon[] unequipSlots;
	public UIIcon chooseFrame;
	public UIIcon lockIcon;
	public UIIcon equippedDinoInfo;
	public SpriteRenderer dinoIcon;

	[Header("----  Sprite resources --------------------------------")]
	public Sprite setOpenedBackground;
	public Sprite setLockedBackground;

	//Data
	public SoulBoneSet data;

	//State param
	public bool isSoulBoneSetOptional;
	public bool isOpened;
	public bool isSelected;

	//Slected info
	public SoulBoneDisplay selectedSoulBoneDisplay;
	public SoulBoneInfoObject selectedSoulBone;
	/// <summary>
	/// 1-based id of the highlighted empty slot. Any value of zero or less, usually -1, means none
	/// is highlighted.
	/// </summary>
	public int selectedUnequipSlotID;

	//Db
	private DatabaseManager dbManager;

	//Event
	public delegate void selectDelegate(SoulBoneSet data,bool isSelected,bool isOpened);
	/// <summary>
	/// ChooseSet calls this without a null check, so it must be assigned before a selectable set is
	/// tapped.
	/// </summary>
	public selectDelegate selectedEvent;

	public delegate void selectedSoulBoneDelegate(int slotID);
	/// <summary>
	/// Receives the 1-based slot id after either selection handler runs. It may be null.
	/// </summary>
	public selectedSoulBoneDelegate selectSoulBoneEvent;

	//Setup
	public void initialize(bool isSoulBoneSetOptional,bool isSoulBoneOptional = true,bool showDisplayInfo = true){
		dbManager = DatabaseManager.getRuntime ();

		this.isSoulBoneSetOptional = isSoulBoneSetOptional;

		for (int i = 0; i < soulBoneDisplays.Length; i++) {
			soulBoneDisplays[i].initialize(isSoulBoneOptional,showDisplayInfo);
		}

		UIEventListener eventListener = transform.GetComponent<UIEventListener> ();
		eventListener.OnTapDelegateList += ChooseSet;
		eventListener.OnPressEndDelegateList += ChooseSet;

		// Slot-level wiring only happens when individual soul bones can be picked.
		if (isSoulBoneOptional) {
			for (int i = 0; i < soulBoneDisplays.Length; i++) {
				// The null check keeps a repeated initialize from adding selectSoulBone to the
				// same display twice.
				if(soulBoneDisplays[i].selectEvent == null) soulBoneDisplays[i].selectEvent += selectSoulBone;
			}

			// Empty-slot taps are wired only when the set itself can't be chosen as a whole.
			if(!isSoulBoneSetOptional)
			{
				for(int i = 0; i<unequipSlotsColliders.Length;i++){
					eventListener = unequipSlotsColliders[i].transform.GetComponent<UIEventListener>();
					eventListener.OnTapDelegateList += selectUnequipSlot;
					eventListener.OnPressEndDelegateList += selectUnequipSlot;
				}
			}
		}
		
		// Starts hidden; open or show fills in the data.
		hide ();
	}

//Private functions
	private void updateInfo(){
		// An id of zero or less marks a set that was not obtained. Every slot, highlight, collider
		// and the dino info are hidden, and the locked background is shown.
		if(data.id <= 0){
			//The set was not obtained
			for(int i = 0; i<soulBoneDisplays.Length;i++){
				soulBoneDisplays[i].hide();
			}

			backGround.sprite = setLockedBackground;
			lockIcon.show();

			isOpened = false;

			for(int i=0;i<unequipSlots.Length;i++){
				unequipSlots[i].hide();
				unequipSlotsColliders[i].hide();
			}

			equippedDinoInfo.hide();
		}
		else{
			for(int i = 0; i<soulBoneDisplays.Length;i++){
				// A soulBoneID of zero or less marks an empty slot. Its collider is shown so the
				// slot can be tapped.
				if(data.soulBones[i].soulBoneID <= 0){
					soulBoneDisplays[i].hide();
					unequipSlotsColliders[i].show();
				}else{
					soulBoneDisplays[i].setItem(data.soulBones[i]);
					soulBoneDisplays[i].show();
					unequipSlotsColliders[i].hide();
				}
			}

			backGround.sprite = setOpenedBackground;
			lockIcon.hide();

			// Empty-slot highlights are hidden on every refresh.
			for(int i=0;i<unequipSlots.Length;i++){
				unequipSlots[i].hide();
			}

			isOpened = true;

			// The icon appears only when a tribe dino with data.dinoID exists and its staticDataID
			// lies in 501..900. The skin is padded to five digits, so skin 12 loads
			// "Dino/Icons/DinoPick_No00012".
			DinoDynamicInfoObject equippedDino = dbManager.tribeInfo.dinos.Find(x => x.id == data.dinoID);
			if(equippedDino!=null && equippedDino.staticDataID>500 && equippedDino.staticDataID<=900)
			{
				dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + equippedDino.curSkin.ToString("00000"));
				equippedDinoInfo.show();
			}else{
				equippedDinoInfo.hide();
			}

		}

		if (isSelected) {
			chooseFrame.show ();
		} else {
			chooseFrame.hide ();
		}
	}

//Public functions
	public void setItem(SoulBoneSet data, bool isSelected = false){
		this.data = data;
		this.isSelected = isSelected;
		updateInfo ();
	}

	/// <summary>
	/// Clears both kinds of slot selection before showing, so a reopened set starts unselected.
	/// </summary>
	public void open(){
		isSelected = false;
		selectedSoulBone = null;
		selectedUnequipSlotID = -1;
		show ();
	}

	public override void show ()
	{
		// The children are brought up to date before the root becomes visible.
		updateInfo ();
		base.show ();
	}
	
	public override void hide ()
	{
		soulBones.hide ();
		for (int i = 0; i < unequipSlots.Length; i++) {
			unequipSlots[i].hide ();
			unequipSlotsColliders[i].hide ();
		}
		chooseFrame.hide ();
		lockIcon.hide ();
		equippedDinoInfo.hide ();
		base.hide ();
	}

//Event handler

	public void ChooseSet(GameObject go){

		// Sets that aren't selectable ignore taps.
		if(!isSoulBoneSetOptional) return;

		// The listener gets the flag from before the toggle, so isSelected true here means this
		// tap deselects the set.
		selectedEvent (data, isSelected, isOpened);

		if (!isSelected) {
			chooseFrame.show ();
		} else {
			chooseFrame.hide ();
		}

		this.isSelected = !this.isSelected;
	}

	public void diselectCurrentSet(){
		this.isSelected = false;
		chooseFrame.hide ();
	}

	/// <summary>
	/// With a soul bone already chosen, isAdded false swaps the selection to data: it deselects the
	/// old display and clears any empty-slot highlight. isAdded true clears the selection. With
	/// nothing chosen, data is adopted and any empty-slot highlight is cleared. In every case the
	/// event gets data.slotID.
	/// </summary>
	public void selectSoulBone(SoulBoneInfoObject data, bool isAdded){
		if (selectedSoulBone!=null) {
			if(!isAdded)
			{
				if(selectedSoulBone != null && selectedSoulBone.slotID>0){
					soulBoneDisplays[selectedSoulBone.slotID-1].diselectCurrentSoulBone();
				}
				if(selectedUnequipSlotID>0)
				{
					unequipSlots[selectedUnequipSlotID-1].hide();
					selectedUnequipSlotID = -1;
				}
				selectedSoulBone = data;
			}
			else{
				selectedSoulBone = null;
			}
		}
		else{
			if(selectedUnequipSlotID>0)
			{
				unequipSlots[selectedUnequipSlotID-1].hide();
				selectedUnequipSlotID = -1;
			}
			selectedSoulBone = data;
		}

		if (selectSoulBoneEvent != null) {
			selectSoulBoneEvent(data.slotID);
		}
	}

	/// <summary>
	/// Ignores null and non-positive slot ids. The display is deselected even when data isn't the
	/// current selection.
	/// </summary>
	public void diselectSoulBone(SoulBoneInfoObject data){
		if (data == null || data.slotID <= 0) {
			return;
		}

		soulBoneDisplays[data.slotID-1].diselectCurrentSoulBone();

		if ( data == selectedSoulBone) {
			selectedSoulBone = null;
		}
	}

	/// <summary>
	/// The tapped collider's UIIcon id is the 1-based slot. Tapping the highlighted slot again
	/// turns it off, and tapping another moves the highlight. Any chosen filled soul bone is
	/// deselected either way. The event still fires with the tapped id after a toggle-off.
	/// </summary>
	public void selectUnequipSlot(GameObject go){
		if(selectedUnequipSlotID>0)
		{
			if(selectedUnequipSlotID == go.GetComponent<UIIcon>().id){
				unequipSlots[selectedUnequipSlotID-1].hide();
				selectedUnequipSlotID = -1;
			}else{
				unequipSlots[selectedUnequipSlotID-1].hide();
				selectedUnequipSlotID = go.GetComponent<UIIcon>().id;
				unequipSlots[selectedUnequipSlotID-1].show();
			}

			if(selectedSoulBone != null && selectedSoulBone.soulBoneID>0){
				soulBoneDisplays[selectedSoulBone.slotID-1].diselectCurrentSoulBone();
				selectedSoulBone = null;
			}
		}
		else{
			if(selectedSoulBone != null && selectedSoulBone.soulBoneID>0){
				soulBoneDisplays[selectedSoulBone.slotID-1].diselectCurrentSoulBone();
				selectedSoulBone = null;
			}

			selectedUnequipSlotID = go.GetComponent<UIIcon>().id;
			unequipSlots[selectedUnequipSlotID-1].show();
		}

		if (selectSoulBoneEvent != null) {
			selectSoulBoneEvent(go.GetComponent<UIIcon>().id);
		}
	}


	public void disselectUnequipSlot(){
		if (selectedUnequipSlotID <= 0) {
			return;
		}

		unequipSlots[selectedUnequipSlotID - 1].hide ();
		selectedUnequipSlotID = -1;
	}

	/// <summary>
	/// Passes the clipping area to each piece and then to the base icon.
	/// </summary>
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea){
		soulBones.setCutoff (_cutoff, _cutoffArea);
		for (int i = 0; i < unequipSlots.Length; i++) {
			unequipSlots[i].setCutoff(_cutoff,_cutoffArea);
		}
		chooseFrame.setCutoff (_cutoff, _cutoffArea);
		lockIcon.setCutoff (_cutoff, _cutoffArea);
		equippedDinoInfo.setCutoff (_cutoff, _cutoffArea);
		
		base.setCutoff (_cutoff, _cutoffArea);
	}
}
