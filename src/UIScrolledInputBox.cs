/*
 * An input box that keeps the end of long text in view by shifting the text left once it outgrows
 * the box. It reclips its children to the box whenever the text is redrawn.
 */
using UnityEngine;

public class UIScrolledInputBox : UIInputBox {

	protected override void updateInfo (){
		display.setText (content);
		
		float textWidth = display.renderer.bounds.size.x;
		// Text wider than width − 0.12 goes to x = width − textWidth − 0.12: a box 3 wide with
		// text 4 wide gives −1.12.
		if (textWidth > width - 0.12f) {
			display.transform.localPosition = new Vector3 (width - textWidth - 0.12f, -0.23f, -0.1f);
		} else {
			display.transform.localPosition = new Vector3 (0.12f, -0.23f, -0.1f);
		}
		
		cursor.position = new Vector3(display.renderer.bounds.max.x + 0.05f, transform.position.y - 0.21f, transform.position.z - 0.1f);
		updateClippingArea();//hotfix
	}
	
	private void updateClippingArea (){
		Vector3 scale = getWorldScale();
		
		float scaledWidthTmp = width * scale.x;
		float scaledHeightTmp = height * scale.y;
		
		// Unlike UIScrollField, the rectangle is rebuilt and pushed on every call, with no change
		// check.
		cutoffArea = new Vector4 (transform.position.x, transform.position.y - scaledHeightTmp, transform.position.x + scaledWidthTmp, transform.position.y);
			
		foreach (UIComponent child in children) {
			child.setCutoff (true, cutoffArea);
		}
	}
	
	private Vector3 getWorldScale (){ // 取得世界空間下的大小
		Vector3 worldScale = transform.localScale;// 將縮放減去，得到正確的世界大小
		Transform t = transform.parent;
		while (t != null) {
			worldScale = Vector3.Scale (worldScale, t.localScale);
			t = t.parent;
		}
		
		return worldScale;
	}
}
