/*
 * Sizes the scroll content to the package description: its height is padding.y plus padding.w plus
 * the rendered text height, but never less than the scroll field's own height.
 */
using UnityEngine;

public class StorePackageTextScrollAdder : UIScrollFieldAdder {
	private TextMeshEx text;

	public override void initializingAdder() {
		text = transform.Find("Content/Hint").GetComponent<TextMeshEx>();
		
		base.initializingAdder();
	}

	public void setText(StoreEventStaticInfoObject storeEventStaticInfoObject) {
		text.setText(storeEventStaticInfoObject.desc);

		content.width = scrollField.width;
		content.height = padding.y + padding.w + text.GetComponent<Renderer>().bounds.size.y;
		if (content.height < scrollField.height) {
			content.height = scrollField.height;
		}
	}
}
