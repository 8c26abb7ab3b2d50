/*
 * Lets a backpack rune be dragged out. A drag start fills the icon with the item's sprite and
 * tells RuneEditDialog; Update then keeps the icon under the pointer and ends the drag on release.
 */
using UnityEngine;

public class RuneDrager : UIIcon
{
	private DatabaseManager dbManager;
	private BackpackRuneDisplay itemDisplay;
	private BoxCollider2D collider;
	
	private RuneEditDialog dragCtrl;
	private Transform itemIcon;
	
	private bool isDragging;

	
	public void initialize(RuneEditDialog dragCtrl)
	{
		dbManager = DatabaseManager.getRuntime();
		itemDisplay = transform.parent.GetComponent<BackpackRuneDisplay>();
		collider = GetComponent<BoxCollider2D>();
		this.dragCtrl = dragCtrl;
		itemIcon = transform.Find("ItemIcon");
		GetComponent<UIEventListener>().OnDragStartDelegateList += startDrag;
	}
	
	#region Update
	void Update()
	{
		// Does nothing until initialize has found the parent display.
		if(itemDisplay == null) return;

		if(isDragging) {
			// The icon follows the pointer, 0.6 above it and 0.3 nearer on z.
			itemIcon.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z) + new Vector3(0, 0.6f, -0.3f);
			if(Input.GetMouseButtonUp(0)) {
				dragCtrl.stopDrag();
				isDragging = false;
			}
		}
		else {
			// When idle, the icon returns to its rest spot and the collider follows the display's
			// visibility.
			itemIcon.localPosition = new Vector3(0, 0, 30);
			collider.enabled = !itemDisplay.isHiding();
		}
	}
	#endregion

	#region Click Event

	public void startDrag(GameObject go, Vector2 delta)
	{
		// update icon
		itemIcon.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(itemDisplay.getItem().type);

		// update dat in RuneEditDialog
		dragCtrl.startDragFromBackpack(itemDisplay.getItem());
		isDragging = true;
	}
	#endregion
}
