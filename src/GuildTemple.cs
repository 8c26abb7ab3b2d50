/*
 * Opens the altar entry of the guild dialogs for root through the house base; root also anchors
 * the bump effect.
 */
using UnityEngine;

public class GuildTemple : UIGeneralHouse
{
	public Transform root;

	void Start() {
		base.initialize(() =>
			WindowManager.getRuntime().open("guildDialogs", GuildDialogs.GuildDialogEntry.altar, root, false)
		);

		GetComponent<HouseBumper>().initialize(root);
	}
}
