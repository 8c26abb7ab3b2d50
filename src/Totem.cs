using UnityEngine;

/// <summary>
/// The tribe's totem on slot 0. It counts among the towers in raids; its look is the tribe's
/// chosen totem skin (photoID_Totem).
/// </summary>
public class Totem : Tower
{
	public void initialize(TribalManager tribalManager)
	{
		HouseDynamicInfoObject data = tribalManager.tribe.houses.Find(x => x.type == (int)HouseType.totem);
		if (data == null)
		{
			data = new HouseDynamicInfoObject(0, (int)HouseType.totem, tribalManager.tribe.tribalLevel, 0, (int)HouseProfitType.Defense, tribalManager.tribe.photoID_Totem, 0, 0, 0,
			                                  new int[0], new int[0], new int[0], false, -1);
		}
		base.initialize(tribalManager, data);
		Transform pivot = transform.Find("Avatar");
		if (pivot != null)
			avatar = pivot;
		updateAvatar();
	}

	/// <summary>Shows the skin the tribe has chosen.</summary>
	public void updateAvatar()
	{
		SpriteRenderer sr = avatar.GetComponent<SpriteRenderer>();
		if (sr != null && tribalManager != null)
			sr.sprite = Resources.Load<Sprite>("Totem/Textures/Totem_" + tribalManager.tribe.photoID_Totem.ToString("000"));
	}
}
