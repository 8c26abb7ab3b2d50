using UnityEngine;

/// <summary>
/// On the Database object: dresses villager figures by their avatar (hair, head and body, or one
/// special suit) and country, and gives UI figures the clipping material.
/// </summary>
public class PeopleAtlasManager : MonoBehaviour
{
	private Material cutoffMaterial;

	public void initialize()
	{
		cutoffMaterial = Resources.Load<Material>(NPCatlasManager.cutoffMaterialPath);
	}

	/// <summary>The skin name of an avatar, e.g. "1_h03_f07_b1002", or "1_s9001" for a special suit.</summary>
	public static string getSkinName(People.Data.Avatar avatar, int country)
	{
		if (avatar.isSpecial)
			return country + "_s" + avatar.hair;
		return country + "_h" + avatar.hair.ToString("00") + "_f" + avatar.head.ToString("00") + "_b" + avatar.body;
	}

	public void prepareAvatarSkin(Villager villager, int country, bool isForUI)
	{
		if (villager == null || villager.sAnim == null || villager.data == null)
			return;
		villager.sAnim.skeleton.SetSkin(getSkinName(villager.data.data.avatar, country));
		villager.sAnim.skeleton.SetToSetupPose();
		if (isForUI)
		{
			if (cutoffMaterial == null)
				initialize();
			Renderer r = villager.sAnim.GetComponent<Renderer>();
			if (r != null && cutoffMaterial != null)
				r.sharedMaterial = cutoffMaterial;
		}
	}
}
