/*
 * Shows a single-button message that follows the camera. show(text, btnText) sets the texts,
 * resets result to -1 and displays the dialog. ok sets result to 0 and hides it, so callers poll
 * result.
 */
using UnityEngine;

public class ConfirmDialog : UIDialog
{
    public TextMeshEx label;
    public UIButton okBtn;

    public int result = -1;

    public override void initialize()
    {
        okBtn.GetComponent<UIEventListener>().OnTapDelegateList += ok;
        okBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += ok;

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

        result = -1;

        show();
    }

    public override void show()
    {
        // The label's renderer is turned on and off explicitly, alongside the base show and hide.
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
        result = 0;

        hide();
    }
}
