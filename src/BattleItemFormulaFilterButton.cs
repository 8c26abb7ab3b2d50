/*
 * A button for one crafting recipe category inside the sorting bubble. It shows an icon, a
 * localized name and two counts out of 5, and a tap or press end calls
 * sortingSelectBubble.selectSort. The currently selected category is drawn dimmed and this
 * component is disabled. initialize must run before setItem, because updateInfo uses dbManager,
 * the icon sheet and the bubble.
 */
using UnityEngine;

public class BattleItemFormulaFilterButton : UIButton
{
	private DatabaseManager dbManager;
	SortingSelectBubble sortingSelectBubble;
	
	// Components
	public SpriteRenderer icon;
	public TextMeshEx nameLabel;
	public UILabel okCntHint;
	public UILabel okCntLabel;
	public UILabel unlockCntHint;
	public UILabel unlockCntLabel;
	
	// Data

	private int okCnt;
	private int unlockCnt;
	
	// Resources
	private SpriteSheet icons;

	public void initialize(SortingSelectBubble sortingSelectBubble)
	{
		dbManager = DatabaseManager.getRuntime();
		this.sortingSelectBubble = sortingSelectBubble;
		okCntHint.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "battleItem", "formulaSelect", "ok"));
		unlockCntHint.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "battleItem", "formulaSelect", "unlock"));
		
		icons = new SpriteSheet("UI/HouseDialog/Textures/BattleItemSorting");
		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += sortingSelectBubble.selectSort;
		listener.OnPressEndDelegateList += sortingSelectBubble.selectSort;
	}

	public void setItem(int target, int okCnt, int unlockCnt)
	{
		// id comes from UIButton. It serves as the icon key, as the ManufacturePage.SortingCatalog
		// value whose name is the locale key, and as the value compared with selectedId.
		this.id = target;
		this.okCnt = okCnt;
		this.unlockCnt = unlockCnt;
		
		updateInfo();
	}

	void updateInfo()
	{
		icon.sprite = icons.get(id.ToString());
		nameLabel.setText(dbManager.localeString("dialogs", "battleItem", "formulaSelect", ((ManufacturePage.SortingCatalog)id).ToString()));
		// Both counts are shown against a fixed total of 5.
		okCntLabel.text = okCnt.ToString()+"/5";
        unlockCntLabel.text = unlockCnt.ToString() + "/5";

		// Both branches set every colour, because a button keeps its state between calls. For
		// example, a button dimmed as the old selection returns to full white once another id is
		// selected.
		if(sortingSelectBubble.selectedId == id)
		{
			this.enabled = false;
			this.nameLabel.color = new Color(1f, 1f, 1f, 0.5f);
			this.okCntHint.color = new Color(1f, 1f, 1f, 0.5f);
			this.okCntLabel.color = new Color(1f, 1f, 1f, 0.5f);
			this.unlockCntHint.color = new Color(1f, 1f, 1f, 0.5f);
			this.unlockCntLabel.color = new Color(1f, 1f, 1f, 0.5f);
		}
		else
		{
			this.enabled = true;
			this.nameLabel.color = new Color(1f, 1f, 1f, 1f);
			this.okCntHint.color = new Color(1f, 1f, 1f, 1f);
			this.okCntLabel.color = new Color(1f, 1f, 1f, 1f);
			this.unlockCntHint.color = new Color(1f, 1f, 1f, 1f);
			this.unlockCntLabel.color = new Color(1f, 1f, 1f, 1f);
		}
	}
}
