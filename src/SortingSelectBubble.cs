using UnityEngine;

/// <summary>
/// A bubble of category buttons (BattleItemFormulaFilterButton) for sorting a list. Tapping a
/// button makes its id the selected one, tells the listeners and closes the bubble.
/// </summary>
public class SortingSelectBubble : UIComponent
{
	public delegate void SortDelegate(int selectedId);

	public int selectedId = -1;
	public SortDelegate onSortSelected;

	public void selectSort(GameObject go)
	{
		UIComponent c = go.GetComponent<UIComponent>();
		if (c == null)
			return;
		selectedId = c.id;
		hide();
		if (onSortSelected != null)
			onSortSelected(selectedId);
	}
}
