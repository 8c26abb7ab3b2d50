using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIScrollField))]
public class UIScrollFieldAdder : MonoBehaviour {
	protected UIScrollField scrollField;
	protected UIContent content;
	
	public Vector4 margin;
	public Vector4 padding;
	
	public virtual void initializingAdder ()	{
		scrollField = GetComponent <UIScrollField>();
		content = scrollField.scrollContent;
		content.transform.localPosition = Vector3.zero;
	}
	

	public virtual void updateScrollFieldElements (){
		//檢查那些Element是不需要被顯示的，這些物件會被移到很遠去做廢
		//檢查那些Element是需要被顯示的，如果不存在的話後新建物件
		//重新調整現有的物件的大小
	}
	
	public virtual void updateInfo (){
		//update strings, like show amount or something string
	}
	

	/// <summary>
	/// NaN means no snap on that axis. Overrides return a target local position.
	/// </summary>
	public virtual Vector2 snapTo (Vector2 currentPos){
		return new Vector2 (float.NaN, float.NaN);
	}
	
	/// <summary>
	/// Parks an item at z 50 instead of disabling it. showAnItem puts it back at z -0.1.
	/// </summary>
	protected void hideAnItem (Transform i){
		Vector3 p = i.localPosition;
		p.z = 50f;
		i.localPosition = p;
	}
	
	protected void showAnItem (Transform i){
		Vector3 p = i.localPosition;
		p.z = -0.1f;
		i.localPosition = p;
	}
	
	/// <summary>
	/// For one column of rows as tall as the first: the content fits count rows with both margins
	/// each, but is never shorter than the field.
	/// </summary>
	protected void fitContentToColumn (List<Transform> items, int count){
		content.width = scrollField.width;
		content.height = padding.y + padding.w;
		if (count > 0) {
			content.height += (items[0].GetComponent<UIComponent>().height + margin.y + margin.w) * count;
		}
		if (content.height < scrollField.height) {
			content.height = scrollField.height;
		}
	}

	/// <summary>
	/// Adds the next row of one column to the content: the first below the padding, each later one
	/// a row height plus both margins below the one before.
	/// </summary>
	protected void addToColumn (List<Transform> items, Transform item){
		content.addChild(item.GetComponent<UIIcon>());
		Vector3 position = new Vector3(scrollField.width / 2f, 0f, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		position.y = items.Count == 0 ? -(padding.y + margin.y + height / 2f) : items[items.Count - 1].localPosition.y - (height + margin.y + margin.w);
		item.localPosition = position;
		items.Add(item);
	}

	protected virtual void createNewElement (int i){
		// 當資料量不夠時候調用
	}
}
