/*
 * Shows, for one dinosaur, what each soul level adds: HP and attack bonuses plus the descriptions
 * of its abilities scaled to that level. soulLv is the level being viewed and can differ from
 * dinoInfo.soulLevel, the level the dinosaur has. show starts at the owned level, and the level
 * buttons switch the view through toggleSoulLv; each switch rebuilds the text and button states in
 * updateInfo. initialize wires the buttons, the close button and the page's own listener, and
 * leaves the page hidden, so it must run before show.
 */
using UnityEngine;

public class DinoSoulInfoPage : UIIcon
{	
	private DatabaseManager dbManager;

	[Header("---- Components -----------------------------------")]
	public UIButton closeBtn;
	public UILabel previewLbl;
	public UIButton[] soulLvBtns;
	public UIIcon starIcon;
	public UIScrollField descField;
	public UIContent descContent;
	public TextMeshEx descLabel;


	// setting
	private DinoDynamicInfoObject dinoInfo;
	private int soulLv;


	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		previewLbl.textEx = dbManager.localeString("dialogs","dinoInfo","soulPreview");

		UIEventListener tmpListener;
		for(int i = 0; i < soulLvBtns.Length; i++) {
			tmpListener = soulLvBtns[i].GetComponent<UIEventListener>();
			// Buttons react to both tap and press end; each button's id is the soul level it
			// selects.
			tmpListener.OnTapDelegateList += toggleSoulLv;
			tmpListener.OnPressEndDelegateList += toggleSoulLv;
		}

		// block function
		tmpListener = GetComponent<UIEventListener>();
		// Each touch event type on the page's own listener gets the matching UIEventListener block
		// handler.
		tmpListener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		tmpListener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		tmpListener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		tmpListener.OnTapDelegateList += UIEventListener.blockTapEvent;
		tmpListener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		tmpListener.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
		
		// close button function
		tmpListener = closeBtn.GetComponent<UIEventListener>();
		tmpListener.OnTapDelegateList += hide;
		tmpListener.OnPressEndDelegateList += hide;
		
		hide();
	}

	public void show(DinoDynamicInfoObject dinoInfo)
	{
		this.dinoInfo = dinoInfo;
		soulLv = dinoInfo.soulLevel;
		updateInfo();
		base.show();
	}

	private void updateInfo()
	{
		DinoStaticInfoObject dSetting = dbManager.dinoSettings[dinoInfo.staticDataID];

		// preview
		if(soulLv <= dinoInfo.soulLevel) {
			previewLbl.hide();
		}
		else {
			previewLbl.show();
		}

		// description
		string textDesc;
		textDesc = "<color=#FFEBA6FF>" + dbManager.localeString("dialogs", "soulLevel") + soulLv + " ";
		if(soulLv > dinoInfo.soulLevel) {
			// The level-up text is formatted with soulLv * 10, e.g. viewing level 3 gives 30.
			textDesc += string.Format(dbManager.localeString("dialogs", "dinoInfo", "soulHigher"), soulLv * 10);
		}
		textDesc += "</color><p><p>";

		// HP and attack lines are formatted with 0.05 per level, e.g. level 3 gives 0.15.
		textDesc += string.Format(dbManager.localeString("dialogs", "dinoInfo", "soulHP"), Dino.soulLevelBonusRate * soulLv) + "<p>";
		textDesc += string.Format(dbManager.localeString("dialogs", "dinoInfo", "soulAtk"), Dino.soulLevelBonusRate * soulLv) + "<p><p><p>";

		if(dSetting.dinoAbilityId > 0 || dSetting.discoverAbilityId > 0)
		{
			textDesc += "<color=#FFEBA6FF>" + dbManager.localeString("dialogs", "dinoInfo", "soulEffectOnDino") + "</color><p><p>";
			int rID = dSetting.dinoAbilityId;
			if(rID > 0) {
				textDesc += dbManager.localeStringWithValue(soulLv, "abilities", rID.ToString(), "desc") + "<p>";
			}

			rID = dSetting.discoverAbilityId;
			if(rID > 0) {
				textDesc += dbManager.localeStringWithValue(soulLv, "abilities", rID.ToString(), "desc") + "<p>";
			}
		}
		textDesc += "<p><p>";
		
		if(dSetting.defenseAbilityId > 0)
		{
			// Types 1 to 4 pick a heading; any other type gets no heading, but its ability text is
			// still appended.
			switch (dSetting.equipDefenseType)
			{
			case 1:
				textDesc += "<color=#FFEBA6FF>" + dbManager.localeString("dialogs", "dinoInfo", "soulEffectOnHut") + "</color><p><p>";
				break;
			case 2:
				textDesc += "<color=#FFEBA6FF>" + dbManager.localeString("dialogs", "dinoInfo", "soulEffectOnArrowTower") + "</color><p><p>";
				break;
			case 3:
				textDesc += "<color=#FFEBA6FF>" + dbManager.localeString("dialogs", "dinoInfo", "soulEffectOnEggTower") + "</color><p><p>";
				break;
			case 4:
				textDesc += "<color=#FFEBA6FF>" + dbManager.localeString("dialogs", "dinoInfo", "soulEffectOnWall") + "</color><p><p>";
				break;
			}
			textDesc += dbManager.localeStringWithValue(soulLv,"abilities", dSetting.defenseAbilityId.ToString(),"desc");
		}

		descLabel.setText(textDesc);
		// The content grows to the rendered text height plus 0.1 when that exceeds the field, so
		// long text can scroll.
		float descHeight = descLabel.renderer.bounds.size.y + 0.1f;
		descContent.width = descField.width;
		if(descHeight > descField.height)
			descContent.height = descHeight;
		else
			descContent.height = descField.height;

		// level button
		for(int i = 0; i < soulLvBtns.Length; i++) {
			// Button i stands for level i + 1 and is shown only up to maxLevel / 10 in integer
			// division, e.g. maxLevel 35 shows three buttons.
			if(i + 1 > dSetting.maxLevel / 10) {
				soulLvBtns[i].hide();
			}
			else {
				soulLvBtns[i].show();

				// Levels below the owned one are disabled and grey, and the viewed level is
				// disabled and green; all others stay enabled, the owned level included unless it
				// is being viewed.
				if(i < dinoInfo.soulLevel - 1) {	// the one that already been taken
					UIButton.disableLabeledButton(soulLvBtns[i], soulLvBtns[i].transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f));
					((SpriteRenderer)soulLvBtns[i].renderer).sprite = soulLvBtns[i].normal;
				}
				else if(i == soulLv - 1) {	// current choice
					UIButton.disableLabeledButton(soulLvBtns[i], soulLvBtns[i].transform.Find("Label").GetComponent<UILabel>(), new Color(0.56f, 1, 0.71f));
				}
				else {						// normal one
					UIButton.enableLabeledButton(soulLvBtns[i], soulLvBtns[i].transform.Find("Label").GetComponent<UILabel>(), Color.white);
				}
			}
		}

		// The star marks the owned level, so dinoInfo.soulLevel must be at least 1 and within the
		// button array.
		starIcon.transform.position = soulLvBtns[dinoInfo.soulLevel - 1].transform.Find("Label").position + new Vector3(0.14f, 0.08f, 0.05f);
	}

	/********** Click Events **********/
	public void toggleSoulLv(GameObject go)
	{
		soulLv = go.GetComponent<UIButton>().id;
		updateInfo();
	}

	
	/********** Basic Functions **********/
	public override void hide()
	{
		previewLbl.hide();
		for(int i = 0; i < soulLvBtns.Length; i++) {
			soulLvBtns[i].hide();
		}
		base.hide();
	}

	/// <summary>
	/// Matches the listener delegate signature so the close button can call hide.
	/// </summary>
	public void hide(GameObject go)
	{
		hide();
	}
}
