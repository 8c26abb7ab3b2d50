using UnityEngine;

/// <summary>
/// The battle-item workshop page: a list of recipes (FormulaScrollAdder) of the category chosen in
/// the sorting bubble, and a workbench a recipe is dragged onto. sortingOption is the first formula
/// id of the chosen category; a category holds five formulas.
/// </summary>
public class ManufacturePage : UIComponent
{
	/// <summary>The first formula id of each category; None shows no recipes.</summary>
	public enum RecipeOptions
	{
		None = 0,
		potion = 1,
		bomb = 6,
		trap = 11,
		totem = 16,
		soldier = 21,
		special = 26
	}

	/// <summary>The categories of the sorting bubble, by the id of their button.</summary>
	public enum SortingCatalog
	{
		potion = 1,
		bomb = 6,
		trap = 11,
		totem = 16,
		soldier = 21,
		special = 26
	}

	public int sortingOption = (int)RecipeOptions.None;

	private FormulaScrollAdder formulaScrollAdder;
	private SortingSelectBubble sortingSelectBubble;
	private Collider2D workbench;
	private SpriteRenderer workbenchIcon;
	private FormulaInfoObject draggingRecipe;

	/// <summary>The recipe lying on the workbench, or null.</summary>
	public FormulaInfoObject chosenRecipe { get; private set; }

	public void initialize()
	{
		formulaScrollAdder = transform.Find("ScrollField").GetComponent<FormulaScrollAdder>();
		formulaScrollAdder.initializingAdder(this);
		sortingSelectBubble = transform.Find("SortingSelectBubble").GetComponent<SortingSelectBubble>();
		sortingSelectBubble.onSortSelected += selectCategory;
		foreach (BattleItemFormulaFilterButton b in sortingSelectBubble.GetComponentsInChildren<BattleItemFormulaFilterButton>())
			b.initialize(sortingSelectBubble);
		sortingSelectBubble.hide();
		Transform t = transform.Find("Workbench");
		workbench = t.GetComponent<Collider2D>();
		workbenchIcon = t.Find("Icon").GetComponent<SpriteRenderer>();
	}

	public void selectCategory(int catalog)
	{
		sortingOption = catalog;
		formulaScrollAdder.updateInfo();
	}

	public void startDragging(FormulaInfoObject recipe)
	{
		draggingRecipe = recipe;
	}

	/// <summary>A recipe let go over the workbench is put on it; anywhere else it is dropped.</summary>
	public void releaseRecipe()
	{
		Vector3 p = CameraControl.convertMousePositionToWorld(Input.mousePosition, workbench.transform.position.z);
		if (draggingRecipe != null && workbench.OverlapPoint(p))
		{
			chosenRecipe = draggingRecipe;
			workbenchIcon.sprite = DatabaseManager.getRuntime().getItemIcon(chosenRecipe.product.type);
		}
		draggingRecipe = null;
	}
}
