/*
 * Shows one mail and reports the player's choice through a callback. initialize finds child
 * objects by path and wires both buttons' tap and press-end events to handlers. open loads the
 * mail and its matching gift, fills the view through updateInfo, and polls until a handler
 * replaces the -1 sentinel in result. The codes depend on mail type: confirm gives 1 for gifts and
 * help events and 0 for messages; cancel gives 0 for gifts and help events and 2 for messages.
 */
using UnityEngine;
using System.Collections;

public class ReadMailDialog : UIDialog
{
    private DatabaseManager	 dbManager;
    private Mailbox			 mailbox;

    private ReadMailScrollAdder readMailScrollAdder;
    
    private TextMeshEx title;
    private TextMeshEx senderName;
    private UILabel sendTimeLabel;
    private TextMeshEx message;

    private UIButton confirmBtn;
    private TextMeshEx confirmLabel;

    private UIButton cancelBtn;
    private TextMeshEx cancelLabel;

    /// <summary>
    /// -1 means no choice yet, and open keeps yielding while it holds.
    /// </summary>
    private int result;
    private Mail mail;
    private Gift gift;

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        mailbox   = dbManager.mailbox;

        readMailScrollAdder = transform.Find("ScrollField").GetComponent<ReadMailScrollAdder>();
        readMailScrollAdder.initializingAdder();

        title       = transform.Find("Title").GetComponent<TextMeshEx>();
        senderName  = transform.Find("SenderName").GetComponent<TextMeshEx>();
        sendTimeLabel = transform.Find("SendTimeLabel").GetComponent<UILabel>();
        message     = transform.Find("ScrollField/Content/Text").GetComponent<TextMeshEx>();

        confirmBtn = transform.Find("Confirm").GetComponent<UIButton>();
        confirmLabel = transform.Find("Confirm/Label").GetComponent<TextMeshEx>();

        cancelBtn  = transform.Find("Cancel").GetComponent<UIButton>();
        cancelLabel = transform.Find("Cancel/Label").GetComponent<TextMeshEx>();

        UIEventListener listener = confirmBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += confirmBtnPressed;
        listener.OnPressEndDelegateList += confirmBtnPressed;
        
        listener = cancelBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += cancelBtnPressed;
        listener.OnPressEndDelegateList += cancelBtnPressed;

        hide();
    }

    public IEnumerator open(int mailID, System.Action<int> res)
    {
        mail = mailbox.mails[mailID];
        // The gift is matched by messageID equal to mailID; only the gmGift branch of updateInfo
        // reads it.
        gift = mailbox.gifts.Find( x => x.messageID == mailID );
        
        // Set before show so a code left from a previous mail cannot end the wait.
        result = -1;
        updateInfo();

        show();
        
        while (result == -1)
        {
            yield return null;
        }
        
        res(result);
    }

    public void updateInfo()
    {
        System.DateTime baseTime = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // createTime is milliseconds since the Unix epoch in UTC. Multiplying by
        // TicksPerMillisecond (10,000) converts it to ticks; for example, 86,400,000 gives
        // 1970/01/02. The date is shown in UTC.
        System.DateTime diff = baseTime + new System.TimeSpan(mail.createTime * System.TimeSpan.TicksPerMillisecond);
       
        senderName.setText( mail.senderName );
        sendTimeLabel.text = diff.Year + "/" + diff.Month.ToString("00") + "/" + diff.Day.ToString("00");

        switch((Mailbox.MailType)mail.type)
        {
            case Mailbox.MailType.gmGift:
                title.setText(mail.title);
                message.setText(mail.message);
                // Measured after setText so the scroll adder gets the height of the rendered
                // message alongside the gift list.
                float textHeight = message.renderer.bounds.size.y;
                readMailScrollAdder.getGiftList(gift.item, textHeight);
                cancelLabel.setText(dbManager.localeString("dialogs", "cancel"));
                confirmLabel.setText(dbManager.localeString("dialogs", "readMail", "accept"));
            break;
            case Mailbox.MailType.gmMessage:
                title.setText(mail.title);
                message.setText(mail.message);
                textHeight = message.renderer.bounds.size.y;
                // An empty list keeps the layout path the same while showing no items.
                ItemInfoObject[] none = {};
                readMailScrollAdder.getGiftList(none, textHeight);
                cancelLabel.setText(dbManager.localeString("dialogs", "readMail", "delete"));
                confirmLabel.setText(dbManager.localeString("dialogs", "confirm"));
            break;
            case Mailbox.MailType.helpEvent:
                {
                    // For help events the message field holds the event type as a number. Its enum
                    // name selects the locale text, and the sender name fills the format
                    // placeholder.
                    int tribalEvenetType = System.Convert.ToInt32(mail.message);
                    title.setText( dbManager.localeString("dialogs", "mail", "helpEventTitle") );
                    message.setText( string.Format(dbManager.localeString("dialogs", "mail", "helpEvent",  ((SLGtribalManager.TribalEventType)tribalEvenetType).ToString() ), mail.senderName) );
                    textHeight = message.renderer.bounds.size.y;
                    // The single reward entry is built from the database's
                    // friendFinishYourEventFriendPoint value.
                    ItemInfoObject[] fp = { new ItemInfoObject(4, dbManager.friendFinishYourEventFriendPoint, 1) };
                    readMailScrollAdder.getGiftList(fp, textHeight);
                    cancelLabel.setText(dbManager.localeString("dialogs", "cancel"));
                    confirmLabel.setText(dbManager.localeString("dialogs", "readMail", "accept"));
                }           
            break;
        }
    }

    public void confirmBtnPressed(GameObject go)
    {
        // Mail types not listed leave result at -1, so open keeps waiting after hide.
        switch((Mailbox.MailType)mail.type)
        {
            case Mailbox.MailType.gmGift: result = 1;	break;
            case Mailbox.MailType.gmMessage: result = 0;break;
            case Mailbox.MailType.helpEvent : result = 1; break;
        }

        // open sees the new result on its next frame and then invokes the callback.
        hide();
    }

    public void cancelBtnPressed(GameObject go)
    {
        // Cancel on a plain message returns 2, a code distinct from confirm's 0; the label shown
        // for it is the delete text.
        switch((Mailbox.MailType)mail.type)
        {
            case Mailbox.MailType.gmGift: result = 0;	break;
            case Mailbox.MailType.gmMessage:  result = 2;break;
            case Mailbox.MailType.helpEvent : result = 0; break;
        }

        hide();
    }  
}
