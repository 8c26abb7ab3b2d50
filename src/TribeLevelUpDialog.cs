/*
 * Runs the tribe level-up celebration as a modal panel. `initialize` must run first: it caches
 * components, wires the Confirm button to the `confirm` trigger, makes the filter swallow every
 * touch, and hides the panel. The `open` coroutine refills every dino's stamina, then plays the
 * bounce, sound, arrows, spinning glow, level number and unlock list in timed steps. It waits for
 * the trigger and then resets the visuals for the next call. While the panel is visible, `Update`
 * keeps it pinned to the main camera.
 */
using UnityEngine;
using System.Collections;

public class TribeLevelUpDialog : UIDialog {
	private DatabaseManager dbManager;

	public LevelUpDialogScrollAdder	scrollAdder;
	private ImageFloatText			level;
	private Transform				glow;
	private UILabeledButton			confirmBtn;
	/// <summary>
	/// Set by a tap or press-end on Confirm; `open` polls it each frame and resets it before
	/// waiting.
	/// </summary>
	public CoroutineUtility.Trigger confirm = new CoroutineUtility.Trigger();
	public BoxCollider2D			filter;
	private Animator				arrows;
	private int						arrowResetHash, arrowGoHash;

	public override void initialize () {
		dbManager = DatabaseManager.getRuntime();
		scrollAdder.initializingAdder();
		level = transform.Find("LevelLabel").GetComponent<ImageFloatText>();
		level.init(0, "PVP/Textures/number_white");
		glow = transform.Find("LVupGlow");
		arrows = transform.Find("LevelUpArrow").GetComponent<Animator>();
		arrowResetHash = Animator.StringToHash("reset");
		arrowGoHash = Animator.StringToHash("go");
		confirmBtn = transform.Find("Confirm").GetComponent<UILabeledButton>();

		confirmBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
			dbManager.localeString("dialogs", "confirm")
			);

		UIEventListener confirmListener = transform.Find("Confirm").GetComponent<UIEventListener>();
		confirmListener.OnTapDelegateList		+= confirm.turnOn;
		confirmListener.OnPressEndDelegateList	+= confirm.turnOn;

		// The full-screen filter blocks every touch kind so nothing behind the panel reacts while
		// it is open.
		UIEventListener filterListener = filter.GetComponent<UIEventListener>();
		filterListener.OnTouchStartDelegateList	+= UIEventListener.blockTouchStartEvent;
		filterListener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		filterListener.OnDragStartDelegateList	+= UIEventListener.blockDragEvent;
		filterListener.OnTapDelegateList		+= UIEventListener.blockTapEvent;
		filterListener.OnPressEndDelegateList	+= UIEventListener.blockPressEndEvent;
		filterListener.OnDeepPressDelegateList	+= UIEventListener.blockDeepPressEvent;

		hide();
	}

	private void Update () {
		if(!isHiding())
			trackCamera();
	}

	private void trackCamera () {
		Vector3 pos = Camera.main.transform.position;
		// Offsets one unit along z from the camera's position so the panel stays in front of the
		// camera as it moves.
		pos.z += 1;
		transform.position = pos;
	}

	public IEnumerator open () {

		foreach(DinoDynamicInfoObject info in dbManager.tribeInfo.dinos) {
			info.staminaBase = dbManager.dinoMaxStamina;
			info.startHealingTime = DatabaseManager.now;
		}

		trackCamera();
		filter.gameObject.SetActive(true);
		UIEventListener.setToFullScreen(filter);
		scrollAdder.updateInfo();
		confirmBtn.show();
		// The button is visible from the start but stays disabled until the unlock list finishes
		// animating.
		confirmBtn.enabled = false;
		show();

		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		SFXspeaker.play(gameObject, "levelup", 0.3f);
		arrows.SetTrigger(arrowGoHash);

		yield return new WaitForSeconds(0.2f);

		StartCoroutine(AnimationManager.smoothMove(glow, glow.localPosition, Vector3.one, 0.6f, 0.8f));
		// Kept so the spin can be removed when the dialog closes; every open adds a fresh one.
		SpinEffect sp = glow.gameObject.AddComponent<SpinEffect>().begin(-1, -75);

		yield return new WaitForSeconds(0.6f);

		level.transform.localPosition = new Vector3(0, 2.5f, -0.3f);
		level.setTextInt(dbManager.tribeInfo.tribalLevel, Element.none, enumElementRelation.None, false);

		yield return new WaitForSeconds(0.3f);

		yield return StartCoroutine(scrollAdder.showUnlockListAnim());

		yield return new WaitForSeconds(0.2f);
		confirmBtn.enabled = true;

		// Clears any tap made during the animations, so only a tap after the button is enabled
		// closes the dialog.
		confirm.reset();
		while(true) {
			if(confirm.isOn())
				break;
			yield return null;
		}

		// Undoes the open sequence: resets the arrows, stops the spin and returns the glow to half
		// scale for the next open.
		hide();
		arrows.SetTrigger(arrowResetHash);
		Destroy(sp);
		scrollAdder.resetContentSize();
		glow.localScale = new Vector3(0.5f,0.5f,1);
	}

	public override void hide () {
		// While hidden, the label sits at z 50; `open` brings it forward to z -0.3 when the level
		// is shown.
		level.transform.localPosition = new Vector3(0, 2.1f, 50f);
		filter.gameObject.SetActive(false);
		confirmBtn.hide();
		base.hide();
	}
}
