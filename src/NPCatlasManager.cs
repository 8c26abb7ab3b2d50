using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the Database object: puts named skins on the figures of dinos and NPCs, and gives figures
/// drawn in UI windows the material that clips them to their window.
/// </summary>
public class NPCatlasManager : MonoBehaviour
{
	public const string cutoffMaterialPath = "Materials/SkeletonCutoff";

	private Material cutoffMaterial;

	public void initialize()
	{
		cutoffMaterial = Resources.Load<Material>(cutoffMaterialPath);
	}

	/// <summary>Puts the named skin on a figure drawn in UI, with the clipping material.</summary>
	public void applyCutoffSkin(string skinName, SkeletonAnimation sAnim)
	{
		if (sAnim == null)
			return;
		sAnim.skeleton.SetSkin(skinName);
		sAnim.skeleton.SetToSetupPose();
		if (cutoffMaterial == null)
			initialize();
		Renderer r = sAnim.GetComponent<Renderer>();
		if (r != null && cutoffMaterial != null)
			r.sharedMaterial = cutoffMaterial;
	}
}
