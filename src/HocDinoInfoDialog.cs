using System.Collections;
using UnityEngine;

/// <summary>
/// The panel with the dino placed in the house of chiefs: its picture, name, level and the time it
/// has left there. There is one, shared by the house of chiefs dialog and the expiry notice
/// (getRunTime). The left and right buttons remove or place a dino; the centre one confirms.
/// </summary>
public class HocDinoInfoDialog : UIDialog
{
	static HocDinoInfoDialog runtime;

	public UIButton btnLeft;
	public UIButton btnRight;
	public UIButton btnCenter;
	public CoroutineUtility.Trigger btnCenterTrigger = new CoroutineUtility.Trigger();
	public TextMeshEx remainMessageText;
	public TextMeshEx remainNumText;
	public TextMeshEx nameText;
	public TextMeshEx levelText;
	public SpriteRenderer dinoIcon;
	public float animationTime = 0.3f;
	DinoDynamicInfoObject dinoInfo;
	VoidDelegate onLeft;
	VoidDelegate onRight;

	public static HocDinoInfoDialog getRunTime()
	{
		if (runtime == null)
		{
			Transform prefab = Resources.Load<Transform>("UI/HocDinoInfoDialog");
			runtime = Instantiate(prefab).GetComponent<HocDinoInfoDialog>();
			runtime.initialize();
		}
		return runtime;
	}

	public override void initialize()
	{
		base.initialize();
		listen(btnLeft, x => { if (onLeft != null) onLeft(x); });
		listen(btnRight, x => { if (onRight != null) onRight(x); });
		listen(btnCenter, x => btnCenterTrigger.turnOn());
		hide();
	}

	static void listen(UIButton button, VoidDelegate handler)
	{
		if (button == null)
			return;
		UIEventListener l = button.GetComponent<UIEventListener>();
		if (l != null)
			l.OnTapDelegateList += handler;
	}

	public void setOnButtonPressed(VoidDelegate onLeft, VoidDelegate onRight)
	{
		this.onLeft = onLeft;
		this.onRight = onRight;
	}

	public void setCurrentDinoInfo(DinoDynamicInfoObject dinoInfo)
	{
		this.dinoInfo = dinoInfo;
		DatabaseManager dbm = DatabaseManager.getRuntime();
		if (dinoInfo == null)
		{
			if (nameText != null)
				nameText.setText(dbm.localeString("dialogs", "hoc", "noDino"));
			if (levelText != null)
				levelText.setText(string.Empty);
			if (dinoIcon != null)
				dinoIcon.sprite = null;
			return;
		}
		if (nameText != null)
			nameText.setText(dbm.localeString("dinos", dinoInfo.staticDataID, "name"));
		if (levelText != null)
			levelText.setText("LV" + dinoInfo.level);
		if (dinoIcon != null)
			dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + dinoInfo.curSkin.ToString("00000"));
	}

	IEnumerator scaleTo(float from, float to)
	{
		float t = 0f;
		while (t < animationTime)
		{
			t += Time.deltaTime;
			float s = Mathf.Lerp(from, to, Mathf.Clamp01(t / animationTime));
			transform.localScale = new Vector3(s, s, 1f);
			yield return null;
		}
		transform.localScale = new Vector3(to, to, 1f);
	}

	public IEnumerator openWithAnimation()
	{
		transform.localScale = Vector3.zero;
		show();
		yield return StartCoroutine(scaleTo(0f, 1f));
	}

	public IEnumerator hideWithAnimation()
	{
		yield return StartCoroutine(scaleTo(1f, 0f));
		hide();
		transform.localScale = Vector3.one;
	}

	/// <summary>Shows the dino's new figures with a short pulse.</summary>
	public IEnumerator animateDinoInfo(DinoDynamicInfoObject newDino)
	{
		yield return StartCoroutine(scaleTo(1f, 1.1f));
		setCurrentDinoInfo(newDino);
		yield return StartCoroutine(scaleTo(1.1f, 1f));
	}

	/// <summary>Fades the shown dino out and the next one in over the given seconds.</summary>
	public IEnumerator animateChangeDino(DinoDynamicInfoObject nextDino, float duration)
	{
		float half = duration * 0.5f;
		float t = 0f;
		while (t < half)
		{
			t += Time.deltaTime;
			setIconAlpha(1f - t / half);
			yield return null;
		}
		setCurrentDinoInfo(nextDino);
		t = 0f;
		while (t < half)
		{
			t += Time.deltaTime;
			setIconAlpha(t / half);
			yield return null;
		}
		setIconAlpha(1f);
	}

	void setIconAlpha(float a)
	{
		if (dinoIcon == null)
			return;
		Color c = dinoIcon.color;
		c.a = Mathf.Clamp01(a);
		dinoIcon.color = c;
	}
}
