/*
 * A guild recruitment dialog that lists pending applicants through GuildRecruitScrollAdder and
 * shows the member count against the cap from the pop skill's level. Applicants can be accepted or
 * declined, and a refresh button reloads them through dbManager.readGuildCandidates, with a
 * 10-second cooldown counted in Update. Accept and decline are refused during the altar accounting
 * window; otherwise they start the request, change the local lists at once without waiting for it,
 * and redraw. initialize must run before open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class GuildRecruitDialog : UIDialog
{
    private DatabaseManager dbManager;
    private GuildDialogs guildDialogs;

    private UILabel populationLabel;
    private UILabel noRecruitHint;

    private UIButton refreshBtn;

    private GuildRecruitScrollAdder guildRecruitScrollAdder;

    #region Refresh Button Properties
    /// <summary>
    /// Cooldown after a refresh, in seconds.
    /// </summary>
    private const float refreshDelay = 10f;
    /// <summary>
    /// Starts at 0, so the button is usable at once.
    /// </summary>
    private float refreshTimer;
    #endregion

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        guildDialogs = transform.parent.GetComponent<GuildDialogs>();

        populationLabel = transform.Find("PopulationBar/Label").GetComponent<UILabel>();
        noRecruitHint = transform.Find("NoRecruitHint").GetComponent<UILabel>();
        refreshBtn              = transform.Find("RefreshButton").GetComponent<UIButton>();
        guildRecruitScrollAdder = transform.Find("ScrollField").GetComponent<GuildRecruitScrollAdder>();

        guildRecruitScrollAdder.initializingAdder(this);

        //---------------------
        // Texts
        //---------------------
        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildRecruit", "title"));
        refreshBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "refresh"));
        noRecruitHint.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "guildRecruit", "noApplication"));

        UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        // Cancel and back are handed to the parent GuildDialogs' exit and back switches.
        listener.OnTapDelegateList += guildDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += guildDialogs.exit.turnOn;

        listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += guildDialogs.back.turnOn;
        listener.OnPressEndDelegateList += guildDialogs.back.turnOn;

        listener = refreshBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += onRefresh;
        listener.OnPressEndDelegateList += onRefresh;

        hide();
    }

    public void open(bool animated) 
    {
        show();

        if (animated) 
        {
            // The bounce and the sound play only when opened with animation.
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    void Update()
    {
        // The timer does not run while hidden: hiding 3 seconds after a refresh leaves 7 seconds
        // of cooldown for the next opening.
        if (isHiding()) return;

        if (refreshTimer > 0.0f) 
        {
            refreshTimer -= Time.deltaTime;
        } 
        else 
        {
            // Once the timer expires, every frame re-enables the button and sets its label back to
            // white.
            refreshBtn.enabled = true;

            refreshBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
        }
    }

    private void updateInfo()
    {
        // The guild's pop skill level selects a row in the settings table for that skill, and that
        // row's effect is the cap. For example, 24 members with an effect of 30 shows "24/30".
        populationLabel.text = dbManager.guildDetail.members.Count.ToString() + "/" + dbManager.guildSettings.skillInfo[(int)(GuildSkillType.pop)][dbManager.guildSummary.skillInfo[(int)GuildSkillType.pop]].effect.ToString();
        if (dbManager.guildCandidates.Count == 0)
        {
            noRecruitHint.show();
        }
        else
        {
            noRecruitHint.hide();
        }
        guildRecruitScrollAdder.updateInfo();
    }

    public void close() 
    {
        hide();
    }

    public override void show()
    {
        updateInfo();
        base.show();

        // The refresh button appears only when the guild id is above 0; hide always hides it.
        if (dbManager.guildSummary.id > 0)
        {
            refreshBtn.show();
        }
    }

    public override void hide()
    {
        noRecruitHint.hide();
        refreshBtn.hide();

        base.hide();
    }

    public void onRefresh(GameObject go)
    {
        // Starts the cooldown and greys the label before the reload.
        refreshTimer = refreshDelay;
        refreshBtn.enabled = false;

        refreshBtn.transform.Find("Label").GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

        // Stopping by name first means repeated taps never run two reloads at once.
        StopCoroutine("refreshAnim");
        StartCoroutine("refreshAnim");
    }

    private IEnumerator refreshAnim()
    {
        SystemDialog.showConnectingSplash(0.1f);
        yield return StartCoroutine(dbManager.readGuildCandidates());
        // The splash is hidden before the hiding check, so it is cleared even if the dialog has
        // closed.
        SystemDialog.hideConnectingSplash();

        // If the dialog closed during the reload, no redraw is done.
        if (isHiding()) { yield break; }

        updateInfo();
    }

    public void acceptCandidate(GuildMemberInfoObject target)
    {
        long endTime = dbManager.guildStaticAltarDevoteInfo.endTime;
        long ts      = DatabaseManager.now;

        // This is the same accounting window as in appoint: strictly after endTime and before
        // endTime + accountTime.
        if (ts > endTime && ts < endTime + dbManager.guildStaticAltarDevoteInfo.accountTime)
        {
            StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "altarDevote", "onAccounting"), string.Empty));
            return;
        }

        // Accepts only below the cap: 29 members with a cap of 30 accepts, while 30 shows the full
        // message.
        if (dbManager.guildDetail.members.Count < dbManager.guildSettings.skillInfo[(int)(GuildSkillType.pop)][dbManager.guildSummary.skillInfo[(int)GuildSkillType.pop]].effect)
        {
            // The request is started but not awaited; the local lists change straight away.
            StartCoroutine(dbManager.agreeGuildCandidate(target.memberId, true));

            // The applicant joins the local member list as a Member and leaves the candidate list.
            target.type = (int)(GuildIdentity.Member);

            dbManager.guildDetail.members.Add(target);
            dbManager.guildCandidates.Remove(target);

            updateInfo();
        }
        else
        {
            StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "guildRecruit", "full"), string.Empty));
        }
    }

    public void declineCanditate(GuildMemberInfoObject target)
    {
        long endTime = dbManager.guildStaticAltarDevoteInfo.endTime;
        long ts      = DatabaseManager.now;

        if (ts > endTime && ts < endTime + dbManager.guildStaticAltarDevoteInfo.accountTime)
        {
            StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "altarDevote", "onAccounting"), string.Empty));
            return;
        }

        // Declining likewise starts the request and removes the applicant locally without waiting
        // for it.
        StartCoroutine(dbManager.agreeGuildCandidate(target.memberId, false));
        dbManager.guildCandidates.Remove(target);

        updateInfo();
    }
}
