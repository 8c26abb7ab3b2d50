using UnityEngine;

/// <summary>
/// One row of the house of chiefs list: a player (name, picture, totem) who can be boosted, or one
/// entry of the player's boost log. categoryText is the header shown above the first row of a
/// group. Tapping a target row makes it the dialog's boost target.
/// </summary>
public class HouseOfChiefsScrollDisplay : UIIcon
{
	public TextMeshEx categoryText;
	public TextMeshEx nameText;
	public TextMeshEx infoText;
	public SpriteRenderer headRender;
	public SpriteRenderer totemRender;
	HouseOfChiefsDialog dialog;
	HouseOfChiefsAssistInfoObject target;
	string shownImg;

	public void initialize(HouseOfChiefsDialog dialog)
	{
		this.dialog = dialog;
		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null)
			listener.OnTapDelegateList += onTap;
	}

	public void setInfo(HouseOfChiefsAssistInfoObject info)
	{
		target = info;
		setPerson(info.name, info.img, info.totem);
		if (infoText != null)
			infoText.setText("LV" + info.dinoLevel);
	}

	public void setInfo(HouseOfChiefsLogInfoObject info)
	{
		target = null;
		setPerson(info.assistedName, info.assistedImg, info.assistedTotem);
		if (infoText != null)
		{
			System.DateTime t = DatabaseManager.Jan1st1970.AddMilliseconds(info.time).ToLocalTime();
			infoText.setText(t.Month.ToString("00") + "/" + t.Day.ToString("00") + " " + t.Hour.ToString("00") + ":" + t.Minute.ToString("00"));
		}
	}

	void setPerson(string name, string img, int totem)
	{
		if (nameText != null)
			nameText.setText(name);
		if (totemRender != null)
			totemRender.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + totem.ToString("000"));
		shownImg = img;
		if (headRender != null)
		{
			headRender.sprite = null;
			if (!string.IsNullOrEmpty(img) && img.Contains("https://"))
				DatabaseManager.getRuntime().socialHub.getFBimage(img, x => { if (headRender != null && shownImg == img) headRender.sprite = x; });
		}
	}

	void onTap(GameObject go)
	{
		if (target != null && dialog != null)
			dialog.assistTargetInfo = target;
	}
}
