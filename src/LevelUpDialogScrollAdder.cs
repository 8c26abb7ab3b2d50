using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list in the tribe level-up dialog of what the new level opens: each building kind whose
/// build limit grew, with its new limit. showUnlockListAnim pops the rows in one after another.
/// </summary>
public class LevelUpDialogScrollAdder : UIScrollFieldAdder
{
	public Transform unlockDisplayPrefab;
	public float rowHeight = 0.8f;
	public float popTime = 0.15f;
	DatabaseManager dbManager;
	List<Transform> items = new List<Transform>();
	List<KeyValuePair<HouseType, int>> unlocks = new List<KeyValuePair<HouseType, int>>();

	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		base.initializingAdder();
	}

	/// <summary>Collects the building kinds whose limit at the tribe's level is above the one below it.</summary>
	public override void updateInfo()
	{
		unlocks.Clear();
		int level = dbManager.tribeInfo.tribalLevel;
		DatabaseManager.BuildLimit now;
		if (dbManager.buildLimit.TryGetValue(level, out now))
		{
			DatabaseManager.BuildLimit before;
			dbManager.buildLimit.TryGetValue(level - 1, out before);
			foreach (KeyValuePair<HouseType, int> pair in now.limits)
			{
				int old = before != null ? before.getLimit(pair.Key) : 0;
				if (pair.Value > old)
					unlocks.Add(new KeyValuePair<HouseType, int>(pair.Key, pair.Value));
			}
		}

		for (int i = items.Count; i < unlocks.Count; i++)
			createNewElement(i);
		for (int i = 0; i < items.Count; i++)
		{
			if (i < unlocks.Count)
			{
				TextMeshEx label = items[i].GetComponentInChildren<TextMeshEx>();
				if (label != null)
					label.setText(dbManager.localeString("houses", ((int)unlocks[i].Key).ToString(), "name") + " x" + unlocks[i].Value);
				items[i].localScale = Vector3.zero;
				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}
		resetContentSize();
	}

	protected override void createNewElement(int i)
	{
		Transform item = Instantiate(unlockDisplayPrefab);
		item.parent = content.transform;
		item.localPosition = new Vector3(padding.x, -padding.y - rowHeight * (i + 0.5f), -0.1f);
		items.Add(item);
	}

	/// <summary>Pops the rows in, one after another.</summary>
	public IEnumerator showUnlockListAnim()
	{
		for (int i = 0; i < unlocks.Count && i < items.Count; i++)
		{
			float t = 0f;
			while (t < popTime)
			{
				t += Time.deltaTime;
				items[i].localScale = Vector3.one * Mathf.Clamp01(t / popTime);
				yield return null;
			}
			items[i].localScale = Vector3.one;
			SFXspeaker.play(gameObject, "click", 0.5f);
		}
	}

	/// <summary>The content is as tall as its rows, and never shorter than the field.</summary>
	public void resetContentSize()
	{
		content.width = scrollField.width;
		content.height = Mathf.Max(scrollField.height, padding.y + padding.w + rowHeight * unlocks.Count);
		content.transform.localPosition = Vector3.zero;
	}
}
