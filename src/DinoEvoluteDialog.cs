/*
 * Dialog that pages through the evolution steps of one dino. initialize finds its children by name
 * and hands itself and the parent DinoDialogs to the scroll adder. It also routes the Cancel and
 * Back buttons to the exit and back switches of DinoDialogs. open stores the target dino and shows
 * the dialog, and show rebuilds the scroll before the base show. The scroll adder calls back into
 * showHintComponent and setHintComponent to drive the page hint bar.
 */
using UnityEngine;

public class DinoEvoluteDialog : UIDialog
{
  private DatabaseManager dbManager;
  private DinoDialogs dinoDialogs;
  private DinoEvoluteScrollAdder dinoEvoluteScrollAdder;
  private PageHintBarController pageHintBarController;


  private Dino dino;

  public override void initialize()
  {
    dbManager = DatabaseManager.getRuntime();

    // Requires the dialog's parent object to carry a DinoDialogs component.
    dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

    dinoEvoluteScrollAdder = transform.Find("ScrollField").GetComponent<DinoEvoluteScrollAdder>();
    dinoEvoluteScrollAdder.initializingAdder(dinoDialogs, this);

    pageHintBarController = transform.Find("PageHintBarController").GetComponent<PageHintBarController>();

    transform.Find("Title").GetComponent<TextMeshEx>()
             .setText(dbManager.localeString(new object[]{"dialogs","evolute","title"}));
    var _listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
    _listener.OnTapDelegateList += dinoDialogs.exit.turnOn;
    _listener.OnPressEndDelegateList += dinoDialogs.exit.turnOn;

    _listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
    _listener.OnTapDelegateList += dinoDialogs.back.turnOn;
    _listener.OnPressEndDelegateList += dinoDialogs.back.turnOn;

    hide();
  }

  public void updateInfo()
  {
    // Until open supplies a dino, show leaves the scroll untouched.
    if (dino == null) return;
    dinoEvoluteScrollAdder.resetScroll(dino);
  }

  public void open(bool animated, Dino targetDino)
  {
    dino = targetDino;

    show();

    // The bounce is added only for animated opens, after show.
    if (animated)
      gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
  }

  public void close()
  {
    hide();
  }

  public override void show()
  {
    updateInfo();
    base.show();
  }
  public override void hide()
  {
    // The hint bar is hidden along with the dialog.
    pageHintBarController.hide();
    base.hide();
  }

  public void showHintComponent(int Count) {
    pageHintBarController.updateInfo(Count);
  }
  public void setHintComponent(int page) {
    pageHintBarController.changePage(page);
  }
}
