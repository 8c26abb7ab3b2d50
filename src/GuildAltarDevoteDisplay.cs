using UnityEngine;

/// <summary>
/// One kind of dino the altar asks for: its picture and name, what the guild gave of its limit,
/// what the player gave, and the button to give one.
/// </summary>
public class GuildAltarDevoteDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private GuildAltarDialog altarDialog;

	[Header("---- Component handlers ---------------------------")]
	public SpriteRenderer dinoIcon;
	public TextMeshEx nameLabel;
	public UILabel guildAmountLabel;
	public UILabel myAmountLabel;
	public UIButton devoteBtn;

	private GuildStaticAltarDevoteItemInfoObject data;

	public void initialize(GuildAltarDialog altarDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.altarDialog = altarDialog;

		devoteBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "altarDevote", "devote"));
		UIEventListener listener = devoteBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onDevote;
		listener.OnPressEndDelegateList += onDevote;

		hide();
	}

	public void setItem(GuildStaticAltarDevoteItemInfoObject data)
	{
		this.data = data;
		updateInfo();
	}

	private void updateInfo()
	{
		if (data == null) {
			return;
		}
		dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + data.dinoId.ToString("00000"));
		nameLabel.setText(dbManager.localeString("dinos", data.dinoId, "name"));
		int guildAmount = altarDialog.guildAmount(data.sn);
		// A negative limit means the altar takes any number.
		guildAmountLabel.text = data.limits >= 0 ? guildAmount + "/" + data.limits : guildAmount.ToString();
		myAmountLabel.text = altarDialog.myAmount(data.sn).ToString();
		devoteBtn.enabled = altarDialog.isDevoting() && (data.limits < 0 || guildAmount < data.limits);
	}

	public override void show()
	{
		base.show();
		updateInfo();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		devoteBtn.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}

	void onDevote(GameObject go)
	{
		if (data != null) {
			altarDialog.devote(data);
		}
	}
}
