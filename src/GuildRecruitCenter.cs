/*
 * Registers a callback with the house base that opens the guild dialogs at the recruit entry.
 */
using UnityEngine;

public class GuildRecruitCenter : UIGeneralHouse
{

    void Start()
    {
		base.initialize(() =>
			WindowManager.getRuntime().open("guildDialogs", GuildDialogs.GuildDialogEntry.recruit, transform)
		);
	}
}
