using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The three soul slots of a dino or tower in an info window: each equipped soul's icon and soul
/// level, an empty frame for a free slot and a lock for a slot not bought yet (-2). Children
/// Soul0 to Soul2 each hold an Icon, a Level and a Lock. The souls are looked up in the target
/// tribe when one is set, in our own tribe otherwise.
/// </summary>
public class DinoSoulDisplay : UIComponent
{
	public const int slotCount = 3;

	private DatabaseManager dbManager;
	private TribalInfoObject targetTribalInfo;
	private SpriteRenderer[] icons = new SpriteRenderer[slotCount];
	private TextMeshEx[] levels = new TextMeshEx[slotCount];
	private Renderer[] locks = new Renderer[slotCount];

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		for (int i = 0; i < slotCount; i++)
		{
			Transform slot = transform.Find("Soul" + i);
			if (slot == null)
				continue;
			Transform t = slot.Find("Icon");
			icons[i] = t != null ? t.GetComponent<SpriteRenderer>() : null;
			t = slot.Find("Level");
			levels[i] = t != null ? t.GetComponent<TextMeshEx>() : null;
			t = slot.Find("Lock");
			locks[i] = t != null ? t.GetComponent<Renderer>() : null;
		}
	}

	public void setTargetTribalInfo(TribalInfoObject tribe)
	{
		targetTribalInfo = tribe;
	}

	public void show(List<int> soulIDs, SoulEquipDialog.FilterType type)
	{
		TribalInfoObject tribe = targetTribalInfo ?? dbManager.tribeInfo;
		for (int i = 0; i < slotCount; i++)
		{
			int id = (soulIDs != null && i < soulIDs.Count) ? soulIDs[i] : -2;
			DinoDynamicInfoObject soul = id > 0 ? tribe.dinos.Find(x => x.id == id) : null;
			if (icons[i] != null)
				icons[i].sprite = soul != null ? Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + soul.curSkin.ToString("00000")) : null;
			if (levels[i] != null)
				levels[i].setText(soul != null ? "S.LV:" + soul.soulLevel : string.Empty);
			if (locks[i] != null)
				locks[i].enabled = id == -2;
		}
		base.show();
	}
}
