/*
 * Fills a vertical scroll list with one FormulaDisplay for each formula in the manufacture page's
 * chosen group, reusing displays and hiding extras. updateInfo rebuilds the list, creates missing
 * displays, gives each display its formula and sizes the content. initializingAdder must run first
 * so that dbManager and manufacturePage are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormulaScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private ManufacturePage manufacturePage;
	public Transform formulaDisplayPrefab;
	private List<FormulaInfoObject> recipeList = new List<FormulaInfoObject>();
	private List<Transform> items = new List<Transform> ();

	public void initializingAdder(ManufacturePage manufacturePage) {
		dbManager = DatabaseManager.getRuntime ();
		this.manufacturePage = manufacturePage;
		base.initializingAdder ();
	}

	public override void updateInfo ()
	{
		getRecipeList ();
		if (items.Count < recipeList.Count) {
			for (int i = items.Count; i < recipeList.Count; i++) {
				createNewElement (i);
			}
		}

		for (int i = 0; i < items.Count; i++) {
			if (i < recipeList.Count) {
				items [i].GetComponent<FormulaDisplay>().setTargetItem(recipeList[i]);
				showAnItem (items [i]);
			}
			else
			{
				hideAnItem (items [i]);
			}
		}

		content.width = scrollField.width;
		// Three or fewer formulas keep the field's height. More formulas add one row height plus
		// the vertical margins for each formula.
		if (recipeList.Count <= 3) {
			content.height = scrollField.height;
		} else {
			content.height = padding.y + padding.w;	
			content.height += items [0].GetComponent<UIComponent>().height * (recipeList.Count);
			content.height += (margin.y + margin.w) * (recipeList.Count);
		}
	}

	private void getRecipeList() {
		recipeList.Clear ();
		// sortingOption also serves as the first formula id of a group of five, so 200 selects ids
		// 200 to 204, sorted ascending. None leaves the list empty.
		if ((ManufacturePage.RecipeOptions)manufacturePage.sortingOption == ManufacturePage.RecipeOptions.None) {
			return;
		}

		foreach(var item in dbManager.formulaSettings) {
			if (manufacturePage.sortingOption <= item.Value.formulaId && item.Value.formulaId < manufacturePage.sortingOption + 5) {
				recipeList.Add (item.Value);
			}
		}

		recipeList.Sort (delegate(FormulaInfoObject x, FormulaInfoObject y) {
			return x.formulaId.CompareTo(y.formulaId);
		});
	}

	protected override void createNewElement (int i)
	{
		Transform item = Object.Instantiate (formulaDisplayPrefab);
		item.GetComponent<FormulaDisplay> ().initialize (manufacturePage);
		items.Add (item);
		content.addChild (item.GetComponent<UIIcon>());

		Vector3 pos = new Vector3 (1.661f, 0f, -0.1f);
		float height = item.GetComponent<UIComponent> ().height;

		// Each display is placed below the previous one, so displays must be created in index
		// order.
		if (i == 0) {
			pos.y = -1 * (padding.y + margin.y + height / 2.0f);
		} else {
			pos.y = items [i - 1].localPosition.y;
			pos.y -= height + margin.w + margin.y;
		}

		item.localPosition = pos;
	}
}
