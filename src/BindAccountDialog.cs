/*
 * Shows an account-binding choice that follows the camera, with two confirm buttons and an
 * optional cancel. initialize fills the localized titles and hooks each button's tap and press-end
 * to a handler. show(...) fills the names and levels, resets result to -1 and displays the dialog.
 * Each handler writes its code into result and hides the dialog, so callers poll result after
 * showing: -1 means nothing has been chosen yet.
 */
using UnityEngine;

public class BindAccountDialog : UIDialog
{
    DatabaseManager dbmanager;

    public TextMeshEx titleLabel;
    public TextMeshEx hintLabel;
    public UIButton gcdBtn;
    public UIButton flBtn;
    public UIButton cancelBtn;

    public TextMeshEx gcdTitle;
    public TextMeshEx gcdNameLabel;
    public TextMeshEx gcdLevelLabel;

    public TextMeshEx flTitle;
    public TextMeshEx flNameLabel;
    public TextMeshEx flLevelLabel;

    /// <summary>
    /// Codes written to result: the gcd button gives yes, the fl button gives no, and the cancel
    /// button gives cancel.
    /// </summary>
    public const int yes = 1;
    public const int no = 0;
    public const int cancel = 2;
    /// <summary>
    /// Stays -1 until a button handler runs; show(bool, ...) sets it back to -1 on every display.
    /// </summary>
    public int result = -1;

    public override void initialize()
    {
        dbmanager = DatabaseManager.getRuntime();
        titleLabel.setText(dbmanager.localeString("dialogs", "bindAccount", "title"));
        hintLabel.setText(dbmanager.localeString("dialogs", "bindAccount", "blindAccount"));
        gcdBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbmanager.localeString("dialogs", "confirm"));
        flBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbmanager.localeString("dialogs", "confirm"));

        flTitle.setText(dbmanager.localeString("dialogs", "bindAccount", "fastLogin"));
        string title = dbmanager.localeString("dialogs", "bindAccount", "google");
        gcdTitle.setText(title);

        // Tap and press-end both invoke the same handler, so either event alone records the choice
        // and hides the dialog.
        UIEventListener l = gcdBtn.transform.GetComponent<UIEventListener>();
        l.OnTapDelegateList += onGCD;
        l.OnPressEndDelegateList += onGCD;

        l = flBtn.transform.GetComponent<UIEventListener>();
        l.OnTapDelegateList += onFl;
        l.OnPressEndDelegateList += onFl;

        l = cancelBtn.transform.GetComponent<UIEventListener>();
        l.OnTapDelegateList += onCancel;
        l.OnPressEndDelegateList += onCancel;
    }

    /// <summary>
    /// Each frame while visible, the dialog moves to the camera's x and y, one unit further along
    /// z.
    /// </summary>
    void Update()
    {
        if (!isHiding())
        {
            trackCamera();
        }
    }

    void trackCamera()
    {
        Vector3 newPos = Camera.main.transform.position;
        newPos.z += 1f;
        transform.position = newPos;
    }

    public void show(bool isTitlePage, string gcdName, string gcdLevel, string flName, string flLevel)
    {
        trackCamera();

        gcdNameLabel.setText(dbmanager.localeString("dialogs", "ranking", "playerName") + ": " + gcdName);
        gcdLevelLabel.setText(dbmanager.localeString("dialogs", "ranking", "pageType", "8") + ": " + gcdLevel);
        flNameLabel.setText(dbmanager.localeString("dialogs", "ranking", "playerName") + ": " + flName);
        flLevelLabel.setText(dbmanager.localeString("dialogs", "ranking", "pageType", "8") + ": " + flLevel);

        // On the title page the cancel button stays hidden, which leaves only the two binding
        // choices.
        if (isTitlePage)
        {
            cancelBtn.hide();
        }
        else
        {
            cancelBtn.show();
        }

        result = -1;
        show();
    }

    public void onGCD(GameObject go)
    {
        result = yes;
        hide();
    }
    public void onFl(GameObject go)
    {
        result = no;
        hide();
    }
    public void onCancel(GameObject go)
    {
        result = cancel;
        hide();
    }

    /// <summary>
    /// The cancel button is hidden together with the dialog, and show(bool, ...) shows it again
    /// only off the title page.
    /// </summary>
    public override void hide()
    {
        cancelBtn.hide();
        base.hide();
    }
}
