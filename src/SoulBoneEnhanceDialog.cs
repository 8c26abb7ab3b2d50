using System.Collections;
using UnityEngine;

/// <summary>
/// The enhancing window of the soul-bone editor. open shows the bone's level now and after, and
/// the coin cost, and runs until it is closed; its confirm button asks the editor to enhance.
/// enhanceAnim shows the enhanced bone for a moment and closes the window. Children: Before,
/// After, Cost (TextMeshEx), ButtonConfirm and ButtonCancel.
/// </summary>
public class SoulBoneEnhanceDialog : UIComponent
{
	const float resultShowTime = 1f;

	private DatabaseManager dbManager;
	private SoulBoneEditDialog editDialog;
	private TextMeshEx before;
	private TextMeshEx after;
	private TextMeshEx cost;
	private Collider2D confirmCollider;
	private bool closing;

	public void initialize(SoulBoneEditDialog editDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.editDialog = editDialog;
		before = transform.Find("Before").GetComponent<TextMeshEx>();
		after = transform.Find("After").GetComponent<TextMeshEx>();
		cost = transform.Find("Cost").GetComponent<TextMeshEx>();
		Transform confirm = transform.Find("ButtonConfirm");
		confirmCollider = confirm.GetComponent<Collider2D>();
		UIEventListener l = confirm.GetComponent<UIEventListener>();
		l.OnTapDelegateList += confirmPressed;
		l.OnPressEndDelegateList += confirmPressed;
		l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += cancelPressed;
		l.OnPressEndDelegateList += cancelPressed;
		hide();
	}

	void showBone(SoulBoneInfoObject bone)
	{
		before.setText("+" + bone.level);
		bool canEnhance = bone.level < SoulBoneInfoObject.maxLevel;
		after.setText(canEnhance ? "+" + (bone.level + 1) : "MAX");
		cost.setText(canEnhance ? SoulBoneInfoObject.getLevelUpCost(bone.level + 1).ToString() : "-");
		if (confirmCollider != null)
			confirmCollider.enabled = canEnhance;
	}

	public IEnumerator open(SoulBoneInfoObject target)
	{
		closing = false;
		showBone(target);
		show();
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		while (!closing)
			yield return null;
		hide();
	}

	public IEnumerator enhanceAnim(SoulBoneInfoObject enhanced)
	{
		before.setText("+" + enhanced.level);
		after.setText(string.Empty);
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		yield return new WaitForSeconds(resultShowTime);
		closing = true;
		hide();
	}

	void confirmPressed(GameObject go)
	{
		editDialog.startEnhance();
	}

	void cancelPressed(GameObject go)
	{
		closing = true;
	}
}
