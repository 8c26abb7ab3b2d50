using UnityEngine;

/// <summary>
/// The bar at the bottom of the nation war map: the time left until the war starts, until it ends,
/// or that the results are being counted (the half hour after the end).
/// </summary>
public class NationWarTimeNaviBar : UIIcon
{
	private DatabaseManager dbManager;

	private TextMeshEx titleLabel;
	private UILabel timeLabel;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		titleLabel = transform.Find("Title").GetComponent<TextMeshEx>();
		timeLabel = transform.Find("Time").GetComponent<UILabel>();
		updateInfo();
	}

	void Update()
	{
		if (isHiding() || dbManager == null)
		{
			return;
		}
		updateInfo();
	}

	/// <summary>
	/// Before the start it counts down to the start, during the war to the end, then to the end of
	/// the resulting time; after that the war is over.
	/// </summary>
	public void updateInfo()
	{
		NationWarStaticInfoObject settings = dbManager.nationWarSettings;
		long now = DatabaseManager.now;
		if (now < settings.startTime)
		{
			titleLabel.setText(dbManager.localeString("dialogs", "nationWar", "timeToStart"));
			timeLabel.text = UILabel.getTimeLeftString(settings.startTime - now);
		}
		else if (now < settings.endTime)
		{
			titleLabel.setText(dbManager.localeString("dialogs", "nationWar", "timeToEnd"));
			timeLabel.text = UILabel.getTimeLeftString(settings.endTime - now);
		}
		else if (now < settings.endTime + NationWarStaticInfoObject.resultingTime)
		{
			titleLabel.setText(dbManager.localeString("dialogs", "nationWar", "resulting"));
			timeLabel.text = UILabel.getTimeLeftString(settings.endTime + NationWarStaticInfoObject.resultingTime - now);
		}
		else
		{
			titleLabel.setText(dbManager.localeString("dialogs", "nationWar", "finished"));
			timeLabel.text = UILabel.getTimeLeftString(0);
		}
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
