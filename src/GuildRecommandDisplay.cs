using UnityEngine;

/// <summary>
/// One guild a player without a guild may ask to join: its name, short name, level and members,
/// and a join button that hands the guild to the menu's guild flow (MenuDialogs.joinGuild).
/// </summary>
public class GuildRecommandDisplay : UIIcon
{
	private MenuDialogs menuDialogs;

	private TextMeshEx guildName;
	private TextMeshEx guildShortName;
	private UILabel guildLevel;
	private UILabel guildPopulation;

	private GuildSummaryInfoObject data;

	/// <summary>Call once after the row is created; the row starts hidden.</summary>
	public void initialize(MenuDialogs menuDialogs)
	{
		this.menuDialogs = menuDialogs;
		guildName = transform.Find("GuildName").GetComponent<TextMeshEx>();
		guildShortName = transform.Find("GuildShortName").GetComponent<TextMeshEx>();
		guildLevel = transform.Find("GuildLevel").GetComponent<UILabel>();
		guildPopulation = transform.Find("GuildPopulation").GetComponent<UILabel>();

		transform.Find("JoinButton/Label").GetComponent<TextMeshEx>().setText(DatabaseManager.getRuntime().localeString("dialogs", "guildRecommand", "join"));
		UIEventListener listener = transform.Find("JoinButton").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += join;
		listener.OnPressEndDelegateList += join;

		hide();
	}

	public void setGuild(GuildSummaryInfoObject data)
	{
		this.data = data;
		guildName.setText(data.name);
		guildShortName.setText(data.initials);
		guildLevel.text = data.level.ToString();
		guildPopulation.text = data.population.ToString();
	}

	void join(GameObject go)
	{
		menuDialogs.guildToJoin = data;
		menuDialogs.joinGuild.turnOn();
	}
}
