/*
 * Registers a callback with the house base that opens the guild dialogs at the guild skill entry.
 */
using UnityEngine;

public class GuildSkill : UIGeneralHouse
{
	void Start()
    {
		base.initialize(() =>
			WindowManager.getRuntime().open("guildDialogs", GuildDialogs.GuildDialogEntry.guildSkill, transform)
		);
	}
}
