/*
 * A yes/no prompt kept in front of the main camera while visible. Its result field is -1 while no
 * answer has been given, 1 after yes and 0 after no, and either button hides the dialog.
 */
using UnityEngine;

public class StoreLevelUpDialog : UIDialog
{
    private TextMeshEx label;
    private UIButton yesBtn;
    private UIButton noBtn;
    /// <summary>
    /// -1 means no answer yet; show(text, ...) puts it back to -1 each time the prompt opens.
    /// </summary>
    public int result = -1;

    public override void initialize()
    {
        label = transform.Find("Label").GetComponent<TextMeshEx>();

        yesBtn = transform.Find("YesButton").GetComponent<UIButton>();
        yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += yes;
        yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += yes;
        noBtn = transform.Find("NoButton").GetComponent<UIButton>();
        noBtn.GetComponent<UIEventListener>().OnTapDelegateList += no;
        noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += no;

        hide();
    }

    void Update()
    {
        if (!isHiding())
            trackCamera();
    }

    private void trackCamera()
    {
        Vector3 temp = Camera.main.transform.position;
        // Placed one unit further along z than the main camera, so it follows camera movement
        // every frame while shown.
        temp.z += 1;
        transform.position = temp;
    }

    public void show(string text,string yesBtnText,string noBtnText)
    {
        // Positioned before it becomes visible so it doesn't appear for one frame at its old spot.
        trackCamera();
        label.setText(text);
        yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(yesBtnText);
        noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(noBtnText);
        result = -1;
        show();
    }

    public override void show()
    {
        // The label's renderer is toggled separately here and in hide, alongside base.show and
        // base.hide.
        label.renderer.enabled = true;
        base.show();
    }
    
    public override void hide()
    {
        label.renderer.enabled = false;
        base.hide();
    }

    public void yes(GameObject go)
    {
        result = 1;
        hide();
    }

    public void no(GameObject go)
    {
        result = 0;
        hide();
    }
}
