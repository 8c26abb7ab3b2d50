/*
 * Turns per-station nation-war scores into four results: a dominance mask per station, a total
 * score per nation, a station count per nation and a standing from 1 to 3 per nation. Every
 * constructor with arguments ends in init, which stores the inputs and runs updateScoreResult.
 * That method rebuilds all four result arrays, so it must be called again after scores changes.
 * Row 0 of scores is skipped everywhere, and each row from 1 onward holds one score per NationID.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class NationWarDymanicInfoObject {
	/// <summary>Nation index in scores rows and the result arrays.</summary>
	public enum NationID { china = 0, korea = 1, japan = 2 }
	/// <summary>Bit of a nation in a station's dominate mask: 1 &lt;&lt; NationID.</summary>
	public enum Dominate { china = 1 << (int)NationID.china, korea = 1 << (int)NationID.korea, japan = 1 << (int)NationID.japan }
	/// <summary>
	/// Rows from index 1 are stations, and each needs at least three entries indexed by NationID;
	/// row 0 is ignored by every loop.
	/// </summary>
	public int[][] scores;
	public int nationWarTimes;
	public int wins;
	public int rankingPoints;
	public int standings;
	public byte[] dominate { get; private set; }
	public int[] nationStandings { get; private set; }
	public int[] nationTotalScores { get; private set; }
	public int[] nationStationCount { get; private set; }
	/// <summary>
	/// Orders pairs by their second value, highest first; the float version sorts the nation
	/// ranking keys and the int version sorts one station's scores.
	/// </summary>
	static Comparison<Pair<int, float>> scoreSorter = (Pair<int, float> x, Pair<int, float> y)=>{ return y.second.CompareTo(x.second); };
	static Comparison<Pair<int, int>> scoreSorter2 = (Pair<int, int> x, Pair<int, int> y)=>{ return y.second.CompareTo(x.second); };
	public NationWarDymanicInfoObject() { }
	public NationWarDymanicInfoObject(int[][] scores, int nationWarTimes, int wins, int rankingPoints, int standings) {
		init(scores, nationWarTimes, wins, rankingPoints, standings);
	}
	public NationWarDymanicInfoObject(JsonData json)	{
		int[][] s;
		// A missing key yields one empty row, which makes updateScoreResult stop early and leave
		// every result at zero.
		if(((IDictionary)json).Contains("nationScores")) {
			s = new int[json["nationScores"].Count][];
			for(int i=0; i<json["nationScores"].Count; i++) {
				s[i] = new int[json["nationScores"][i].Count];
				for(int j=0; j<json["nationScores"][i].Count; j++) {
					s[i][j] = (int)json["nationScores"][i][j];
				}
			}
		} else {
			s = new int[1][];
			s[0] = new int[0];
		}
		if(GlobalSettings.debug) {
			for(int i=1; i<s.Length; i++) {
				string temp = string.Empty;
				for(int j=0; j<s[i].Length; j++) {
					temp += s[i][j]+", ";
				}
				Debug.Log(temp);
			}
		}
		// Missing numeric keys become -1.
		init(s, JsonToValue.Int(json, "nationWarTimes", -1), JsonToValue.Int(json, "wins", -1), JsonToValue.Int(json, "rankingPoints", -1), JsonToValue.Int(json, "standings", -1));
	}
	private void init(int[][] scores, int nationWarTimes, int wins, int rankingPoints, int standings) {
		this.scores = scores;
		this.nationWarTimes = nationWarTimes;
		this.wins = wins;
		this.rankingPoints = rankingPoints;
		this.standings = standings;
		updateScoreResult();
	}
	public void updateScoreResult() {
		// The arrays are reallocated before the early return, so callers always get fresh zeroed
		// results, with one dominate byte per scores row.
		dominate = new byte[scores.Length];
		nationStandings = new int[3];
		nationTotalScores = new int[3];
		nationStationCount = new int[3];
		if(scores.Length <= 1) return;
		dominate[0] = 0;
		for(int i=1; i<scores.Length; i++) {
			dominate[i] = getDominate(scores[i]);
			for(int j=0; j<3; j++) {
				nationTotalScores[j]+=scores[i][j];
			}
		}
		//標準化分數 將各國佔領的主要和次要君主考慮進去 主要君主為其排名乘上100萬內 
		List<Pair<int, float>> sortedList = new List<Pair<int, float>>();
		for(int i=0; i<3; i++) {
			sortedList.Add(new Pair<int, float>(i, 0));
			int primaryScore = 0;
			for(int j=1; j<scores.Length; j++) {
				// A station counts for every nation whose bit is set, so a station with two tied
				// leaders adds to both nations' counts.
				if((dominate[j] & 1 << i) > 0) {
					sortedList[i].second++;
					nationStationCount[i]++;
				}
				primaryScore+=scores[j][i];
			}
			// The ranking key is stations held times one million plus summed score, so station
			// count decides first and score breaks ties; counts 2, 1, 1 with scores 500, 700, 700
			// give 2000500, 1000700, 1000700.
			sortedList[i].second = sortedList[i].second * 1000000.0f + primaryScore;
		}
		sortedList.Sort(scoreSorter);
		int rank = 1;
		nationStandings[sortedList[0].first] = rank;
		// Rank rises by only one after a difference, so equal keys share a rank and the next
		// distinct key takes the next number; the example above gives china 1, korea 2, japan 2.
		if(sortedList[0].second != sortedList[1].second) rank++;
		nationStandings[sortedList[1].first] = rank;
		if(sortedList[1].second != sortedList[2].second) rank++;
		nationStandings[sortedList[2].first] = rank;
	}
	private byte getDominate(int[] stationScore) {
		List<Pair<int, int>> sortedList = new List<Pair<int, int>>();
		sortedList.Add(new Pair<int, int>(0, stationScore[0]));
		sortedList.Add(new Pair<int, int>(1, stationScore[1]));
		sortedList.Add(new Pair<int, int>(2, stationScore[2]));
		sortedList.Sort(scoreSorter2);
		// Three equal scores, including all zero, give 0; two tied leaders give both of their
		// bits; a single leader gives only its own bit. Scores 5, 9, 9 sort as korea 9, japan 9,
		// china 5 and give 2 + 4 = 6.
		if(sortedList[0].second == sortedList[1].second && sortedList[1].second == sortedList[2].second) { //無主 沒人佔領
			return 0;
		} else if(sortedList[0].second == sortedList[1].second) { //次要 佔領2之內的國籍
			return (byte)((1<<sortedList[0].first)+(1<<sortedList[1].first));
		} else {  //主要 佔領一個君主
			return (byte)(1<<sortedList[0].first);
		}
	}
}
