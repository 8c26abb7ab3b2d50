/*
 * Lists gacha offers and turns a tap on a draw button into a purchase request for the house
 * dialogs.
 */
using UnityEngine;

public class GachaPage : UIIcon {
	private HouseDialogs houseDialogs;

	public GachaScrollAdder gachaScrollAdder;

	public int drawID;
	public int drawCount;

	public void initialize() {
		houseDialogs = transform.parent.parent.GetComponent<HouseDialogs> ();

		gachaScrollAdder.initializingAdder(this);

		hide ();
	}

	private void updateInfo() {
		gachaScrollAdder.updateInfo ();
	}

	public override void show() {
		updateInfo ();
		base.show ();
	}

	public void purchase(GameObject go) {
		DrawData data = go.transform.parent.GetComponent<GachaDisplay> ().data;
		drawID = data.id;
		// A button with id 1 asks for the batch amount, and any other button asks for one draw.
		// drawID and drawCount are set before the purchaseGacha trigger is turned on.
		if (go.GetComponent<UIComponent> ().id == 1) {
			drawCount = data.batchAmount;
		} else {
			drawCount = 1;
		}
		houseDialogs.purchaseGacha.turnOn ();
	}
}
