/*
 * Shows an announcement that follows the camera, bounces in, spins a glow and drops confetti at
 * each anchor, then waits for the OK button. initialize must run first, because it wires the
 * button's tap and press-end into the shared trigger. show is a coroutine that ends only when that
 * trigger turns on.
 */
using UnityEngine;
using System.Collections;

public class AnnounceDialog : UIDialog
{
    public TextMeshEx label;
    public UIButton okBtn;
    public Transform glow;
    public Transform[] confettiAnchors;
    public Transform confettiPrefab;

    CoroutineUtility.Trigger ok = new CoroutineUtility.Trigger();

    public override void initialize()
    {
        UIEventListener l = okBtn.GetComponent<UIEventListener>();
        l.OnTapDelegateList += ok.turnOn;
        l.OnPressEndDelegateList += ok.turnOn;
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

    public IEnumerator show(string text, string btnText)
    {
        trackCamera();

        label.setText(text);
        okBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(btnText);

        gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(AnimationManager.smoothMove(glow, glow.localPosition, Vector3.one, 0.6f, 0.8f));
        glow.gameObject.AddComponent<SpinEffect>().begin(-1, -75);

        yield return new WaitForSeconds(0.6f);
        // Each anchor gets one confetti instance, 0.3 s apart, so three anchors add 0.9 s before
        // the wait starts.
        for(int i = 0; i < confettiAnchors.Length; ++i)
        {
            Transform t  = Instantiate(confettiPrefab, confettiAnchors[i].position, Quaternion.identity);
            t.parent = confettiAnchors[i];
            yield return new WaitForSeconds(0.3f);
        }

        // wait response
        ok.reset();
        // The trigger was just reset, so a tap during the animation does not count; only a later
        // one ends the coroutine.
        while (!ok.isOn())
        {
            yield return null;
        }
    }
}
