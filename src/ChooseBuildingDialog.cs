/*
 * A dialog holding one ChooseBuildingDisplay per building type, plus a wood and stone panel. open
 * resets result to HouseType.space, writes the tribe's wood and stone, moves the panel under the
 * camera's top and shows the dialog; close returns the panel to the dialog. Tapping a display
 * calls selectOne, which stores the type and its availability code and turns on houseDialogs.buy.
 * Cancel and Back turn on houseDialogs.exit and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseBuildingDialog : UIDialog
{
	private DatabaseManager dbManager;
	HouseDialogs houseDialogs;
	CameraControl cameraCtrl;

	// Components
	[Header("---- Components -----------------------------------")]
	public Transform resourcePanel;
	public UILabel lumberLbl;
	public UILabel stoneLbl;
	
	// Resources
	[Header("---- Resources ------------------------------------")]
	public HouseType result;
	public int availableType;
	
	public List<ChooseBuildingDisplay> displays = new List<ChooseBuildingDisplay>();

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		cameraCtrl = CameraControl.getRuntime();
		
		// Each display finds this dialog as its parent during initialize.
		foreach(var d in displays)
		{
			d.initialize();
		}
		
		transform.Find("Title").GetComponent<TextMeshEx>().setText(GameObject.Find("Database").GetComponent<DatabaseManager>().localeString("dialogs", "tribe", "build"));
		
		UIEventListener listener;
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>(); 
		listener.OnTapDelegateList += houseDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.back.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.back.turnOn;

		hide();
	}
	
	public void open(bool animated)
	{
		// result stays HouseType.space until a display is tapped, so a choice from an earlier
		// opening is discarded.
		result = HouseType.space;
		
		lumberLbl.text = dbManager.tribeInfo.wood.ToString("0");
		stoneLbl.text = dbManager.tribeInfo.stone.ToString("0");
		
		// The resource panel lives under the camera's top while open; only close moves it back
		// under the dialog.
		resourcePanel.parent = cameraCtrl.top;
		resourcePanel.localPosition = Vector3.zero;
		
		show();
		if(animated)
		{
			// The bounce and the sound happen only for animated openings.
			this.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	public void close()
	{
		resourcePanel.parent = this.transform;
		hide();
	}

	public void selectOne(HouseType type, int available)
	{
		this.result = type;
		// The code is passed on as computed by the display: the buy step refuses a building the
		// tribe cannot pay for.
		this.availableType = available;
		houseDialogs.buy.turnOn();
	}
}
