/*
 * One patient row: it wraps a PeopleInfoDisplay created in initialize and passes its button, drag
 * and icon events to the owning HealingShrineDialog with this row's person. setData must run
 * before any of these events, because every handler reads people.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class HealingShrineDisplay : UIIcon {
	private DatabaseManager dbManager;
	private HealingShrineDialog healingShrineDialog;
	
	public People people;
	public PeopleInfoDisplay peopleInfo{ get; private set; }
	public float width {
		get {
			return peopleInfo.getDisplayWidth();
		}
	}
	
	public void initialize(HealingShrineDialog healingShrineDialog) {
		dbManager = DatabaseManager.getRuntime ();
		this.healingShrineDialog = healingShrineDialog;
		
		// The inner display starts empty in Simple form; setData fills it and setType switches its
		// form.
		peopleInfo = PeopleInfoDisplay.Create(null, PeopleInfoDisplay.Type.Simple, PeopleInfoDisplay.DataType.People);
		peopleInfo.transform.parent = this.transform;
		peopleInfo.transform.localPosition = Vector3.zero;
		addChild(peopleInfo);
		
		peopleInfo.functionBtnText.setText(dbManager.localeString(new object[] {"dialogs", "barrack", "kickOut"}));
		// A tap and a press end on the function button both raise banish for this row's villager.
		peopleInfo.functionBtnEventListener.OnTapDelegateList += onBanishBtnPressed;
		peopleInfo.functionBtnEventListener.OnPressEndDelegateList += onBanishBtnPressed;
		peopleInfo.simpleVillagerEventListener.OnDragStartDelegateList += startDrag;
		
		//Profession
		peopleInfo.simpleProfessionIconEventListener.OnTouchStartDelegateList += onPressProfessionIcon;
		peopleInfo.completeProfessionIconEventListener.OnTouchStartDelegateList += onPressProfessionIcon;			
		
		//People detailed
		peopleInfo.equipBtnEventListener.OnTapDelegateList += onDetailBtnPressed;
		peopleInfo.equipBtnEventListener.OnPressEndDelegateList += onDetailBtnPressed;
	}
	
	public void setData(People people) {
		this.people = people;
		
		peopleInfo.setPeople(people);
	}

	public void setType(PeopleInfoDisplay.Type displayType) {
		peopleInfo.setType (displayType);
	}

	#region events
	public void onBanishBtnPressed(GameObject go) {
		healingShrineDialog.onBanish(people.id);
	}

	/// <summary>
	/// Hands this row to the dialog, which builds the dragged copy, and then hides the villager in
	/// the list; the dialog shows it again if the drop fails.
	/// </summary>
	public void startDrag(GameObject go, Vector2 delta) {
		healingShrineDialog.startDrag (this);

		//Animation.
		peopleInfo.hideVillager();
	}
	
	public void onPressProfessionIcon(GameObject go) {
		// The icon's world position is where the tooltip is anchored.
		healingShrineDialog.showProfessionInfo(people.profession, go.transform.position);
	}
	
	public void onDetailBtnPressed(GameObject go) {
		healingShrineDialog.onDetailBtnPressed(people.id);
	}

	#endregion
}
