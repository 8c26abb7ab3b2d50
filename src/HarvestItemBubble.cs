using System.Collections.Generic;
using UnityEngine;

namespace SLGFramework
{
	/// <summary>
	/// The bubble over a production house: one icon for each finished production ("Done"), one for
	/// "still working", and the bonus-hour and new-space marks. It has a slot per possible icon
	/// (children "Slot0", "Slot1" ...); the icons fill the slots from the first, and the bubble hides
	/// when there is nothing to show.
	/// </summary>
	public class HarvestItemBubble : MonoBehaviour
	{
		public Transform donePrefab;
		public Transform workingPrefab;
		public Transform bonusHourPrefab;
		public Transform newSpacePrefab;
		List<Transform> slots = new List<Transform>();
		List<Transform> icons = new List<Transform>();

		public void initialize(int slotCount)
		{
			slots.Clear();
			for (int i = 0; i < slotCount; ++i)
			{
				Transform slot = transform.Find("Slot" + i);
				if (slot == null)
				{
					slot = new GameObject("Slot" + i).transform;
					slot.parent = transform;
					slot.localPosition = new Vector3(0.45f * i, 0f, 0f);
				}
				slots.Add(slot);
			}
			updateInfo(0, 0, false, false);
		}

		public void updateInfo(int doneCount, int workingCount, bool isBonusHour, bool isNewSpaceUnlock)
		{
			foreach (Transform icon in icons)
				Destroy(icon.gameObject);
			icons.Clear();

			List<Transform> wanted = new List<Transform>();
			for (int i = 0; i < doneCount; ++i)
				wanted.Add(donePrefab);
			for (int i = 0; i < workingCount; ++i)
				wanted.Add(workingPrefab);
			if (isBonusHour)
				wanted.Add(bonusHourPrefab);
			if (isNewSpaceUnlock)
				wanted.Add(newSpacePrefab);

			for (int i = 0; i < wanted.Count && i < slots.Count; ++i)
			{
				if (wanted[i] == null)
					continue;
				Transform icon = Instantiate(wanted[i]);
				icon.parent = slots[i];
				icon.localPosition = Vector3.zero;
				icons.Add(icon);
			}
			gameObject.SetActive(icons.Count > 0);
		}
	}
}
