/*
 * Lays out one cell per dino in the dialog's shownDinos, in rows of itemInRow, and fills each cell
 * from the dino at the same index. Cells are created only as the list grows and are hidden, not
 * destroyed, when it shrinks, so each updateInfo rewrites a cell's id and a tap resolves to
 * whatever dino the cell shows now. The dialog must hand itself over through initializingAdder
 * before updateInfo runs, since updateInfo reads its shownDinos and selectedDino.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grid of dinos in the dino list: one cell per dino the dialog shows, with its icon, level
/// and a mark while selected. Tapping a cell toggles its selection in the dialog; its
/// DinoInfoButton child opens the dino's info.
/// </summary>
public class DinoListScrollAdder : UIScrollFieldAdder
{
	public Transform dinoCellPrefab;
	public int itemInRow = 4;

	public List<Transform> items = new List<Transform>();

	private DinoListDialog dialog;
	private float itemWidth = 1f;
	private float itemHeight = 1f;

	public void initializingAdder(DinoListDialog dialog)
	{
		this.dialog = dialog;
		base.initializingAdder();
	}

	public override void updateInfo()
	{
		List<DinoDynamicInfoObject> dinos = dialog.shownDinos;
		// Only the missing cells are created; the ones already made are reused.
		for (int i = items.Count; i < dinos.Count; i++)
			createNewElement(i);
		for (int i = 0; i < items.Count; i++)
		{
			if (i >= dinos.Count)
			{
				hideAnItem(items[i]);
				continue;
			}
			DinoDynamicInfoObject d = dinos[i];
			items[i].GetComponent<UIComponent>().id = d.id;
			items[i].Find("Icon").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + d.curSkin.ToString("00000"));
			items[i].Find("Level").GetComponent<TextMeshEx>().setText("LV" + d.level);
			items[i].Find("Selected").GetComponent<Renderer>().enabled = dialog.selectedDino.Contains(d.id);
			showAnItem(items[i]);
		}
		// Ceiling division: 9 dinos with 4 per row give (9 + 3) / 4 = 3 rows.
		int rows = (dinos.Count + itemInRow - 1) / itemInRow;
		content.width = scrollField.width;
		content.height = Mathf.Max(scrollField.height, padding.y + padding.w + rows * (itemHeight + margin.y + margin.w));
	}

	protected override void createNewElement(int i)
	{
		Transform item = Instantiate(dinoCellPrefab);
		UIComponent c = item.GetComponent<UIComponent>();
		content.addChild(c);
		// Each new cell reports its size, and the height in updateInfo uses the last one; it stays
		// 1 until a cell exists.
		itemWidth = c.width;
		itemHeight = c.height;
		int row = i / itemInRow, col = i % itemInRow;
		item.localPosition = new Vector3(padding.x + margin.x + col * (itemWidth + margin.x + margin.z) + itemWidth / 2f,
			-(padding.y + margin.y + row * (itemHeight + margin.y + margin.w) + itemHeight / 2f), -0.1f);
		UIEventListener l = item.GetComponent<UIEventListener>();
		l.OnTapDelegateList += tapped;
		l = item.Find("DinoInfoButton").GetComponent<UIEventListener>();
		l.OnTapDelegateList += infoTapped;
		items.Add(item);
	}

	void tapped(GameObject go)
	{
		dialog.toggleDino(go.GetComponent<UIComponent>().id);
	}

	void infoTapped(GameObject go)
	{
		// The info button sits inside a cell, so the dino id comes from its parent cell.
		dialog.showDinoInfo(go.transform.parent.GetComponent<UIComponent>().id);
	}
}
