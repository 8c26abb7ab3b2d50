/*
 * Shows a crafting item. For types 3050 to 3075 it opens a soldier info bubble on touch instead of
 * the usual info bubble, and it hides that bubble along with the base display.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormulaSoliderDisplay : ItemDisplay
{
	public UIIcon soldierInfo;

	public override void setItem (ItemInfoObject item)
	{
		UIEventListener listener = GetComponent<UIEventListener> ();
		// Cleared first so that reusing the display never stacks handlers.
		listener.OnTouchStartDelegateList.Clear ();
		if (3050 <= item.type && item.type <= 3075) {
			listener.OnTouchStartDelegateList += showSoldierInfoBubble;
			soldierInfo.GetComponent<SoldierInfoBubble> ().setItemData(item.type);
		} else {
			listener.OnTouchStartDelegateList += showInfoBubble;
		}

		base.setItem (item);
	}

	public void showSoldierInfoBubble(GameObject go) {
		soldierInfo.show ();
		showingInfo = true;
	}

	public override void hideInfoBubble() {
		soldierInfo.hide ();
		base.hideInfoBubble ();
	}

	public override void initiallizeExtention() {
		soldierInfo.GetComponent<SoldierInfoBubble> ().initialize ();
	}

	public override void hide() {
		soldierInfo.hide ();
		base.hide ();
	}
}
