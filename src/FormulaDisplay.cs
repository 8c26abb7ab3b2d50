/*
 * Shows one crafting formula and lets the player drag it onto the manufacture page. It marks each
 * ingredient as present or missing against the backpack, shows the product, and shows how many
 * times the formula can be made. updateInfo rebuilds all of this from target whenever
 * setTargetItem or show runs. A drag begins through the drager's drag-start event, which fills the
 * drag icons and tells the page. Update then moves the drager with the pointer and, on mouse
 * release, tells the page to release the recipe and puts the drager back.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormulaDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private ManufacturePage manufacturePage;

	private TextMeshEx formulaNameLabel;
	private TextMeshEx formulaLevelLabel;
	private UILabel amountLabel;
	private Transform formulaDrager;
	public SpriteRenderer[] formulaDragerIcons;
	private Collider2D formulaDragerCollider;

	public IngredientDisplay[] ingredientItems;
	public IngredientDisplay resultItem;

	/// <summary>
	/// The tribe's backpack list, read each time the counts are rebuilt.
	/// </summary>
	private List<ItemInfoObject> backpack;

	private FormulaInfoObject target;
	private bool isDragging;

	public void initialize (ManufacturePage manufacturePage)
	{
		dbManager = DatabaseManager.getRuntime ();
		this.manufacturePage = manufacturePage;
		this.backpack = dbManager.tribeInfo.backpack;

		formulaNameLabel = transform.Find ("Name").GetComponent<TextMeshEx> ();
		formulaLevelLabel = transform.Find ("Level").GetComponent<TextMeshEx>();
		amountLabel = transform.Find ("Amount").GetComponent<UILabel> ();
		formulaDrager = transform.Find ("FormulaDrager");
		formulaDragerCollider = formulaDrager.GetComponent<Collider2D>();
		for (int i = 0; i < ingredientItems.Length; i++) {
			ingredientItems [i].initialize ();
		}
		resultItem.initialize ();

		formulaDrager.GetComponent<UIEventListener> ().OnDragStartDelegateList += startDragRecipe;

		hide ();
	}

	private void Update ()
	{
		if (target == null) {
			return;
		}

		if (isDragging) {
			formulaDrager.position = CameraControl.convertMousePositionToWorld (Input.mousePosition, transform.position.z - 0.4f);

			// The drag ends on any release of mouse button 0, wherever the pointer is.
			if (Input.GetMouseButtonUp (0)) {
				manufacturePage.releaseRecipe ();
				for (int i = 0; i < formulaDragerIcons.Length; i++) {
					formulaDragerIcons [i].sprite = null;
				}
				formulaDrager.localPosition = new Vector3 (1.11f, 0.1f, -0.2f);
				isDragging = false;
			} 
		}
	}

	public void setTargetItem (FormulaInfoObject item)
	{
		target = item;
		updateInfo ();
	}

	private void updateInfo ()
	{
		if (target == null) {
			return;
		}
		int i = 0;
		// 9999 is the starting cap, which the per-ingredient limits below lower.
		int ableAmount = 9999;

		var level = dbManager.itemSettings [target.formulaId].level;
		// 잠금해제 확인
		if (dbManager.formulaList.Contains(target.formulaId)) {
			Dictionary<int, int> type2Amount = new Dictionary<int, int> ();
			Dictionary<int, int> typeAmount = new Dictionary<int, int> ();
			ItemInfoObject temp = new ItemInfoObject ();
			for (i = 0; i < ingredientItems.Length; i++) {
				if (i < target.ingredientsId.Length) {
					int tempId = target.ingredientsId [i];
					temp = backpack.Find (x => x.type == tempId);

					if (!type2Amount.ContainsKey (tempId)) {
						type2Amount.Add (tempId, (temp != null) ? temp.amount : 0);
						typeAmount.Add (tempId, 1);
					} else {
						typeAmount [tempId]++;
					}

					bool exist;
					if (type2Amount [tempId] <= 0) {
						exist = false;
						ableAmount = 0;
					} else {
						exist = true;
						type2Amount [tempId]--;
					}
					ingredientItems [i].setIngredientInfo (new ItemInfoObject (tempId, 0), true, exist);
				} else {
					ingredientItems [i].hide ();
				}
			}

			// The craftable count is the smallest stock divided by need over all types; for
			// example, 5 held of a type needed twice allows 2. The drager can be grabbed only when
			// this count is at least 1.
			if (ableAmount > 0) {
				foreach (var tmp in typeAmount) {
					temp = backpack.Find (x => x.type == tmp.Key);
					int rem = (temp != null) ? Mathf.FloorToInt (temp.amount / tmp.Value) : 0;
					if(rem < ableAmount) {
						ableAmount = rem;
					}
				}

				if (ableAmount <= 0) {
					formulaDragerCollider.enabled = false;
				} else {
					formulaDragerCollider.enabled = true;
				}
			}
			else {
				formulaDragerCollider.enabled = false;
			}

			resultItem.setIngredientInfo (new ItemInfoObject (target.product.type, target.product.amount), true, true);
			int productLevel = dbManager.itemSettings [target.product.type].level;
			// The locale key is the enum name of type minus level plus 1, followed by the level.
			// For example, product type 105 at level 3 uses the name of value 103 plus "3".
			string productKey = ((DatabaseManager.ItemType)(target.product.type - productLevel + 1)).ToString () + productLevel.ToString ();
			formulaNameLabel.setText (dbManager.localeString (new object[] { "items", productKey, "name" }));
			formulaLevelLabel.setText (dbManager.localeString (new object[] { "dialogs", "battleItem", "formula" }) + level.ToString ());
			amountLabel.text = ableAmount.ToString ();
		} else {
			// Locked formulas show ??? everywhere and cannot be dragged.
			formulaDragerCollider.enabled = false;
			for (i = 0; i < ingredientItems.Length; i++) {
				ingredientItems [i].setIngredientInfo (null, false, false);
			}
			resultItem.setIngredientInfo (null, false, false);
			formulaNameLabel.setText ("???");
			formulaLevelLabel.setText ("???");
			amountLabel.text = "???";
		}

		// Puts the drager back at its rest position on every refresh.
		formulaDrager.localPosition = new Vector3 (1.11f, 0.1f, -0.2f);
	}

	public override void show ()
	{
		updateInfo ();
		base.show ();
	}

	public override void hide ()
	{
		formulaDragerCollider.enabled = false;
		base.hide ();
	}

	public void startDragRecipe (GameObject go, Vector2 delta) {
		for (int i = 0; i < formulaDragerIcons.Length; i++) {
			// Drag icon i shows ingredient i, so the formula must list at least as many
			// ingredients as there are drag icons.
			formulaDragerIcons[i].sprite = dbManager.getItemIcon (target.ingredientsId [i]);
		}
		manufacturePage.startDragging (target);
		isDragging = true;
	}

	/// <summary>
	/// Parks the item at z 50; showAnItem brings it back to z -0.1.
	/// </summary>
	protected void hideAnItem (Transform i)
	{
		Vector3 temp = i.localPosition;
		temp.z = 50.0f;
		i.localPosition = temp;
	}

	protected void showAnItem (Transform i)
	{
		Vector3 temp = i.localPosition;
		temp.z = -0.1f;
		i.localPosition = temp;
	}
}
