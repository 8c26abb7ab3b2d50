/*
 * Static helpers that send game events to GameAnalytics and keep no state of their own. Tutorial
 * start and completion become progression events under "Tutorial", with the id as a string. Every
 * other helper sends a design event whose id is a category name joined to its arguments with
 * colons.
 */
using UnityEngine;


public class AnalyticsManager
{
	public AnalyticsManager()
	{
	}

	public static void startTutorialEvent(int tutorialId)
	{
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart,"Tutorial",tutorialId.ToString());
	}

	public static void endTutorialEvent(int tutorialId)
	{
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete,"Tutorial",tutorialId.ToString());
	}

	public static void gachaEvent(string type,string subType)
	{
		// For example, gachaEvent("free","single") sends the design event id "Gacha:free:single".
		// A colon inside an argument adds one more segment to that id.
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Gacha:{0}:{1}",type,subType));
	}

	public static void facebookEvent(string type)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Facebook:{0}",type));
	}

	public static void depositEvent(string id)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Deposit:{0}",id));
	}

	/// <summary>
	/// This overload adds a second segment to the one-argument form, so both map to the same
	/// "Deposit" category.
	/// </summary>
	public static void depositEvent(string id,string type)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Deposit:{0}:{1}",id,type));
	}

	public static void battleEvent(string type,string result)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Battle:{0}:{1}",type,result));
	}

	public static void clickEvent(string type)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Click:{0}",type));
	}

	public static void clickEvent(string type,string subType)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("Click:{0}:{1}",type,subType));
	}

	public static void levelUpEvent(string level)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("LevelUp:{0}",level));
	}
}
