/*
 * Summarises the nation war standings. checkBattleSituation builds one NationWarRankingInfo per
 * nation from the war status and sorts them by ranking. updateInfo then feeds them to the display
 * slots in that order, and lowers the title and refresh button when any entry is in a bonus hour.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NationWarRankingInfo {
	public int nationID;
	public int nationRanking;
	public int nationBattlePointNum;
	public int nationTotalSrore;

	public NationWarRankingInfo (int nationID, int nationRanking, int nationBattlePointNum, int nationTotalSrore) {
		this.nationID				= nationID;
		this.nationRanking			= nationRanking;
		this.nationBattlePointNum	= nationBattlePointNum;
		this.nationTotalSrore		= nationTotalSrore;
	}

	/// <summary>
	/// country is compared with nationID + 1, so country counts nations from 1 while nationID
	/// counts from 0: nation 0 matches country 1. The buff for this nation's ranking must also be
	/// above zero.
	/// </summary>
	public bool isBonusHour (DatabaseManager dbManager) {
		return (dbManager.tribeInfo.country == this.nationID + 1 && dbManager.nationWarBuff [this.nationRanking] > 0.0f);
	}
}

public class NationWarBattleSituationBar : UIIcon {
	private DatabaseManager dbManager;
	private WindowManager windowManager;
	public NationWarStituationDisplay[] nationWarRankingDisplayList;
	private List<NationWarRankingInfo> nationWarRankingInfo = new List<NationWarRankingInfo> ();
	private int totalScore;
	public Transform refreshBtn;
	public Transform title;

	public void initialize () {
		this.dbManager = DatabaseManager.getRuntime ();
		this.windowManager = WindowManager.getRuntime ();

		for (int i = 0; i < this.nationWarRankingDisplayList.Length; i++) {
			this.nationWarRankingDisplayList [i].initialize (this);
		}
	}

	public void updateInfo () {
		this.checkBattleSituation ();
		bool isBonusHour = false;
		// This relies on checkBattleSituation having filled three entries, so the display list may
		// hold at most three slots.
		for (int i = 0; i < this.nationWarRankingDisplayList.Length; i++) {
			if (this.nationWarRankingInfo [i].isBonusHour (this.dbManager)) {
				isBonusHour = true;
			}
			this.nationWarRankingDisplayList [i].updateInfo (this.nationWarRankingInfo [i]);
		}

		if (isBonusHour) {
			this.title.localPosition = new Vector3(0.0f, -0.9f, -2.0f);
			this.refreshBtn.localPosition = new Vector3(3.24f, -0.9f, -0.1f);
		} else {
			this.title.localPosition = new Vector3(0.0f, -0.6f, -2.0f);
			this.refreshBtn.localPosition = new Vector3(3.24f, -0.6f, -0.1f);
		}
	}

	private void checkBattleSituation () {
		NationWarDymanicInfoObject nationWarStatus = this.dbManager.nationWarStatus;
		this.nationWarRankingInfo.Clear ();
		for (int i = 0; i < 3; i++) {
			this.nationWarRankingInfo.Add (new NationWarRankingInfo (i, nationWarStatus.nationStandings [i], nationWarStatus.nationStationCount [i], nationWarStatus.nationTotalScores [i]));
		}
		// The sort is by ascending ranking, so slot 0 shows the nation with the lowest ranking
		// number.
		this.nationWarRankingInfo.Sort (delegate(NationWarRankingInfo x, NationWarRankingInfo y) {
			return x.nationRanking.CompareTo (y.nationRanking);		
		});

	}

	public void checkRankingReward (int nationID) {
		this.windowManager.open ("nationWarDialogs", NationWarDialogs.NationWarDialogEntry.ranking, nationID);
	}

	/// <summary>
	/// The data is rebuilt before the base show, so the bar appears with current standings.
	/// </summary>
	public override void show () {
		this.updateInfo ();
		base.show ();
	}
}
