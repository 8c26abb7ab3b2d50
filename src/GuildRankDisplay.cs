/*
 * One row of the guild leaderboard: name, initials, level, total skill level, population against
 * capacity, rank number and a medal icon. The scroll adder calls initialize once after
 * instantiating the row. It then calls setGuildRecommandDisplay with a guild and its zero-based
 * position whenever the list is rebuilt. Tapping the bulletin button shows the guild's public
 * bulletin in a popup under the camera filter. Tapping the popup closes it and clears the filter.
 */
using UnityEngine;

public class GuildRankDisplay : UIIcon
{
	DatabaseManager dbManager;

	private TextMeshEx guildName;
	private TextMeshEx guildShortName;
	private UILabel guildLevel;
	private UILabel guildTotalLV;
	private UILabel guildPopulation;
	private UIIcon iconCup;
	private UILabel guildRanking;

	public TextMeshEx rankBandName;
	public TextMeshEx rankPublicBulletin;
	public UIIcon rankPageBulletin;
	public UIButton guildBulletinBtn;

	private GuildRankScrollAdder rankScrollAdder;
	private Transform bulletinPos;

	private GuildSummaryInfoObject data;
	private int index;

	private Sprite goldMedal;
	private Sprite silverMedal;
	private Sprite bronzeMedal;
	private Sprite normalMedal;

	public void initialize(GuildRankScrollAdder rankScrollAdder)
	{
		dbManager = DatabaseManager.getRuntime();
		// The popup is placed relative to the scroll field's parent, so it lands in the same spot
		// whichever row opens it.
		bulletinPos = rankScrollAdder.transform.parent;

		guildName = transform.Find("GuildName").GetComponent<TextMeshEx>();
		guildShortName = transform.Find("GuildShortName").GetComponent<TextMeshEx>();
		guildLevel = transform.Find("GuildLevel").GetComponent<UILabel>();
		guildTotalLV = transform.Find("GuildTotalLV").GetComponent<UILabel>();
		guildPopulation = transform.Find("GuildPopulation").GetComponent<UILabel>();
		iconCup = transform.Find("IconCup").GetComponent<UIIcon>();
		guildRanking = transform.Find("GuildRanking").GetComponent<UILabel>();

		goldMedal = Resources.Load<Sprite>("UI/RankingDialog/Textures/icon_NO1");
		silverMedal = Resources.Load<Sprite>("UI/RankingDialog/Textures/icon_NO2");
		bronzeMedal = Resources.Load<Sprite>("UI/RankingDialog/Textures/icon_NO3");
		normalMedal = Resources.Load<Sprite>("UI/RankingDialog/Textures/icon_RankAfter4");

		transform.Find("TotalLVTitle").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "createGuild", "totalBandSkillLv"));

		UIEventListener uiEvent;

		uiEvent = guildBulletinBtn.GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += showGuildBulletin;
		uiEvent.OnPressEndDelegateList += showGuildBulletin;

		uiEvent = rankPageBulletin.GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += hideBulletin;
		uiEvent.OnPressEndDelegateList += hideBulletin;

		hide();
	}

	void updateInfo()
	{
		guildName.setText(data.name);
		guildShortName.setText(data.initials);
		guildLevel.text = data.level.ToString();
		guildTotalLV.text = data.totalSkillLv.ToString();
		// Capacity is read from the settings for skill 1, at the guild's level in that skill. For
		// example, population 12 with an effect of 20 shows "12/20".
		guildPopulation.text = data.population.ToString() + "/" +
				dbManager.guildSettings.skillInfo[1][data.skillInfo[1]].effect.ToString();
		// index is zero-based, so row 0 shows "1".
		guildRanking.text = (index + 1).ToString();

		// Positions 0, 1 and 2 get the gold, silver and bronze icons; every later row uses the
		// same generic icon.
		if (index == 0) {
			iconCup.GetComponent<SpriteRenderer>().sprite = goldMedal;
		} else if (index == 1) {
			iconCup.GetComponent<SpriteRenderer>().sprite = silverMedal;
		} else if (index == 2) {
			iconCup.GetComponent<SpriteRenderer>().sprite = bronzeMedal;
		} else {
			iconCup.GetComponent<SpriteRenderer>().sprite = normalMedal;
		}
	}

	public void setGuildRecommandDisplay(GuildSummaryInfoObject data, int index) {
		this.data = data;
		this.index = index;
		updateInfo();
	}

	public void showGuildBulletin(GameObject go)
	{
		onShowBulletin();
	}

	public void onShowBulletin()
	{
		CameraControl.getRuntime().showFilter(-6);
		rankBandName.setText(data.name);
		rankPublicBulletin.setText(data.outerBulletin);
		// The popup goes 0.7 units below the anchor and keeps its own depth.
		Vector3 pos = new Vector3(bulletinPos.position.x, bulletinPos.position.y - 0.7f, rankPageBulletin.transform.position.z);
		rankPageBulletin.transform.position = pos;
		// With a full-screen collider, a tap anywhere reaches hideBulletin and closes the popup.
		UIEventListener.setToFullScreen(rankPageBulletin.GetComponent<BoxCollider2D>());
		rankPageBulletin.show();
	}

	void hideBulletin(GameObject go)
	{
		CameraControl.getRuntime().hideFilter();
		rankPageBulletin.hide();
	}

	public override void hide()
	{
		// Hiding the row also hides its popup, so a bulletin does not stay visible after its row
		// is hidden.
		rankPageBulletin.hide();
		base.hide();
	}
}
