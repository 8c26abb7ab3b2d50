/*
 * A popup where one guild member's position is chosen and confirmed. open takes the guild's
 * idType, which the code compares against GuildIdentity values, and preselects a position.
 * positionInfoSetting then fills in the title, description and seat count and decides whether
 * confirm is enabled; each position button changes the selection and runs it again. The
 * _guildIdentity setter keeps the matching "on" marker in step with the selection. Confirm is
 * refused during the altar accounting window; otherwise it asks yes or no, calls
 * changeClansManType, updates the local member types and closes through
 * guildHallDialog.promoteEnd. initialize must run first to label the controls, wire the listeners
 * and start hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildPositionSelectBubble : UIIcon
{
    private DatabaseManager dbManager;
    private GuildHallDialog guildHallDialog;

	[Header("---- Component handlers ---------------------------")]
	public TextMeshEx guildPositionTitle;
	public TextMeshEx guildPositionLimit;
	public TextMeshEx guildPositionDescription;

	public UIButton leaderBtn;
    public UIButton rightHandBtn;
    public UIButton elderBtn;
    public UIButton memberBtn;

    public UIIcon leaderOn;
    public UIIcon rightHandOn;
    public UIIcon elderOn;
    public UIIcon memberOn;

    public UIButton   confirmButtom;

    private GuildMemberInfoObject data;
    /// <summary>
    /// For the four handled identities, the matching marker is shown and the other three hidden.
    /// Any other value only updates the field.
    /// </summary>
    public GuildIdentity _guildIdentity
    {
        get { return guildIdentity; }
        set
        {
            guildIdentity = value;
            switch(guildIdentity)
            {
                case GuildIdentity.Leader:
                    leaderOn.show();
                    rightHandOn.hide();
                    elderOn.hide();
                    memberOn.hide();
                    break;
                case GuildIdentity.RightHand:
                    leaderOn.hide();
                    rightHandOn.show();
                    elderOn.hide();
                    memberOn.hide();
                    break;
                case GuildIdentity.Elder:
                    leaderOn.hide();
                    rightHandOn.hide();
                    elderOn.show();
                    memberOn.hide();
                    break;
                case GuildIdentity.Member:
                    leaderOn.hide();
                    rightHandOn.hide();
                    elderOn.hide();
                    memberOn.show();
                    break;
            }
        }
    }
    /// <summary>
    /// Backing field; writing it directly skips the marker update.
    /// </summary>
    private GuildIdentity guildIdentity;
    /// <summary>
    /// The guild's idType, copied on each open and used by the confirm rules and the extra
    /// description.
    /// </summary>
    private int type;
    /// <summary>
    /// Set by limitedSetting and reset at the start of every positionInfoSetting.
    /// </summary>
    private bool isPositionFull;

    public void initialize(GuildHallDialog guildHallDialog)
    {
        dbManager = DatabaseManager.getRuntime();

        this.guildHallDialog = guildHallDialog;
        // Every static label is localized once, here.
        transform.Find("TitleLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildPosition", "grantPosition"));
        transform.Find("BandLeaderBtn/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildPosition", "Leader"));
        transform.Find("RightHandBtn/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildPosition", "RightHand"));
        transform.Find("ElderBtn/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildPosition", "Elder"));
        transform.Find("MemberBtn/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildPosition", "Member"));
        confirmButtom.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "confirm"));

        UIEventListener listener = leaderBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += leaderBtnPressed;
        listener.OnPressEndDelegateList += leaderBtnPressed;

        listener = rightHandBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += rightHandBtnPressed;
        listener.OnPressEndDelegateList += rightHandBtnPressed;

        listener = elderBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += elderBtnPressed;
        listener.OnPressEndDelegateList += elderBtnPressed;

        listener = memberBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += memberBtnPressed;
        listener.OnPressEndDelegateList += memberBtnPressed;

        listener = confirmButtom.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += appoint;
        listener.OnPressEndDelegateList += appoint;

        listener = transform.Find("DetailInfoCloseButton").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += exit;
        listener.OnPressEndDelegateList += exit;

        // Every touch, press, drag, tap and deep-press event on the backdrop goes to
        // UIEventListener's block handlers.
        listener = transform.Find("BlockBG").GetComponent<UIEventListener>();
        listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        listener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        listener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
        listener.OnTapDelegateList += UIEventListener.blockTapEvent;
        listener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        listener.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
    
        hide();
    }

    public void open(GuildMemberInfoObject data)
    {
        this.data = data;
        type = dbManager.guildDetail.idType;

        // Type 1 preselects RightHand and type 2 preselects Elder. Any other value leaves the
        // selection from before, or the field's default on the first open.
        switch (type)
        {
            case 1:
                _guildIdentity = GuildIdentity.RightHand;
                break;

            case 2:
                _guildIdentity = GuildIdentity.Elder;
                break;
        }

        positionInfoSetting();
        show();
    }

    /// <summary>
    /// Each position button changes the selection and then refreshes the text and the confirm
    /// state.
    /// </summary>
    private void leaderBtnPressed(GameObject go)
    {
        _guildIdentity = GuildIdentity.Leader;
        positionInfoSetting();
    }

    private void rightHandBtnPressed(GameObject go)
    {
        _guildIdentity = GuildIdentity.RightHand;
        positionInfoSetting();
    }

    private void elderBtnPressed(GameObject go)
    {
        _guildIdentity = GuildIdentity.Elder;
        positionInfoSetting();
    }

    private void memberBtnPressed(GameObject go)
    {
        _guildIdentity = GuildIdentity.Member;
        positionInfoSetting();
    }

    private void positionInfoSetting()
    {
        guildPositionTitle.setText(dbManager.localeString("dialogs", "guildPosition", guildIdentity.ToString()));

        string desData = dbManager.localeString("dialogs", "guildPosition", guildIdentity.ToString(), "Des");
        // The "Des2" text is appended only when type equals the Leader value.
        desData       += type == (int)GuildIdentity.Leader ? dbManager.localeString("dialogs", "guildPosition", guildIdentity.ToString(), "Des2") : string.Empty;

        guildPositionDescription.setText(desData);

        // Cleared first, so Leader and Member are never treated as full.
        isPositionFull = false;
        switch (guildIdentity)
        {
            case GuildIdentity.Leader:
                guildPositionLimit.setText(string.Empty);
                break;
            case GuildIdentity.RightHand:
                // limitedSetting sets isPositionFull as a side effect, so it must run before the
                // colour line reads it.
                guildPositionLimit.setText(limitedSetting());
                guildPositionLimit.color = isPositionFull ? Color.red : Color.white;
                break;
            case GuildIdentity.Elder:
                guildPositionLimit.setText(limitedSetting());
                guildPositionLimit.color = isPositionFull ? Color.red : Color.white;
                break;
            case GuildIdentity.Member:
                guildPositionLimit.setText(string.Empty);
                break;
        }

        // Case 1 disables confirm when the seat is full or the member already holds the chosen
        // position. Case 2 also disables it when type is not below the chosen position's value:
        // with type 2, choosing value 1 or 2 disables it. Any other type always disables it.
        switch (type)
        {
            case 1: // L
                if (isPositionFull || data.type == (int)(guildIdentity))
                {
                    UIButton.disableLabeledButton(confirmButtom, confirmButtom.transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f));
                }
                else
                {
                    UIButton.enableLabeledButton(confirmButtom, confirmButtom.transform.Find("Label").GetComponent<UILabel>(), Color.white);
                }
                break;

            case 2: //RH
                if (isPositionFull || data.type == (int)(guildIdentity) || type >= (int)(guildIdentity))
                {
                    UIButton.disableLabeledButton(confirmButtom, confirmButtom.transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f));
                }
                else
                {
                    UIButton.enableLabeledButton(confirmButtom, confirmButtom.transform.Find("Label").GetComponent<UILabel>(), Color.white);
                }
                break;

            default:
                UIButton.disableLabeledButton(confirmButtom, confirmButtom.transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f));
                break;
        }
    }

    private string limitedSetting()
    {
        int positionNum = 0;
        // Counts members who already hold the selected position.
        foreach (GuildMemberInfoObject member in dbManager.guildDetail.members)
        {
            if (member.type == (int)(guildIdentity)) positionNum++;
        }

        // Defaults to 1 seat when no static row matches both guild level and position; if several
        // rows match, the last one wins.
        int limitNum = 1;
        for (int i = 0; i < dbManager.guildStaticMemberType.Count; i++)
        {
            if (dbManager.guildSummary.level == dbManager.guildStaticMemberType[i].level &&
                (int)guildIdentity == dbManager.guildStaticMemberType[i].type)
            {
                limitNum = dbManager.guildStaticMemberType[i].amount;
            }
        }

        // Example: two elders against a limit of 3 gives "2/3" in white; three gives "3/3", marked
        // full, shown in red, with confirm disabled.
        if (positionNum >= limitNum)
        {
            isPositionFull = true;
        }
        else
        {
            isPositionFull = false;
        }

        return positionNum + "/" + limitNum;
    }

    private void appoint(GameObject go)
    {
        // Appointing is refused strictly between endTime and endTime + accountTime. With endTime
        // 1000 and accountTime 500, now 1001 to 1499 is blocked, while 1000 and 1500 are allowed.
        long endTime = dbManager.guildStaticAltarDevoteInfo.endTime;
        long ts = DatabaseManager.now;

        if (ts > endTime && ts < endTime + dbManager.guildStaticAltarDevoteInfo.accountTime) 
        {
            StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "altarDevote", "onAccounting"), string.Empty));
            return;
        }

        StartCoroutine(promoteAnim());
    }

    private IEnumerator promoteAnim() 
    {
        // Stays -1 if the dialog never calls back, and only YesNoDialog.yes goes ahead.
        int ok = -1;
        // Leader uses the promote text, RightHand and Elder use the appoint text, and any other
        // choice uses the depose text.
        if (guildIdentity == GuildIdentity.Leader)
        {
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "guildHall", "promoteConfirm"), data.name), 
                                                                 (int x) =>
                                                                 { 
                                                                    ok = x;
                                                                 })); 
        }
        else if (guildIdentity == GuildIdentity.RightHand || guildIdentity == GuildIdentity.Elder)
        {
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "guildHall", "appointConfirm"), 
                                                                               data.name, 
                                                                               dbManager.localeString("dialogs", "guildPosition", guildIdentity.ToString())),
                                                                 (int x) =>
                                                                 { 
                                                                    ok = x;
                                                                 })); 
        }
        else
        {
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "guildHall", "deposeConfirm"), 
                                                                               data.name, 
                                                                               dbManager.localeString("dialogs", "guildPosition", guildIdentity.ToString())),
                                                                 (int x) =>
                                                                 { 
                                                                    ok = x;
                                                                 })); 
        }
        if (ok == YesNoDialog.yes)
        {
            yield return StartCoroutine(dbManager.changeClansManType(data.memberId, (int)guildIdentity));
            // The local copy is updated after the request coroutine finishes, so the list shows
            // the new position without a reload.
            data.type = (int)guildIdentity;  
            // Handing over leadership makes the member whose memberId matches the current user a
            // Member in the local list.
            if (guildIdentity == GuildIdentity.Leader)
            {
                List<GuildMemberInfoObject> members = dbManager.guildDetail.members;
                members.Find(x => x.memberId == dbManager.userInfo.memberId).type = (int)(GuildIdentity.Member);
            }
            // Closes only after a yes; a no leaves the bubble open with the same selection.
            exit(gameObject);
        }
    }

    private void exit(GameObject go)
    {
        // The bubble does not hide itself here; closing is left to the hall dialog.
        guildHallDialog.promoteEnd();
    }

    public override void hide()
    {
        // Clears every marker, so open starts with none showing until a selection is set.
        leaderOn.hide();
        rightHandOn.hide();
        elderOn.hide();
        memberOn.hide();

        base.hide();
    }
}
