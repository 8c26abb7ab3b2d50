/*
 * Wraps a titled gift list with a black overlay used for plus-only or empty rewards. setItemInfo
 * sets the list adder up again on every call, then fills the list while it is hidden and shows it
 * afterwards. itemShow passes the reveal animation on to the adder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultGiftPanel : MonoBehaviour {

	public UILabel title;

	public AbilityInfoSmall abilityInfo;
	public PVPGiftDisplayListScrollAdder giftDisplayListScrollAdder;
	public UIScrollField giftDisplayListScroll;

	public GameObject black;
	public UILabel blackTitle;
	
	public void initialize(){
		this.giftDisplayListScroll.hide();
		black.SetActive(false);
	}
	
	public void setTitle(string text){
		this.title.GetComponent<TextMeshEx>().setText(text);
	}
	
	public void setTitleColor(Color color){
		this.title.color = color;
	}
	
	public void setItemInfo(List<ItemInfoObject> itemInfoObjects, bool isAnimtionUse = false, bool usePlusAnimation = false){
		// Each call sets the adder up again, reapplying the viewport size and the plus display
		// setup before the items are filled.
		this.giftDisplayListScrollAdder.initializingAdder(this.abilityInfo);
		this.giftDisplayListScroll.hide();
		this.giftDisplayListScrollAdder.setPassItemInfoObjects(itemInfoObjects, isAnimtionUse, usePlusAnimation);
		this.giftDisplayListScroll.show();
	}
	
	public void show(){
		this.gameObject.SetActive(true);
	}
	
	public void hide(){
		this.gameObject.SetActive(false);
	}
	
	public void showBlack(){
		if(null != this.blackTitle){
			// The blackTitle text is set only when a title is assigned; the overlay itself is
			// shown either way.
			this.blackTitle.GetComponent<TextMeshEx>().setText(DatabaseManager.getRuntime().localeString("dialogs", "plusOnly"));
		}
		black.SetActive(true);
	}
	
	public void showEmptyBlack(){
		if(null != this.blackTitle){
			this.blackTitle.GetComponent<TextMeshEx>().setText(DatabaseManager.getRuntime().localeString("dialogs", "emptyReward"));
			// The empty-reward text is also moved to y 0.65 and keeps its x and z.
			this.blackTitle.transform.localPosition = new Vector3(this.blackTitle.transform.localPosition.x, 0.65f, this.blackTitle.transform.localPosition.z);
		}
		black.SetActive(true);
	}
	
	public void hideBlack(){
		black.SetActive(false);
	}
	
	public IEnumerator itemShow(){
		yield return StartCoroutine(this.giftDisplayListScrollAdder.itemShow());
	}
}
