using UnityEngine;

namespace Entities
{
	/// <summary>
	/// Over a scouted tower: its level and how many villagers defend it, so the player can judge it
	/// before a raid.
	/// </summary>
	public class HouseAbilityHint : MonoBehaviour
	{
		public void initialize(Tower tower, TribalManager tribalManager)
		{
			transform.parent = tower.transform;
			transform.localPosition = new Vector3(0.7f, 3.6f, -0.1f);
			DatabaseManager dbm = DatabaseManager.getRuntime();
			TextMeshEx level = transform.Find("Level") != null ? transform.Find("Level").GetComponent<TextMeshEx>() : null;
			if (level != null)
				level.setText(dbm.localeStringWithValue(tower.level, "dialogs", "house", "level"));
			TextMeshEx defenders = transform.Find("Defenders") != null ? transform.Find("Defenders").GetComponent<TextMeshEx>() : null;
			if (defenders != null)
				defenders.setText(tower.defendedAreaPeopleSequence.Count.ToString());
		}
	}
}
