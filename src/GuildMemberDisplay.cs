/*
 * Shows one guild member as a row: leader background and crown, an avatar, a country flag, how
 * long ago they were online, their localized position, level and one contribution figure. The
 * avatar is either downloaded through socialHub when the stored picture address is an https URL,
 * or loaded locally as a totem sprite. initialize must run first: it caches the managers, wires
 * the action button and hides the row. setItem stores the member and redraws, show redraws again,
 * and setDisplayIcon picks which figure the next redraw shows. The action button passes the row's
 * member and its position to the guild hall dialog.
 */
using UnityEngine;
using System;

public class GuildMemberDisplay : UIIcon
{
    private DatabaseManager dbManager;
    private SocialHub socialHub;

    private GuildHallDialog guildHallDialog;
	

	[Header("---- Component handlers ---------------------------")]
	public UIIcon crown;
    public SpriteRenderer friendIconSpriteRenderer;
    public SpriteRenderer fbFriendIconSpriteRenderer;
    public SpriteRenderer countryMark;
    public UILabel       levelLabel;
    public SpriteRenderer realCountryMark;
    public TextMeshEx    friendNameLabel;
    public TextMeshEx    guildClassLabel;
    public UILabel       lastOnlineLabel;

    public UILabel xpLabel;

    public UIButton   actionBtn;

    public UIIcon typeIcon;
    /// <summary>
    /// Indexed by (int)Type in setDisplayIcon, so it needs one sprite per Type value, in enum order
    /// 0 to 2.
    /// </summary>
    public Sprite[] typeIconsSpriteList = new Sprite[3];

    [Header("---- Resource Links -------------------------------")]
	public Sprite normalBG;
	public Sprite leaderBG;

    public SpriteRenderer bg;

    /// <summary>
    /// Starts as GuilExp (0) until setDisplayIcon is called.
    /// </summary>
    private Type displayType;

    private GuildMemberInfoObject data;

    public void initialize(GuildHallDialog guildHallDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        socialHub = dbManager.socialHub;

        this.guildHallDialog = guildHallDialog;
        
        // The same handler is registered for both tap and press-end.
        UIEventListener listener = actionBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList        += onAction;
        listener.OnPressEndDelegateList   += onAction;

        // The row starts hidden and only appears once show is called.
        hide();
    }

    public void setItem(GuildMemberInfoObject data)
    {
        this.data = data;

        updateInfo();
    }

    public void setDiplayType()
    { 
        
    }

    private void updateInfo() 
    {
        // With no member set, nothing is redrawn and the row keeps whatever it last showed.
        if (data == null)
        {
            return;
        }

        if (data.type == (int) GuildIdentity.Leader) 
        {
            bg.sprite = leaderBG;
            crown.show();
        } else {
            bg.sprite = normalBG;
            crown.hide();
        }

        // Both renderers are cleared first, so a reused row does not keep the previous member's
        // picture while the download runs.
        if (data.fbImageURL.Contains("https://"))                         
        {
            friendIconSpriteRenderer.sprite = null;
            fbFriendIconSpriteRenderer.sprite = null;

            // The URL is captured so that the callback can compare it: if the row has been given
            // another member before the download ends, the late sprite is dropped.
            string requestedURL = data.fbImageURL;
            socialHub.getFBimage(requestedURL,
                                 (Sprite x) =>
                                 {
                                     if (data != null && data.fbImageURL == requestedURL)
                                         fbFriendIconSpriteRenderer.sprite = x;
                                 });
        } 
        else 
        {
            fbFriendIconSpriteRenderer.sprite = null;
            // The totem id is zero-padded to three digits, so totemId 7 loads "TotemTop_007".
            friendIconSpriteRenderer.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + data.totemId.ToString("000"));
        }

        Sprite countryImg = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + data.countryName);
        // Any country without a sprite falls back to the Secret flag.
        if (countryImg == null)
            realCountryMark.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/Secret");
        else
            realCountryMark.sprite = countryImg;

        //---------------------
        // Assigned texts
        //---------------------
        TimeSpan lastOnlineSpan = new TimeSpan((DatabaseManager.now - data.lastConnectionTime) * TimeSpan.TicksPerMillisecond);
        // The span is built from the millisecond difference converted to ticks. Over one day only
        // whole days show: 2.7 days gives "2D". Otherwise hours appear when over one hour, then
        // minutes: 3h25m gives "3H25M" and 40 minutes gives "40M".
        string   lastOnlineText = string.Empty;
        if (lastOnlineSpan.TotalDays > 1) 
        {
            lastOnlineText += Mathf.FloorToInt((float)lastOnlineSpan.TotalDays).ToString() + "<color=#808080ff>D</color>";
        } 
        else 
        {
            if (lastOnlineSpan.TotalHours > 1) 
            {
                lastOnlineText +=  lastOnlineSpan.Hours.ToString() + "<color=#808080ff>H</color>";
            }
            lastOnlineText += lastOnlineSpan.Minutes.ToString() + "<color=#808080ff>M</color>";
        }
        lastOnlineLabel.text = lastOnlineText + " AGO";
        friendNameLabel.setText(data.name);
        // The GuildIdentity enum name serves as the locale key.
        guildClassLabel.setText(dbManager.localeString("dialogs", "guildPosition", ((GuildIdentity)(data.type)).ToString()));
        countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.country);
        levelLabel.text = data.tribalLevel.ToString();

        int exp = 0;
        // A Type value not handled here leaves exp at 0.
        switch(displayType)
        {
            case Type.GuilExp:
                exp = data.battleExpDevote;
                break;
            case Type.GuildSkillExp:
                exp = data.skillExpDevote;
                break;
            case Type.GuilPVPRank:
                exp = data.rank;
                break;
        }

        // Values under 100000 pass order "1" to the formatter; larger values pass the order from
        // getMagnitudeOrder.
        string displayOrder = exp >= 100000 ? UILabel.getMagnitudeOrder(exp) : "1";
        xpLabel.text = UILabel.getGMK1formatedNumber(exp, displayOrder);

        actionBtn.show();
    }

    //---------------------------------
    // Standard dialog behaviours
    //---------------------------------
    override public void show()
    {
        // Redraw before showing, so the row appears with current data.
        updateInfo();
        base.show();
    }

    override public void hide()
    {
        // Crown and button are hidden explicitly; updateInfo shows them again as needed.
        crown.hide();
        actionBtn.hide();
        base.hide();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        // The cutoff is forwarded to child widgets that base.setCutoff may not reach.
        crown.setCutoff(_cutoff, _cutoffArea);
        actionBtn.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }
    
    public void onAction(GameObject go)
    {
        guildHallDialog.showActionBubble(data, go.transform.position);
    }

    public void setDisplayIcon(Type displayType)
    {
        this.displayType = displayType;
        // Only the icon changes here; the figure itself updates on the next updateInfo.
        typeIcon.GetComponent<SpriteRenderer>().sprite = typeIconsSpriteList[(int)displayType];
    }

    public enum Type
    { 
        GuilExp = 0,
        GuildSkillExp = 1,
        GuilPVPRank = 2
    }
}
