/*
 * Lists creature skins through a scroll adder and reports the chosen one to the parent
 * HouseDialogs. initialize passes this dialog to the adder and wires cancel and back to the
 * parent's triggers. open shows the dialog, adding a bounce and a sound when animated.
 */
using UnityEngine;

public class DinoLabDialog : UIDialog
{
	DatabaseManager dbManager;
	HouseDialogs houseDialogs;

	public DinoSkinScrollAdder dinoSkinScrollAdder;
	public int selectedSkinID;
	public int[] selectedSeries;
	
	public DinoLabDialog()
	{
	}
	
	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		
		dinoSkinScrollAdder.initializingAdder(this);
		
		TextMeshEx titleLabel = transform.Find ("Title").GetComponent<TextMeshEx> ();
		titleLabel.setText (dbManager.localeString (new object[]{"dialogs", "dinoLab", "title"}));

		UIEventListener listener;
		
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.back.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.back.turnOn;
	}
	
	public void open(bool animated)
	{		
		show();
		
		if(animated)
		{
			BouncyEffect bounce = gameObject.AddComponent<BouncyEffect>();		
			bounce.begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	public void close()
	{
		hide();
	}

	/// <summary>
	/// Stores the tapped skin and series in public fields before turning on the info trigger, so
	/// both are already set when that trigger is checked.
	/// </summary>
	public void onTap(int skinID, int[] series)
	{
		selectedSkinID = skinID;
		selectedSeries = series;
		houseDialogs.info.turnOn();
	}
}
