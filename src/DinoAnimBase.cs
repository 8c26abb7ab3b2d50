using UnityEngine;
using System.Collections;

/// <summary>
/// A full-screen result animation for one dino, shown over the dialogs on the animation layer: the
/// dino's picture pops in under a glow, with a title and a line of result text, and the panel
/// closes by itself after showTime seconds or on a tap once the pop is over.
/// </summary>
public class DinoAnimBase : UIIcon
{
	[Header("---- Component handlers ---------------------------")]
	public SpriteRenderer dinoIcon;
	public Transform glow;
	public TextMeshEx titleLabel;
	public TextMeshEx resultLabel;
	public UIIcon arenaMark;

	public float popTime = 0.6f;
	public float showTime = 2.5f;

	protected DatabaseManager dbManager;
	private bool tapped;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null) {
			listener.OnTapDelegateList += onTap;
			listener.OnPressEndDelegateList += onTap;
		}
	}

	void onTap(GameObject go)
	{
		tapped = true;
	}

	/// <summary>The dino as the tribe holds it now; null when the tribe has no such dino.</summary>
	protected DinoDynamicInfoObject findDino(int dinoID)
	{
		dbManager = DatabaseManager.getRuntime();
		return dbManager.tribeInfo.dinos.Find(x => x.id == dinoID);
	}

	/// <summary>Runs the panel: fill, pop in, wait for the time or a tap, close.</summary>
	protected IEnumerator run(DinoDynamicInfoObject dino, string title, string result, bool isArenaDino)
	{
		if (dino != null) {
			dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + dino.curSkin.ToString("00000"));
		}
		titleLabel.setText(title);
		resultLabel.setText(result);

		// The dino flows show the connecting splash for the server call before the panel; the
		// panel takes its place.
		SystemDialog.hideConnectingSplash();
		tapped = false;
		show();
		setTextsVisible(true);
		if (arenaMark != null) {
			if (isArenaDino) {
				arenaMark.show();
			} else {
				arenaMark.hide();
			}
		}
		SFXspeaker.play(gameObject, "SE_LevelUp", 0.5f);

		if (glow != null) {
			glow.localScale = Vector3.zero;
			yield return StartCoroutine(AnimationManager.smoothMove(glow, glow.localPosition, Vector3.one, popTime, 0.8f));
		}

		tapped = false;
		float timer = showTime;
		while (timer > 0f && !tapped) {
			timer -= Time.deltaTime;
			yield return null;
		}

		setTextsVisible(false);
		hide();
	}

	void setTextsVisible(bool visible)
	{
		if (titleLabel != null && titleLabel.renderer != null) {
			titleLabel.renderer.enabled = visible;
		}
		if (resultLabel != null && resultLabel.renderer != null) {
			resultLabel.renderer.enabled = visible;
		}
		if (dinoIcon != null) {
			dinoIcon.enabled = visible;
		}
	}
}
