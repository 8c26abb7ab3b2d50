using UnityEngine;

/// <summary>
/// The combat skill of the chosen dino on the battle preparation panel: its name and
/// description.
/// </summary>
public class DinoAbilityDescForCombat : UIComponent
{
	public TextMeshEx nameLabel;
	public TextMeshEx descLabel;

	private DatabaseManager dbManager;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
	}

	public void setDino(DinoDynamicInfoObject dinoInfo)
	{
		if (nameLabel != null) {
			nameLabel.setText(dbManager.localeString("dinos", dinoInfo.staticDataID, "skillName"));
		}
		if (descLabel != null) {
			descLabel.setText(dbManager.localeString("dinos", dinoInfo.staticDataID, "skillDesc"));
		}
	}
}
