/*
 * Info dialog for the nation war. initialize fills it once with the war's start and end times and
 * then hides it until open is called.
 */
using UnityEngine;

public class NationWarInfoDialog : UIDialog {
	private NationWarDialogs nationWarDialogs;

	public override void initialize () {
		DatabaseManager dbManager = DatabaseManager.getRuntime ();
		this.nationWarDialogs = transform.parent.GetComponent<NationWarDialogs> ();

		TextMeshEx infoIndex = transform.Find ("ScrollField/Content/InfoIndex").GetComponent<TextMeshEx> ();
		// The settings hold milliseconds since the Unix epoch, and both are turned into DateTime
		// before local time-zone formatting.
		System.DateTime startTime = DatabaseManager.Jan1st1970.AddMilliseconds ((double)dbManager.nationWarSettings.startTime);
		System.DateTime endTime = DatabaseManager.Jan1st1970.AddMilliseconds ((double)dbManager.nationWarSettings.endTime);
		infoIndex.setText (string.Format (dbManager.localeString ("dialogs", "nationWar", "nationWarInfo"),
		                                  UILabel.getLocalTimeZone (startTime, true),
		                                  UILabel.getLocalTimeZone (endTime, true)));
		// The scroll content height is the rendered text height plus 0.2 of padding, so scrolling
		// reaches the end of the text.
		transform.Find ("ScrollField/Content").GetComponent<UIContent> ().height = infoIndex.GetComponent<Renderer> ().bounds.size.y + 0.2f;

		UIEventListener listener = transform.Find ("InfoCloseBtn").GetComponent<UIEventListener> ();
		// Closing goes through the parent NationWarDialogs exit switch rather than close, so this
		// dialog must sit under that parent.
		listener.OnTapDelegateList += this.nationWarDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += this.nationWarDialogs.exit.turnOn;

		this.hide ();
	}

	public void open (bool animated) {
		this.show ();
		if (animated) {
			this.gameObject.AddComponent<BouncyEffect>().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (this.gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void close () {
		this.hide ();
	}
}
