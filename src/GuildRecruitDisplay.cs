/*
 * Fills one reused row from a GuildMemberInfoObject and hands accept or decline back to the owning
 * GuildRecruitDialog. initialize must run first, because it wires the buttons and caches the
 * database manager that updateInfo reads. setItem stores the candidate and redraws, and show
 * redraws again, so the last-login text is worked out fresh each time the row appears.
 */
using UnityEngine;

/// <summary>
/// One player asking to join the guild: totem or picture, name, nation, tribal level and last
/// login, with buttons to accept or decline. Rows are reused, so setItem may be called many times.
/// </summary>
public class GuildRecruitDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private GuildRecruitDialog guildRecruitDialog;

	[Header("---- Component handlers ---------------------------")]
	public SpriteRenderer friendIconSpriteRenderer;
	public SpriteRenderer fbFriendIconSpriteRenderer;
	public SpriteRenderer countryMark;
	public SpriteRenderer realCountryMark;
	public UILabel levelLabel;
	public TextMeshEx nameLabel;
	public UILabel lastOnlineLabel;
	public UIButton acceptBtn;
	public UIButton declineBtn;

	/// <summary>
	/// Null until the first setItem; updateInfo and both button handlers do nothing while it is
	/// null.
	/// </summary>
	private GuildMemberInfoObject data;

	public void initialize(GuildRecruitDialog guildRecruitDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.guildRecruitDialog = guildRecruitDialog;

		acceptBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildRecruit", "accept"));
		declineBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildRecruit", "decline"));

		UIEventListener listener = acceptBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onAccept;
		listener.OnPressEndDelegateList += onAccept;
		listener = declineBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onDecline;
		listener.OnPressEndDelegateList += onDecline;

		hide();
	}

	public void setItem(GuildMemberInfoObject data)
	{
		this.data = data;
		updateInfo();
	}

	private void updateInfo()
	{
		if (data == null)
		{
			return;
		}

		// A URL is a remote picture, loaded by the social hub; otherwise the totem stands for the
		// player.
		if (!string.IsNullOrEmpty(data.fbImageURL) && data.fbImageURL.Contains("https://"))
		{
			// Both sprites are cleared first, so a reused row shows no picture from its previous
			// candidate while the new one loads.
			friendIconSpriteRenderer.sprite = null;
			fbFriendIconSpriteRenderer.sprite = null;
			string requestedURL = data.fbImageURL;
			// The callback may arrive after the row has been given another candidate, so it sets
			// the sprite only if the row still holds the URL it asked for.
			dbManager.socialHub.getFBimage(requestedURL, (Sprite x) => { if (data != null && data.fbImageURL == requestedURL) fbFriendIconSpriteRenderer.sprite = x; });
		}
		else
		{
			fbFriendIconSpriteRenderer.sprite = null;
			friendIconSpriteRenderer.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + data.totemId.ToString("000"));
		}

		Sprite countryImg = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + data.countryName);
		// A country name with no matching sprite falls back to the Secret flag.
		realCountryMark.sprite = countryImg != null ? countryImg : Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/Secret");
		countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.country);

		nameLabel.setText(data.name);
		levelLabel.text = data.tribalLevel.ToString();
		// The time since the last connection, so it grows between redraws.
		lastOnlineLabel.text = UILabel.getTimePastString(DatabaseManager.now - data.lastConnectionTime);
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		// The buttons get the same cutoff as the row so they stay in step with it in the scroll
		// field.
		acceptBtn.setCutoff(_cutoff, _cutoffArea);
		declineBtn.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}

	public void onAccept(GameObject go)
	{
		if (data != null)
		{
			// The whole candidate object is passed, not an index, so a reordered list cannot point
			// at the wrong player.
			guildRecruitDialog.acceptCandidate(data);
		}
	}

	public void onDecline(GameObject go)
	{
		if (data != null)
		{
			guildRecruitDialog.declineCanditate(data);
		}
	}
}
