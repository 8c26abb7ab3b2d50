using UnityEngine;

/// <summary>
/// One nation's row on the battle situation bar: its flag, standing, stations held and total
/// score, a bonus-hour mark when the player's nation earns the production bonus, and a button that
/// opens the nation's rankings and rewards.
/// </summary>
public class NationWarStituationDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private NationWarBattleSituationBar situationBar;
	private NationWarRankingInfo info;

	public SpriteRenderer nationFlag;
	public Sprite[] nationFlagSprites = new Sprite[3];
	public UILabel rankingLabel;
	public UILabel battlePointLabel;
	public UILabel totalScoreLabel;
	public UIIcon bonusHourMark;
	public UIButton rewardBtn;

	public void initialize(NationWarBattleSituationBar situationBar)
	{
		dbManager = DatabaseManager.getRuntime();
		this.situationBar = situationBar;

		UIEventListener listener = rewardBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += checkRankingReward;
		listener.OnPressEndDelegateList += checkRankingReward;
	}

	public void updateInfo(NationWarRankingInfo info)
	{
		this.info = info;

		nationFlag.sprite = nationFlagSprites[info.nationID];
		// A nation without a standing yet (no scores read) shows "--".
		rankingLabel.text = info.nationRanking > 0 ? info.nationRanking.ToString() : "--";
		battlePointLabel.text = info.nationBattlePointNum.ToString();
		totalScoreLabel.text = UILabel.getGMK1formatedNumber(info.nationTotalSrore, info.nationTotalSrore >= 100000 ? UILabel.getMagnitudeOrder(info.nationTotalSrore) : "1");

		if (info.isBonusHour(dbManager))
		{
			bonusHourMark.show();
		}
		else
		{
			bonusHourMark.hide();
		}
	}

	public void checkRankingReward(GameObject go)
	{
		if (info != null)
		{
			situationBar.checkRankingReward(info.nationID);
		}
	}

	public override void hide()
	{
		bonusHourMark.hide();
		base.hide();
	}
}
