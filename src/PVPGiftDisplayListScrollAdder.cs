/*
 * Builds a vertical scroll list of gift rows from an item list, reusing rows it already made and
 * hiding any it does not need, and can reveal them with an animation. setPassItemInfoObjects
 * copies the items and calls updateInfo, which sizes the content to the rows. itemShow hands the
 * reveal to plusGiftDisplay or runs giftDisplayShow, which plays rows one at a time. A mouse-up
 * stops that and jumps to the end state through endDisplayAnimationPlay. initializingAdder must
 * run first, because every new row clones abilityInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVPGiftDisplayListScrollAdder : UIScrollFieldAdder{

	public Transform pvpGiftDisplayPrefab;
	
	public PVPPlusGiftDisplay plusGiftDisplay;
	
	private List<ItemInfoObject> passItemInfoObjects = new List<ItemInfoObject>();
    public List<Transform> items = new List<Transform>();
	
	private AbilityInfoSmall abilityInfo;
	
	private bool useAnimtion;
	
	private bool usePlusAnimation;
	
	private Coroutine nestedPlay;
	
	/// <summary>
	/// The viewport is fixed at 1.64 by 1.93; the collider offset of half the width right and half
	/// the height down places the box to the right of and below the field's origin.
	/// </summary>
	public void initializingAdder(AbilityInfoSmall abilityInfo){
		this.abilityInfo = abilityInfo;
		base.initializingAdder();
		this.updateScrollFieldElements();
		this.scrollField.width = 1.64f;
		this.scrollField.height = 1.93f;
		
		this.scrollField.GetComponent<BoxCollider2D>().size = new Vector2(this.scrollField.width, this.scrollField.height);
		this.scrollField.GetComponent<BoxCollider2D>().offset = new Vector2(this.scrollField.width/2.0f, -this.scrollField.height/2.0f);
		
		// The three-argument Vector4 leaves w at 0, so rows are 0.03 apart.
		this.margin = new Vector4(0.0f, 0.03f, 0.0f);
		
		this.plusGiftDisplay.initialize(this.abilityInfo);
	}
	
	public void setPassItemInfoObjects(List<ItemInfoObject> itemInfoObjects, bool isAnimtionUse, bool isUsePlusAnimation){
		this.useAnimtion = isAnimtionUse;
		this.usePlusAnimation = isUsePlusAnimation;
		this.passItemInfoObjects.Clear();
		this.passItemInfoObjects.AddRange(itemInfoObjects);
		this.updateInfo();
	}
	
	//갱신.
	public override void updateInfo(){
		// Existing rows are refilled and missing ones created. Rows beyond the new count are
		// hidden and do not count toward the height.
		for(int anI=0; anI<this.passItemInfoObjects.Count; anI++){
			if(anI >= this.items.Count){
				this.createNewElement(anI);
			}else{
				this.items[anI].gameObject.SetActive(true);
				PVPGiftDisplay temp = this.items[anI].GetComponent<PVPGiftDisplay>();
				temp.setGift(this.passItemInfoObjects[anI]);
			}
		}
		for(int anI=this.passItemInfoObjects.Count; anI<this.items.Count; anI++){
			this.items[anI].gameObject.SetActive(false);
		}
		
		this.content.width = this.scrollField.width;
		// Height is the vertical padding plus each visible row's height and vertical margin, and
		// never less than the viewport. Three 0.5 rows with no padding give 3 × 0.53 = 1.59, which
		// is raised to 1.93.
		this.content.height = this.padding.y+this.padding.w;
		for(int anI=0; anI<this.passItemInfoObjects.Count; anI++){
			this.content.height += this.items[anI].GetComponent<UIComponent>().height;
			this.content.height += this.margin.y+this.margin.w;
		}
		this.content.height = this.content.height < this.scrollField.height ? this.scrollField.height : this.content.height;
	}
	
	/// <summary>
	/// Clones the row prefab and an AbilityInfoSmall for it, then fills it with item i. The row is
	/// added to items before it is placed, and later rows read items[i-1] to find the previous
	/// row's position.
	/// </summary>
	protected override void createNewElement(int i){

		Transform newBattleItemIconPrefab = Instantiate(this.pvpGiftDisplayPrefab);
		Transform tempItemInfoSmall = Instantiate(this.abilityInfo.transform);
		tempItemInfoSmall.parent = newBattleItemIconPrefab;

        PVPGiftDisplay giftDisplay = newBattleItemIconPrefab.GetComponent<PVPGiftDisplay>();
        giftDisplay.initialize(tempItemInfoSmall.GetComponent<AbilityInfoSmall>());
        giftDisplay.setGift(this.passItemInfoObjects[i]);

		items.Add(newBattleItemIconPrefab);		
		this.content.addChild(newBattleItemIconPrefab.GetComponent<UIIcon>());
		
		Vector3 elementPos = new Vector3 (0.0f, 0.0f, -0.1f);
		float itemWidth = newBattleItemIconPrefab.GetComponent<UIComponent> ().width;
		float itemHeight = newBattleItemIconPrefab.GetComponent<UIComponent> ().height;
		elementPos.x = this.padding.x + this.margin.x + itemWidth / 2.0f;

		// With animation on, the new row starts in its pre-animation state so
		// giftDisplayAnimationPlay can reveal it.
		if(this.useAnimtion){
			giftDisplay.setDisplayForAnimation();
		}
		
		if (i == 0) {
			elementPos.y = -(this.padding.y + itemHeight / 2.0f);
		} else {
			// Each row sits its own height plus the margin below the previous row's center.
			elementPos.y = items[i-1].localPosition.y;
			elementPos.y -= itemHeight + this.margin.y;
		}
		
		newBattleItemIconPrefab.localPosition = elementPos;
	}
	
	public IEnumerator itemShow(){
		if(!useAnimtion)
			yield break;
		if(usePlusAnimation){
			this.plusGiftDisplay.gameObject.SetActive(true);
			this.plusGiftDisplay.giftDisplayListScrollAdder = this;
			yield return StartCoroutine(this.plusGiftDisplay.setAndPlayItemsAndPlayPluseGiftAnimation(this.passItemInfoObjects));
		}else{
			yield return StartCoroutine(giftDisplayShow());
		}
	}
	
	/// <summary>
	/// The lambda sets isAnimationFinish when the play coroutine ends. Until then, a mouse-up stops
	/// both that coroutine and its nested step, halts content actions, and snaps to the end state.
	/// </summary>
	public IEnumerator giftDisplayShow(){
		bool isAnimationFinish = false;
        IEnumerator play = this.giftDisplayAnimationPlay((value) => isAnimationFinish = value);
			
		StartCoroutine(play);
		
		while(!isAnimationFinish){
			if(Input.GetMouseButtonUp(0)){
				StopCoroutine(play);
				if(this.nestedPlay != null){
					StopCoroutine(this.nestedPlay);
				}
				CocosAction.StopAllActions(this.content.gameObject);
				endDisplayAnimationPlay();
				yield return new WaitForEndOfFrame();
				break;
			}
			yield return null;
		}		
	}
	
	private IEnumerator giftDisplayAnimationPlay(System.Action<bool> finishCallBack){
		for(int anI=0; anI<this.passItemInfoObjects.Count; anI++){
			// The first four rows play in place with 0.2 s between them. Each later row first
			// scrolls the content up by its height over 0.1 s, so the newest row comes into view,
			// and then plays.
			if(anI < 4){
				this.nestedPlay = StartCoroutine(this.items[anI].GetComponent<PVPGiftDisplay>().playDisplayAnimation(0.0f));
				yield return this.nestedPlay;
				yield return new WaitForSeconds(0.2f);
			}else{
				yield return new WaitForSeconds(0.1f);
				float itemHeight = this.items[anI].GetComponent<UIComponent> ().height;
				
				Vector3 movePoint = new Vector3(this.content.transform.localPosition.x, this.content.transform.localPosition.y+itemHeight, 0.0f);
				
				this.nestedPlay = StartCoroutine(
					CocosAction.RunCoroutineAction(this.content.gameObject, 
												   CCMoveBy.Create(content.gameObject, 0.1f, movePoint, CCCoordinate.Local)
												   )
				);
				yield return this.nestedPlay;
				
				yield return new WaitForSeconds(0.1f);
				this.nestedPlay = StartCoroutine(this.items[anI].GetComponent<PVPGiftDisplay>().playDisplayAnimation(0.0f));
				yield return this.nestedPlay;
			}
		}

		finishCallBack(true);
	}
	
	/// <summary>
	/// Puts every row in its end state and runs a 0.2 s move on the content whose y is the total
	/// height of rows past the fourth. For example, six rows 0.4 tall give 0.8.
	/// </summary>
	public void endDisplayAnimationPlay(){
		float allItemHeight = 0.0f;
		for(int anI=0; anI<this.passItemInfoObjects.Count; anI++){
			this.items[anI].GetComponent<PVPGiftDisplay>().setDisplayEndOfAnimation();
			if(anI > 3){
				allItemHeight += this.items[anI].GetComponent<UIComponent> ().height;
			}				
		}
		
		Vector3 movePoint = new Vector3(this.content.transform.localPosition.x, allItemHeight, 0.0f);
		CocosAction.RunAction(this.content.gameObject, CCMoveBy.Create(content.gameObject, 0.2f, movePoint, CCCoordinate.Local));
	}
}
