using UnityEngine;

/// <summary>
/// One row of a ranking list: the place, the player's name, guild tag, tribal level and nation, and
/// the row's two score columns (RankingInfoObjectBase.scores). The same row type shows the
/// player's own place under a list.
/// </summary>
public class RankingDisplay : UIIcon
{
	private DatabaseManager dbManager;

	private SpriteRenderer background;
	private SpriteRenderer trophyIcon;
	private UILabel standingsLabel;
	private TextMeshEx nameLabel;
	private TextMeshEx guildLabel;
	private UILabel levelLabel;
	private SpriteRenderer countryMark;
	private UILabel firstScoreLabel;
	private UILabel secondScoreLabel;

	[Header("---- Resource Links -------------------------------")]
	public Sprite normalBG;
	public Sprite selfBG;
	public Sprite firstPlace;
	public Sprite secondPlace;
	public Sprite thirdPlace;
	public Sprite otherPlace;

	private RankingInfoObjectBase data;
	private bool highlight;

	/// <summary>
	/// Call once after the row is created; the row starts hidden.
	/// </summary>
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		background = GetComponent<SpriteRenderer>();
		trophyIcon = transform.Find("TrophyIcon").GetComponent<SpriteRenderer>();
		standingsLabel = transform.Find("Standings").GetComponent<UILabel>();
		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		guildLabel = transform.Find("GuildName").GetComponent<TextMeshEx>();
		levelLabel = transform.Find("Level").GetComponent<UILabel>();
		countryMark = transform.Find("CountryMark").GetComponent<SpriteRenderer>();
		firstScoreLabel = transform.Find("Score1").GetComponent<UILabel>();
		secondScoreLabel = transform.Find("Score2").GetComponent<UILabel>();

		hide();
	}

	/// <summary>
	/// Shows one ranking row. highlight marks the row as the player's own (the self background).
	/// </summary>
	public void setItem(RankingInfoObjectBase data, bool highlight)
	{
		this.data = data;
		this.highlight = highlight || (data != null && data.memberInfo != null && dbManager.userInfo != null && data.memeberID == dbManager.userInfo.memberId);
		updateInfo();
	}

	private void updateInfo()
	{
		if (data == null || data.memberInfo == null)
		{
			return;
		}

		if (background != null)
		{
			background.sprite = highlight && selfBG != null ? selfBG : normalBG;
		}

		// Places 1 to 3 get their own trophy; a place of 0 or below is not ranked and shows "--".
		int place = data.standingsPoint;
		if (place == 1)
		{
			trophyIcon.sprite = firstPlace;
		}
		else if (place == 2)
		{
			trophyIcon.sprite = secondPlace;
		}
		else if (place == 3)
		{
			trophyIcon.sprite = thirdPlace;
		}
		else
		{
			trophyIcon.sprite = otherPlace;
		}
		standingsLabel.text = place > 0 ? place.ToString() : "--";

		nameLabel.setText(data.name);
		guildLabel.setText(string.IsNullOrEmpty(data.guildShortName) ? string.Empty : "[" + data.guildShortName + "]");
		levelLabel.text = data.tribalLevel.ToString();
		countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.country);

		Pair<string, string> scores = data.scores();
		firstScoreLabel.text = scores.first;
		secondScoreLabel.text = scores.second;
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
