/*
 * Runs the villager's equipment slots inside the status dialog. On `show`, it compares each slot's
 * current item in `people.equipments` with the dialog's `equipBackup`. It then gives the slot a
 * status: 0 for nothing to do, 1 when the slot is empty and the backpack holds the matching item
 * (plus marker), and 2 when an item was added since the backup (minus marker). Tapping a status-1
 * or status-2 slot edits `people.equipments` and asks the dialog to refresh. Touching an equipped
 * slot opens its info bubble, and any mouse release or drag closes it.
 */
using UnityEngine;

public class VillagerEquipmentSlotControl : UIIcon
{
	private DatabaseManager dbManager;
	private VillagerStatusDialog villagerStatusDialog;
	
	[Header("---- Components -----------------------------------")]
	public UIIcon[] 			slotBGs;
	public Collider2D[] 		slotColliders;
	public SpriteRenderer[] 	slotContents;
	public UIIcon[] 			slotGlows;
	public Animator[] 			slotAnims;
	public SpriteRenderer[] 	markers;
	public UIIcon[] 			infoBubbles;
	public TextMeshEx[] 		infoTexts;

	[Header("---- Resources -------------------------------------")]
	public Sprite 				markerPlus;
	public Sprite 				markerMinus;
	public Sprite[] 			greyEquips;

	private People				people;
	private int[]				equipBackup;
	/// <summary>
	/// One entry per slot (three), holding 0, 1 or 2 as set in `updateInfo`.
	/// </summary>
	private int[]				slotStatus = new int[3];
	private bool				isShowingBubble = false;

	/// <summary>
	/// Sum of all slot statuses, e.g. one addable slot (1) and one removable slot (2) give 3.
	/// </summary>
	public int slotScore {
		get {
			int score = 0;
			foreach(int status in slotStatus)
				score += status;
			return score;
		}
	}

	/// <summary>
	/// Must run before `show`, since `updateInfo` reads `dbManager` and the dialog set here.
	/// </summary>
	public void initialize (VillagerStatusDialog villagerStatusDialog) {
		dbManager = DatabaseManager.getRuntime();
		this.villagerStatusDialog = villagerStatusDialog;

		for(int i = 0; i < slotColliders.Length; i++) {
			UIEventListener listener = slotColliders[i].GetComponent<UIEventListener>();
			listener.OnTouchStartDelegateList	+= onTouchSlot;
			listener.OnTapDelegateList			+= onTapOnSlot;
			listener.OnDragStartDelegateList	+= hideAllInfoBubbles;
		}
	}

	private void Update () {
		if(isHiding()) {
			return;
		}

		// Any left-button release, anywhere on screen, closes an open bubble.
		if(isShowingBubble && Input.GetMouseButtonUp(0)) {
			hideAllInfoBubbles(gameObject, new Vector2(0, 0));
		}
	}

	private void updateInfo () {
		people = villagerStatusDialog.people;
		equipBackup = villagerStatusDialog.equipBackup;
		hideAllInfoBubbles(gameObject, new Vector2(0, 0));

		for(int i = 0; i < slotBGs.Length; i++) {
			slotBGs[i].spriteRenderer.sprite = dbManager.getEquipmentFrame(people.iLv);

			// Positive ids are equipped items; anything else shows the slot's grey placeholder.
			slotContents[i].sprite = (people.equipments[i] > 0) ? dbManager.getItemIcon(people.equipments[i]) : greyEquips[i];

			slotStatus[i] = 0;
			if(people.equipments[i] != equipBackup[i]) {
				slotGlows[i].show();

				// A negative backup means the slot started empty, so the change is a new item that
				// can be removed again. Other changes get no marker and keep status 0.
				if(equipBackup[i] < 0) {
					markers[i].sprite = markerMinus;
					slotStatus[i] = 2;
                }
				else {
					markers[i].sprite = null;
				}
			}
			else {
				slotGlows[i].hide();

				// A negative value marks an empty slot; the plus marker shows only if
				// `hasEquipment` finds a usable item.
				if(people.equipments[i] < 0 && hasEquipment(i) > 0) {
					markers[i].sprite = markerPlus;
					slotStatus[i] = 1;
                }
				else {
					markers[i].sprite = null;
				}
			}

			if(people.equipments[i] > 0)
				infoTexts[i].setText( dbManager.getItemDesc(people.equipments[i]) );
		}
	}

	/// <summary>
	/// Takes the first equipment setting matching the villager's type, level and this slot's part.
	/// It returns that item id only if the backpack holds at least one; otherwise it returns -1.
	/// </summary>
	private int hasEquipment (int slot) {
		int target = -1;
		foreach(PeopleEquipmentSetting setting in dbManager.peopleEquipmentSettings.Values) {
			if(setting.classID == people.type && setting.level == people.iLv && setting.part == (enumEquipSlot)slot) {
				target = (int)setting.id;
				break;
			}
		}

		if(target < 0)
			return -1;

		ItemInfoObject foundItem = dbManager.tribeInfo.backpack.Find(x => x.type == target);

		if(foundItem != null && foundItem.amount > 0)
			return target;
		else
			return -1;
	}

	public void onTouchSlot (GameObject go) {
		// The slot's `UIComponent` id is used directly as the index into every slot array.
		int slotID = go.GetComponent<UIComponent>().id;

		if(people.equipments[slotID] > 0) {
			infoBubbles[slotID].show();
			isShowingBubble = true;
		}
	}

	public void onTapOnSlot (GameObject go) {
		// Edits are allowed only while the villager is in the Normal status.
		if(villagerStatusDialog.peopleStatus != VillagerStatusDialog.PeopleStatusType.Normal)
			return;
		
		int slotID = go.GetComponent<UIComponent>().id;

		if(slotStatus[slotID] == 1) {
			SFXspeaker.play(gameObject, "click", 0.2f);
			people.equipments[slotID] = hasEquipment(slotID);
			villagerStatusDialog.updateInfo();
		}
		else if(slotStatus[slotID] == 2) {
			SFXspeaker.play(gameObject, "click+cancel", 0.2f);
			// Setting -1 empties the slot again, which matches the negative backup.
			people.equipments[slotID] = -1;
			villagerStatusDialog.updateInfo();
		}
    }

	public override void show () {
		updateInfo();
		base.show();
	}

	public override void hide () {
		for(int i = 0; i < slotGlows.Length; i++) {
			slotGlows[i].hide();
			// Restarts the idle state at its first frame so a later show starts from rest.
			slotAnims[i].Play("EquipSlotEffect_Idle", 0, 0);
		}
		hideAllInfoBubbles(gameObject, new Vector2(0, 0));
		base.hide();
	}

	/// <summary>
	/// Shaped to fit the drag-start delegate; both arguments are ignored.
	/// </summary>
	private void hideAllInfoBubbles (GameObject go, Vector2 delta) {
		for(int i = 0; i < infoBubbles.Length; i++)
			infoBubbles[i].hide();

		isShowingBubble = false;
	}
}
