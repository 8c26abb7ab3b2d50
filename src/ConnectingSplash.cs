/*
 * Shows a looping "connecting" animation in front of the camera and blocks touches underneath it.
 * show(delay) enables the touch blocker at once but reveals the sprite and the camera filter only
 * after the delay. hide cancels a pending reveal and turns everything off. isHiding guards both
 * methods, so repeated show or hide calls are ignored. While shown, Update advances the skeleton
 * animation by hand and follows the camera.
 */
using UnityEngine;
using System.Collections;

public class ConnectingSplash : MonoBehaviour
{
    Renderer sprite;
    SkeletonFixedAnimation sAnim;
    bool isHiding;

    BoxCollider2D uiblocker;

    Coroutine splashAnim;

    public void initialize()
    {
        sprite = transform.Find("ConnectingSplash").GetComponent<Renderer>();
        sAnim = sprite.GetComponent<SkeletonFixedAnimation>();

        uiblocker = transform.Find("UIBlocker").GetComponent<BoxCollider2D>();

        UIEventListener l = uiblocker.GetComponent<UIEventListener>();
        l.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        l.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        l.OnDragStartDelegateList += UIEventListener.blockDragEvent;
        l.OnTapDelegateList += UIEventListener.blockTapEvent;
        l.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        l.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

        // isHiding starts false, so this call runs the full hide and leaves the splash hidden;
        // without it, show would do nothing.
        hide();
    }

    void Update()
    {
        if (!isHiding)
        {
            sAnim.Update(Time.deltaTime);
            trackCamera();
        }
    }

    void trackCamera()
    {
        Vector3 newPos = Camera.main.transform.position;
        newPos.z += 1.1f;
        transform.position = newPos;
    }

    public void show(float delay)
    {
        if (isHiding)
        {
            uiblocker.enabled = true;
            isHiding = false;
            sAnim.state.SetAnimation(0, "animation", true);
            splashAnim = StartCoroutine(showSplashAnim(delay));
        }
    }

    IEnumerator showSplashAnim(float delay)
    {
        yield return new WaitForSeconds(delay);
        SystemDialog.showCameraFilter();
        sprite.enabled = true;
    }

    public void hide()
    {
        if (!isHiding)
        {
            // This stops a reveal still waiting on its delay, so a quick show then hide never
            // leaves the sprite visible.
            if (splashAnim != null)
            {
                StopCoroutine(splashAnim);
                splashAnim = null;
            }
            isHiding = true;
            SystemDialog.hideCameraFilter();
            sprite.enabled = false;
            uiblocker.enabled = false;
        }
    }
}
