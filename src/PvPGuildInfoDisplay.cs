/*
 * Fills the text labels of a guild summary.
 */
using UnityEngine;

/// <summary>
/// The opponent's guild on the opponent selection screen: its initials, name and level.
/// </summary>
public class PvPGuildInfoDisplay : UIComponent
{
	private TextMeshEx initialsLabel;
	private TextMeshEx nameLabel;
	private TextMeshEx levelLabel;

	/// <summary>
	/// Must run before setGuild; a missing child leaves its label null, and setGuild then skips it.
	/// </summary>
	public void initialize()
	{
		initialsLabel = findLabel("Initials");
		nameLabel = findLabel("Name");
		levelLabel = findLabel("Level");
	}

	private TextMeshEx findLabel(string childName)
	{
		Transform child = transform.Find(childName);
		return child != null ? child.GetComponent<TextMeshEx>() : null;
	}

	public void setGuild(GuildSummaryInfoObject guild)
	{
		if (initialsLabel != null) {
			initialsLabel.setText(guild.initials);
		}
		if (nameLabel != null) {
			nameLabel.setText(guild.name);
		}
		if (levelLabel != null) {
			// For example, level 12 shows "LV.12".
			levelLabel.setText("LV." + guild.level);
		}
	}
}
