/*
 * Shows a message that follows the camera, with an OK button and a close button. infoDialogShow
 * displays it, waits frame by frame until either button sets its flag, then runs the matching
 * optional callback. ok and close each set their own flag and hide the dialog.
 */
using UnityEngine;
using System.Collections;
using System;

public class InfoDialog : UIDialog
{
    public TextMeshEx label;
    public UIButton okBtn;
    public UIButton closeBtn;

    /// <summary>
    /// show(text, btnText) clears both flags; the first button pressed ends the wait in
    /// infoDialogShow.
    /// </summary>
    public bool okBtnPress = false;
    public bool closeBtnPress = false;

    public override void initialize()
    {
        okBtn.GetComponent<UIEventListener>().OnTapDelegateList += ok;
        okBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += ok;

        closeBtn.GetComponent<UIEventListener>().OnTapDelegateList += close;
        closeBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += close;

        hide();
    }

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

    public void show(string text, string btnText)
    {
        trackCamera();

        label.setText(text);
        okBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(btnText);

        okBtnPress = false;
        closeBtnPress = false;

        show();
    }

    public override void show()
    {
        label.renderer.enabled = true;
        base.show();
    }

    public override void hide()
    {
        label.renderer.enabled = false;
        base.hide();
    }

    public void ok(GameObject go)
    {
        okBtnPress = true;

        hide();
    }

    public void close(GameObject go)
    {
        closeBtnPress = true;

        hide();
    }

    public IEnumerator infoDialogShow(string text, string btnText, Action okBtnAction = null, Action closeBtnAction = null)
    {
        show(text, btnText);

        while (!okBtnPress && !closeBtnPress)
        {
            yield return null;
        }

        // A callback runs only when its own flag is set and an action was passed; null actions are
        // skipped.
        if(okBtnPress && okBtnAction != null)
        {
            okBtnAction();
        }

        if(closeBtnPress && closeBtnAction != null)
        {
            closeBtnAction();
        }
    }
}
