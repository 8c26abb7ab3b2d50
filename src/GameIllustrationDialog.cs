/*
 * Modal help dialog: open sets the illustration type and shows the dialog, and show fills the
 * title and tip list for that type. open then yields every frame until the close button fires the
 * trigger, and hides the dialog again.
 */
using System.Collections;
using CoroutineUtility;

public class GameIllustrationDialog : UIDialog {
	private DatabaseManager dbManager;
	private TextMeshEx title;

	/// <summary>
	/// Fired by a tap or a press end on the close button; reset at every open so that an earlier
	/// press cannot close the dialog at once.
	/// </summary>
	private Trigger ok = new Trigger ();

	private GameIllustrationScrollAdder gameIllustrationScrollAdder;


	private string illustrationType;
	
	public override void initialize(){
		dbManager = DatabaseManager.getRuntime ();

		title = transform.Find ("Title").GetComponent<TextMeshEx> ();
		gameIllustrationScrollAdder = transform.Find ("ScrollField").GetComponent<GameIllustrationScrollAdder> ();
		gameIllustrationScrollAdder.initializingAdder ();
		UIEventListener ui = transform.Find ("InfoCloseBtn").GetComponent<UIEventListener> ();
		ui.OnTapDelegateList += ok.turnOn;
		ui.OnPressEndDelegateList += ok.turnOn;
		hide ();
		
	}
	
	public IEnumerator open(string illustrationType) {

		ok.reset (); 
		// Must be set before show, because show calls updateInfo, which reads it.
		this.illustrationType = illustrationType;
		show ();		
		while (true) {
			if (ok.isOn()) {
				break;
			}
			yield return null;
		}
		hide ();
	}

	public void updateInfo(){
		title.setText(dbManager.localeString(new object[]{"dialogs", "illustration", illustrationType, "title"}));
		gameIllustrationScrollAdder.getIllustration (illustrationType);
	}	
	
	public override void show(){
		updateInfo ();
		base.show();
	}
}
