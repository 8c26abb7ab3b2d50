/*
 * Exercises interface pieces on a fresh empty scene with no server: system dialogs started as
 * flows, a scroll field built by hand, and a fade put on the camera. Each dialog test starts a
 * dialog from SystemDialog and waits two frames before looking it up by its clone name. It then
 * taps a button, waits two more frames and reads the answer handed to the caller's callback. The
 * scroll test builds a 4 by 2 window over 4 by 6 content and drags it against both ends; the fade
 * test waits past its duration.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SystemDialogTests
    {
        static GameObject Find(string path) => GameObject.Find(path);

        /// <summary>
        /// Reads a text child of a spawned dialog, whose object carries the "(Clone)" suffix; the
        /// child defaults to Label.
        /// </summary>
        static TextMeshEx Label(string dialog, string child = "Label") =>
            Find(dialog + "(Clone)").transform.Find(child).GetComponent<TextMeshEx>();

        [Fact]
        public void ConfirmDialogShowsItsTextAndATapOnOkAnswersIt()
        {
            Play.NewScene();
            // The flow is kept so the test can check that it finishes once the dialog answers.
            Play.Flow flow = Play.Start(SystemDialog.confirmDialog("The hut is ready", "OK"));
            Host.Frames(2);
            ConfirmDialog dialog = Find("ConfirmDialog(Clone)").GetComponent<ConfirmDialog>();
            Assert.False(dialog.isHiding());
            Assert.Equal("The hut is ready", dialog.label.text);
            // -1 means no answer yet; a tap on OK sets 0 and hides the dialog at once, while the
            // flow counts as done only after two more frames.
            Assert.Equal(-1, dialog.result);

            Play.Tap(dialog.okBtn.gameObject);

            Assert.Equal(0, dialog.result);
            Assert.True(dialog.isHiding());
            Host.Frames(2);
            Assert.True(flow.done);

            // A second tap on the hidden button reaches nothing.
            dialog.result = -1;
            Play.Tap(dialog.okBtn.gameObject);
            Assert.Equal(-1, dialog.result);
        }

        [Fact]
        public void YesNoAndYesNoCancelDialogsHandTheChosenButtonToTheCaller()
        {
            Play.NewScene();
            int answer = -1;
            // The callback stores the chosen button's code in answer, which is then compared with
            // the dialog class's constants.
            Play.Start(SystemDialog.yesNoDialog("Move the hut?", r => answer = r, "Yes", "No"));
            Host.Frames(2);
            Assert.Equal("Move the hut?", Label("YesNoDialog").text);
            Play.Tap(Find("YesNoDialog(Clone)").transform.Find("NoButton").gameObject);
            Host.Frames(2);
            Assert.Equal(YesNoDialog.no, answer);

            answer = -1;
            Play.Start(SystemDialog.yesNoCancelDialog("Sell it?", r => answer = r, "Yes", "No"));
            Host.Frames(2);
            // On the yes-no-cancel dialog, the close button answers cancel.
            Play.Tap(Find("YesNoCancelDialog(Clone)").transform.Find("CloseButton").gameObject);
            Host.Frames(2);
            Assert.Equal(YesNoCancelDialog.cancel, answer);
        }

        [Fact]
        public void TheSpendSoulGemsDialogShowsTheCostAndHandsOnTheAnswer()
        {
            Play.NewScene();
            int answer = -1;
            Play.Start(SystemDialog.confirmSpendSoulgemDialog("Finish now?", 3, r => answer = r));
            Host.Frames(2);
            // The cost of 3 passed in is shown as the text of CostLabel.
            Assert.Equal("3", Label("ConfirmSpendSoulgemDialog", "CostLabel").text);
            Play.Tap(Find("ConfirmSpendSoulgemDialog(Clone)").transform.Find("YesButton").gameObject);
            Host.Frames(2);
            Assert.Equal(YesNoDialog.yes, answer);
        }

        [Fact]
        public void InputDialogReturnsWhatWasTypedOnYesAndTheDefaultOnNo()
        {
            Play.NewScene();
            string text = null;
            Play.Start(SystemDialog.inputDialog("Name your tribe", "Tribe", TouchScreenKeyboardType.Default, 20, r => text = r));
            Host.Frames(2);
            GameObject dialog = Find("InputDialog(Clone)");
            // Tapping the input box brings up the on-screen keyboard, and its submitted text is
            // what Yes hands back.
            Play.Tap(dialog.transform.Find("InputBox").gameObject);
            TouchScreenKeyboard.Current.Submit("Rockfolk");
            Host.Frames(2);
            Play.Tap(dialog.transform.Find("YesButton").gameObject);
            Host.Frames(2);
            Assert.Equal("Rockfolk", text);

            Play.Start(SystemDialog.inputDialog("Name your tribe", "Tribe", TouchScreenKeyboardType.Default, 20, r => text = r));
            Host.Frames(2);
            // This taps the NoButton of the object found for the first dialog; No hands back the
            // default "Tribe", not a typed text.
            Play.Tap(dialog.transform.Find("NoButton").gameObject);
            Host.Frames(2);
            Assert.Equal("Tribe", text);
        }
    }

    public class ScrollFieldTests
    {
        [Fact]
        public void ADragMovesTheContentAndStopsAtItsEnds()
        {
            Play.NewScene();
            // The field stands at (-2, 1), and the content, parented with its local position kept,
            // starts at local 0 under it.
            var field = new GameObject("Field");
            field.transform.position = new Vector3(-2, 1, 0);
            var content = new GameObject("Content");
            content.transform.SetParent(field.transform, false);
            UIContent ui = content.AddComponent<UIContent>();
            // Content 6 high in a field 2 high leaves 6 - 2 = 4 of scroll, so local y runs from 0
            // to 4, the two ends the drags below reach.
            ui.width = 4; ui.height = 6;
            field.AddComponent<BoxCollider2D>();
            field.AddComponent<UIEventListener>();
            UIScrollField scroll = field.AddComponent<UIScrollField>();
            scroll.width = 4; scroll.height = 2;
            scroll.scrollContent = ui;
            scroll.show();
            Host.Frames(2);

            // A drag of 1.5 moves the content up; the check takes any y over 1 and no higher than
            // the top end of 4.
            Play.Drag(field, 0, 1.5f);
            Host.Wait(2);
            float y = content.transform.localPosition.y;
            Assert.True(y > 1f && y <= 4f, "content moved up by the drag: " + y);

            // A drag of 5 would pass the end, so y stops at 4, compared to three decimal places.
            Play.Drag(field, 0, 5f);
            Host.Wait(2);
            Assert.Equal(4f, content.transform.localPosition.y, 3);

            // From 4, a drag of -8 would reach -4; instead y stops at the other end, 0.
            Play.Drag(field, 0, -8f);
            Host.Wait(2);
            Assert.Equal(0f, content.transform.localPosition.y, 3);
        }
    }

    public class TransitionEffectTests
    {
        [Fact]
        public void AFadeOnTheCameraRunsToItsEnd()
        {
            // NewScene returns the scene's camera, which the fade is put on.
            Camera cam = Play.NewScene();
            var fade = cam.gameObject.AddComponent<TransitionEffect.Fade>();
            fade.duration = 0.5f;
            Host.Frames(3);
            // Three frames in, the fade is part way, with amount strictly between its ends; after
            // 0.6, more than its 0.5 duration, it is done with amount exactly 1.
            Assert.InRange(fade.amount, 0.01f, 0.99f);
            Host.Wait(0.6f);
            Assert.True(fade.isDone);
            Assert.Equal(1f, fade.amount);
        }
    }
}
