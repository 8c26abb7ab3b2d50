/*
 * Builds a scrolling list of dinosaur skins grouped into series by theme. setupData puts every
 * skin with a nonzero themeId into a per-theme list and orders each list by sortingWeight.
 * setupItems then walks the series in themeId order. For each series, setupSeries places a title
 * and a grid of skin displays and returns where the next series starts. The final position sizes
 * the content area and decides whether the empty hint shows. initializingAdder must run first,
 * since it fetches the database and dialog these steps use.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoSkinScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private DinoLabDialog dinoLabDialog;

	/// <summary>
	/// Each pair holds a themeId and the index of that theme's list in skins; the index survives
	/// the sort by themeId, so each title still finds its own skins.
	/// </summary>
	private List<Pair<int, int>> series = new List<Pair<int, int>>();
	private List<List<int>> skins = new List<List<int>>();

	public int itemInRow;
	public float titleHeight;
	public float seriesSpacing;

	public Transform seriesLabelPrefab;
	public Transform skinDisplayPrefab;

	public TextMeshEx emptyHint;

	public void initializingAdder (DinoLabDialog dinoLabDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.dinoLabDialog = dinoLabDialog;
		base.initializingAdder();
		setupData();
		setupItems();
	}

	private void setupData() {
		series.Clear();
		skins.Clear();

		// classification
		int index = 0;
		foreach(KeyValuePair<int,DinoSkinStaticInfoObject> dio in dbManager.dinoSkinsStatic) {
			// Skins with themeId 0 belong to no series and are left out of the list.
			if(dio.Value.themeId == 0) continue;
			int seriesIndex = series.FindIndex(x => (x.first == dio.Value.themeId));
			if(seriesIndex < 0) {
				series.Add(new Pair<int, int>(dio.Value.themeId, index));
				seriesIndex = index;
				skins.Add(new List<int>());
				index ++;
			}
			else {
				seriesIndex = series[seriesIndex].second;
			}
			skins[seriesIndex].Add(dio.Key);
		}
		series.Sort((x, y) => x.first.CompareTo(y.first));

		// sorting
		for(int i=0; i<skins.Count; i++) {
			skins[i].Sort((x, y) => sortingWeight(x).CompareTo(sortingWeight(y)));
		}
	}

	/// <summary>
	/// Free skins (cost 0 or less) weigh cost plus id, so they order by id; paid skins weigh the
	/// discounted price rounded down. For example, cost 200 with discount 0.25 gives 150, while a
	/// free skin with id 12 gives 12.
	/// </summary>
	private int sortingWeight(int skinID) {
		DinoSkinStaticInfoObject dio = dbManager.dinoSkinsStatic[skinID];
		int price = dio.cost;
		if(price <= 0) {
			price += dio.id;
		}
		else {
			price = Mathf.FloorToInt(price * (1f - dio.discount));
		}
		return price;
	}

	private void setupItems() {
		Vector3 startPos = new Vector3(padding.x, -1f * padding.y, -0.1f);
		for(int i=0; i<series.Count; i++) {
			startPos = setupSeries(startPos, i);
		}
		startPos += Vector3.down * padding.w;

		content.width = scrollField.width;
		// Content is at least as tall as the scroll field; e.g. a layout ending at y = -9 in a
		// field 6 high gives height 9, and one ending at -4 gives 6.
		content.height = -1f * startPos.y > scrollField.height ? -1f * startPos.y : scrollField.height;
		
		if(series.Count > 0) {
			emptyHint.setText(string.Empty);
		}
		else {
			emptyHint.setText(dbManager.localeString("dialogs", "dinoLab", "noSkin"));
		}
	}

	private Vector3 setupSeries(Vector3 startPos, int i) {
		Transform title = createNewLabel(series[i].first);
		title.localPosition = startPos;
		
		Vector3 newPos = startPos + Vector3.down * (titleHeight + 0.64f) + Vector3.right * (margin.x + 0.64f);
		int currentInRow = 0;
		foreach(int j in skins[series[i].second]) {
			DinoSkinListDisplay tmpDisplay = createNewElement(j, skins[series[i].second].ToArray());
			tmpDisplay.transform.localPosition = newPos;

			currentInRow ++;
			// After itemInRow displays the row wraps: it drops by one display height plus the
			// vertical margins, and x returns to the indented row start.
			if(currentInRow >= itemInRow) {
				newPos += Vector3.down * (tmpDisplay.height + margin.w + margin.y);
				newPos.x = startPos.x + margin.x + 0.64f;
				currentInRow = 0;
			}
			else {
				newPos += Vector3.right * (tmpDisplay.width + margin.z + margin.x);
			}
		}

		if(currentInRow != 0) {
			newPos += Vector3.down * (margin.w + 0.64f + margin.y);
		}
		newPos.x = startPos.x;
		newPos += Vector3.down * seriesSpacing;

		return newPos;
	}

	private DinoSkinListDisplay createNewElement (int skinID, int[] seriesArray) {
		DinoSkinListDisplay newItem = GameObject.Instantiate(skinDisplayPrefab).GetComponent<DinoSkinListDisplay>();
		newItem.initialize(dinoLabDialog);
		newItem.setSkin(dbManager.dinoSkinsStatic[skinID], seriesArray);
		content.addChild(newItem);

		newItem.transform.localPosition = new Vector3(0, 0, 50);
		return newItem;
	}

	private Transform createNewLabel (int seriesID) {
		Transform title = GameObject.Instantiate(seriesLabelPrefab);
		title.GetComponent<TextMeshEx>().setText(dbManager.localeString("dinoSkins","series",seriesID.ToString()));
		content.addChild(title.GetComponent<UIComponent>());
		title.localPosition = new Vector3(0, 0, 50);
		return title;
	}
}
