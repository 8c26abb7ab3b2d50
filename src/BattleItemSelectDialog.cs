/*
 * Lets the player equip up to three battle items on one dino by dragging items between the three
 * slots and other objects that carry an ItemDisplay. open copies the dino's item list into a
 * working list. A drag start sets the state that Update follows each frame, and a mouse release
 * ends the drag in stopDrag, which edits the working list and the tribe backpack together. close
 * writes the working list back to the dino and sends it to the database only if some slot changed.
 * In the working list -2 marks a locked slot, -1 an empty one, and any other value an item type.
 */
using UnityEngine;
using System.Collections;

using TMPro;

using System.Collections.Generic;


public class BattleItemSelectDialog : UIDialog
{
	DatabaseManager dbManager;
	DinoDialogs dinoDialogs;

	[Header("---- Component Handlers ---------------------------")]
	public BattleItemScrollFieldAdder scrollAdder;
	public Transform itemDrager;
	public BattleItemDisplay battleItemDisplay;
	public BoxCollider2D[] slotColliders;
	public SpriteRenderer[] glows;

	DinoDynamicInfoObject dino;
	/// <summary>
	/// Working copy of the dino's three slot values; drags edit it, and it is only copied back to
	/// the dino in close.
	/// </summary>
	List<int> items;
	bool isDragging = false;
	ItemInfoObject dragItem;
	/// <summary>
	/// 0 to 2 is the slot the drag began in, 3 means a drag from a non-slot object, and -1 is set
	/// once a drag ends.
	/// </summary>
	int dragFrom;

	[Header("---- Resource Links -------------------------------")]
	public Sprite lockIcon;
	public Sprite emptyIcon;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

		scrollAdder.initializingAdder();
		battleItemDisplay.initialize();

		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "battleItem", "eqipBattleItem"));

		UIEventListener script = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		script.OnTapDelegateList += dinoDialogs.exit.turnOn;
		script.OnPressEndDelegateList += dinoDialogs.exit.turnOn;

		script = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		script.OnTapDelegateList += dinoDialogs.back.turnOn;
		script.OnPressEndDelegateList += dinoDialogs.back.turnOn;

		// Only the three slots are wired here; a tap on a slot goes to onUnlock, which acts only
		// on locked slots.
		for(int i=0; i<3; i++)
		{
			script = slotColliders[i].GetComponent<UIEventListener>();
			script.OnDragStartDelegateList += startDrag;
			script.OnTapDelegateList += onUnlock;
		}

		// hide also disables the slot colliders until open shows the dialog again.
		hide();
	}

	void Update()
	{
		if(dino==null)
			return;

		hideAllGlow();

		// The dragged icon is reset to local (0, 0, 30) every frame and only moved to the pointer
		// while a drag is active.
		itemDrager.localPosition = new Vector3(0f, 0f, 30f);

		if(isDragging)
		{
			itemDrager.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z) + new Vector3(0.0f, 0.6f, -1.2f);

			// A release ends the drag here rather than through a listener, so stopDrag reads the
			// pointer position of the release frame.
			if(Input.GetMouseButtonUp(0))
				stopDrag();

			// Glow hints are shown only for drags from outside the slots; getMouseSlotPos returns
			// 3 when the pointer is over no open slot.
			if(dragFrom == 3)
			{
				int curSlot = getMouseSlotPos();

				if(curSlot >= 0 && curSlot< 3)
					glows[curSlot].enabled = true;
			}
		}
	}

	public void updateInfo()
	{
		scrollAdder.updateInfo();
		battleItemDisplay.show(items);
	}

	public void open(bool animated, DinoDynamicInfoObject targetDino)
	{
		dino = targetDino;

		// Copied so that edits stay local until close commits them.
		items = new List<int>();
		items.AddRange(dino.battleItems);

		show();

		if(animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void close()
	{
		bool changed = false;

		// Only the first three entries are compared, matching the three slots the dialog works
		// with.
		for(int i=0; i<3; i++)
			if(items[i] != dino.battleItems[i])
			{
				changed = true;
				break;
			}

		if(changed)
		{
			dino.battleItems.Clear();
			dino.battleItems.AddRange(items);

			StartCoroutine(dbManager.changeBattleItem(dino.id, dino.battleItems.ToArray()));
		}

		hide();
	}

	public override void show()
	{
		updateInfo();

		for(int i=0; i<3; i++)
			slotColliders[i].enabled = true;

		base.show();
	}

	public override void hide()
	{
		itemDrager.localPosition = new Vector3(0f, 0f, 30f);
		hideAllGlow();
		battleItemDisplay.hide();

		for(int i=0; i<3; i++)
			slotColliders[i].enabled = false;

		base.hide();
	}

	void hideAllGlow()
	{
		for(int i=0; i<3; i++)
			glows[i].enabled = false;
	}

	public void startDrag(GameObject go, Vector2 delta)
	{
		// 3 is kept when the source is not a slot; a slot that is empty or locked starts no drag.
		dragFrom = 3;

		for(int i=0; i<3; i++)
			if(go == slotColliders[i].gameObject)
			{
				if(items[i] < 0)
					return;

				// A slot holds a single item, so the drag carries amount 1.
				dragItem = new ItemInfoObject(items[i], 1, 1.0f);
				dragFrom = i;
				break;
			}

		if(dragFrom == 3)
			dragItem = go.GetComponent<ItemDisplay>().getItem();

		isDragging = true;
		itemDrager.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(dragItem.type);
	}

	void stopDrag()
	{
		int curSlot = getMouseSlotPos();

		if(dragFrom == 3)
		{
			// curSlot is 3 when the drop lands outside every open slot, and nothing changes.
			if(curSlot < 3)
			{
				// A rejected drop only shows a hint; the backpack and slots stay as they were.
				if(checkRepeat(dragItem.type, curSlot))
				{
					IEnumerator action = SystemDialog.confirmDialog(dbManager.localeString("dialogs", "battleItem", "repeatedHint"), string.Empty);
					StartCoroutine(action);
				}
				else
				{
					// The item being replaced goes back to the backpack before the new one is
					// taken out of it.
					if(items[curSlot] > -1)
						addItem(items[curSlot]);

					reduceItem(dragItem.type);
					items[curSlot] = dragItem.type;


					SFXspeaker.play(gameObject, "runes_mosaic", 1.0f);
				}
			}
		}
		else
		{
			// Dropping anywhere but the origin slot, including on another slot, returns the item
			// to the backpack and empties the slot; the items are not swapped.
			if(curSlot != dragFrom)
			{
				addItem(dragItem.type);
				items[dragFrom] = -1;
			}
		}

		isDragging = false;
		dragItem = null;
		dragFrom = -1;

		updateInfo();
	}

	/// <summary>
	/// Reports a conflict when two slots would hold types from the same group of five, because each
	/// type is rounded down to a multiple of 5. Empty and locked slots get distinct negative values
	/// (-1, -2, ...) so they never match. Example: slots [-1, 7, -2] with type 8 placed in slot 0
	/// become [5, 5, -1], so it returns true.
	/// </summary>
	bool checkRepeat(int type, int slot)
	{
		List<int> newItems = new List<int>();
		newItems.AddRange(items);
		newItems[slot] = type;
		int fakeType = -1;

		for(int i=0; i<newItems.Count; i++)
		{
			if(newItems[i] < 0)
			{
				newItems[i] = fakeType;
				fakeType--;
			}
			else
				newItems[i] -= newItems[i]%5;
		}

		if(newItems[0] == newItems[1] || newItems[1] == newItems[2] || newItems[0] == newItems[2])
			return true;

		return false;
	}

	/// <summary>
	/// Takes one of the type out of the tribe backpack and removes the entry when its count reaches
	/// 0; it expects an entry of that type to be present.
	/// </summary>
	void reduceItem(int type)
	{
		List<ItemInfoObject> backpack = dbManager.tribeInfo.backpack;
		ItemInfoObject targetItem = backpack.Find(x => x.type == type);

		targetItem.amount--;

		if(targetItem.amount == 0)
			backpack.Remove(targetItem);
	}

	/// <summary>
	/// Returns one item to the backpack, creating a new entry of amount 1 if none of that type is
	/// there.
	/// </summary>
	void addItem(int type)
	{
		List<ItemInfoObject> backpack = dbManager.tribeInfo.backpack;
		ItemInfoObject targetItem = backpack.Find(x => x.type == type);

		if(targetItem != null)
			targetItem.amount++;
		else
			backpack.Add(new ItemInfoObject(type, 1, 1.0f));
	}

	/// <summary>
	/// Returns the first slot under the pointer, skipping locked slots (-2), or 3 if there is none.
	/// </summary>
	int getMouseSlotPos()
	{
		int curSlot = 3;

		for(int i=0; i<3; i++)
			if(items[i] > -2 && slotColliders[i].OverlapPoint(CameraControl.convertMousePositionToWorld(Input.mousePosition, 0f)))
			{
				curSlot = i;
				break;
			}

		return curSlot;
	}

	/// <summary>
	/// curSlot falls back to 0 if the tapped object matches no slot collider.
	/// </summary>
	public void onUnlock(GameObject go)
	{
		int curSlot = 0;

		for(int i=0; i<3; i++)
			if(slotColliders[i] == go.GetComponent<BoxCollider2D>())
			{
				curSlot = i;
				break;
			}

		if(items[curSlot] != -2)
			return;

		dinoDialogs.purchaseSlot.turnOn();
	}

	/// <summary>
	/// Turns the first locked slot into an empty one; if no slot is locked, only the display is
	/// refreshed.
	/// </summary>
	public void newSlot()
	{
		for(int i=0; i<3; i++)
			if(items[i] == -2)
			{
				items[i] = -1;
				break;
			}

		updateInfo();
	}

	public bool isDraggingItem()
	{
		return isDragging;
	}

	public int getSlotItem(int index)
	{
		return items[index];
	}
}
