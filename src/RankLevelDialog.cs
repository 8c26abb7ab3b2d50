/*
 * Plays a rank tier change animation in one of three variants (up, down or refresh) and then waits
 * for the player to confirm. open is a coroutine: it resets every visual piece, picks a background
 * and sprite set for the type, builds one chained action sequence and runs it on the dialog's
 * GameObject. The last action in that sequence sets isAnimationFinished. open polls that flag and
 * then waits on confirmTrigger, which the confirm button turns on. hide stops every action running
 * on the GameObject. While the dialog is shown, Update keeps it pinned to the main camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// LevelUp, LevelDown, Update 의 경우 에 사용하는 Dialog
public class RankLevelDialog : UIDialog
{
	public enum Type
	{
		LevelUp,
		LevelDown,
		Update
	}

	public GameObject anchor;

	/// <summary>
	/// Indexed by the BG_ constants; setBackground activates only the entry whose index matches.
	/// </summary>
	public GameObject[] bgObjs;

	public GameObject LevelUpAnchor;
	public GameObject LevelUpArrowAnchor;
	public GameObject LVupBar;
	public GameObject LVupGlowAnchor;

	public GameObject LevelDownAnchor;
	public GameObject LevelDownArrowAnchor;
	public GameObject LVdownBar;

	public GameObject LevelUpdateAnchor;
	public GameObject LVupdateBar;

	public GameObject ClawAnchor;
	public SpriteRenderer ClawDissolve;

	public GameObject RankTierFromAnchor;
	/// <summary>
	/// Indexed by the MATE_ constants, and setUseSprite keeps only one entry active; open gives
	/// every entry the same tier sprite.
	/// </summary>
	public SpriteRenderer[] RankTierFroms;

	public GameObject RankTierToAnchor;
	public SpriteRenderer[] RankTierTos;

	public GameObject UnrankTierTextAnchor;
	public TextMeshEx UnrankTierText;
	public SpriteRenderer UnrankTierBG;

	public ParticleSystem FireWorksParticle;
	public ParticleSystem SlashParticle;

	public UIButton confirmBtn;
	public TextMeshEx comfirmLabel;

	public GameObject tierNameLabelAnchor;
	public TextMeshEx tierNameLabel;

	/// <summary>
	/// Indexed directly by tier number, so fromTier and toTier passed to open must be valid indices
	/// here.
	/// </summary>
	public Sprite[] tierSprites;

	// Bg info
	const int BG_LEVEL_UP = 0;
	/// <summary>
	/// Indices into bgObjs, one per Type value.
	/// </summary>
	const int BG_LEVEL_DOWN = 1;
	const int BG_LEVEL_UPDATE = 2;

	// mate info
	const int MATE_DEFAULT = 0;
	/// <summary>
	/// Indices into RankTierFroms and RankTierTos: the default entry is faded by alpha, the
	/// dissolve entry through its material's _DissolveAmount.
	/// </summary>
	const int MATE_DISSOLVE = 1;

	/// <summary>
	/// Set only by animationFinished, which is the final action appended in open; open waits on it
	/// before accepting confirmation.
	/// </summary>
	bool isAnimationFinished = false;
	/// <summary>
	/// Shared by both button events; open resets it after the animation, so presses made during the
	/// animation do not close the dialog.
	/// </summary>
	CoroutineUtility.Trigger confirmTrigger = new CoroutineUtility.Trigger();

	public override void initialize()
	{
		DatabaseManager db = DatabaseManager.getRuntime();
		comfirmLabel.setText(db.localeString("dialogs", "confirm"));
		UnrankTierText.setText(DatabaseManager.getRuntime().localeString("dialogs", "ranking", "tier", "0"));

		UIEventListener listener = confirmBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList    += confirmTrigger.turnOn;

        listener.OnPressEndDelegateList += confirmTrigger.turnOn;

		// The dialog stays hidden until open shows it.
		hide();
	}

	void Update()
	{
		if (!isHiding())
			trackCamera();
	}

	void trackCamera()
	{
		Vector3 pos = Camera.main.transform.position;
		// Places the dialog one unit further along z than the camera each frame.
		pos.z += 1;
		transform.position = pos;
	}


	public IEnumerator open(RankLevelDialog.Type type, int fromTier, int toTier)
	{
		// Positions the dialog at once so the first shown frame does not depend on Update having
		// run.
		trackCamera();

		confirmTrigger.reset();
		show();
		confirmBtn.hide();

		// The label shows the old tier first; the action sequence later switches it to toTier by
		// calling setTierName by name.
		setTierName(fromTier);
		tierNameLabelAnchor.SetActive(false);

		for(int i = 0; i < RankTierFroms.Length; ++i)
		{
			RankTierFroms[i].sprite = tierSprites[fromTier];
		}

		for(int i = 0; i < RankTierTos.Length; ++i)
		{
			RankTierTos[i].sprite = tierSprites[toTier];
		}

		LevelUpAnchor.SetActive(false);
		LevelDownAnchor.SetActive(false);
		LevelUpdateAnchor.SetActive(false);
		ClawAnchor.SetActive(false);
		RankTierFromAnchor.SetActive(false);
		RankTierToAnchor.SetActive(false);

		UnrankTierTextAnchor.SetActive(false);
		// Restores full alpha because the Update variant fades the unranked label from 0 and may
		// have left it transparent.
		fadeUnrankLabel(1f);

		FireWorksParticle.Stop();
		FireWorksParticle.Clear();

		FireWorksParticle.gameObject.SetActive(false);
		SlashParticle.Stop();
		SlashParticle.Clear();
		SlashParticle.gameObject.SetActive(false);

		// Starts at zero so the later scale-to-one action pops the button in.
		confirmBtn.transform.localScale = Vector3.zero;
		RankTierFromAnchor.transform.localScale = Vector3.one;
		RankTierToAnchor.transform.localScale = Vector3.one;

		isAnimationFinished = false;

		anchor.transform.localScale = Vector3.zero;
		// Every branch below appends to this 0.4 s back-out scale of the whole dialog, so it
		// always plays first.
		CCActionInterval open1 = CCEaseBackOut.Create(CCScaleTo.Create(anchor, 0.4f, Vector3.one));

		switch (type)
		{
			case Type.LevelUp:
			{
				//Level Up
				setBackground(BG_LEVEL_UP);
			
				LevelUpAnchor.SetActive(true);
				LVupBar.SetActive(true);
				LVupBar.transform.localScale = Vector3.zero;
				LevelUpArrowAnchor.SetActive(true);
				LevelUpArrowAnchor.transform.localScale = new Vector3(1, 0, 1);
				LVupGlowAnchor.SetActive(true);
				LVupGlowAnchor.transform.localScale = Vector3.zero;

				RankTierFromAnchor.SetActive(true);
				int boardType = MATE_DEFAULT;
				setUseSprite(RankTierFroms, boardType);
				setUseSprite(RankTierTos, boardType);
				setSpriteRendererAlpha(RankTierFroms[boardType], 1);
				setSpriteRendererAlpha(RankTierTos[boardType], 1);
				tierNameLabelAnchor.SetActive(true);

				// The glow spin runs as its own repeat-forever action outside open1, so only
				// StopAllActions in hide ends it.
				CocosAction.RunAction(this.gameObject, CCRepeatForever.Create(CCRotateBy.Create(LVupGlowAnchor, 6.0f, new Vector3(0.0f, 0.0f, -360.0f))));

				open1 = CCSequence.Create(open1,
					CCSpawn.Create(
						CCEaseOut.Create(CCScaleTo.Create(LevelUpArrowAnchor, 0.8f, Vector3.one), 5.0f),
						CCEaseBackOut.Create(CCScaleTo.Create(LVupBar, 0.4f, Vector3.one))
					)
				);

				// When fromTier is above 0, the old emblem grows to 10x while fading out. Tier 0
				// uses the same locale key as the unranked text set in initialize, and its emblem
				// is simply hidden.
				if (fromTier > 0)
				{
				open1 = CCSequence.Create(open1,
					CCSpawn.Create(
						CCEaseIn.Create(CCScaleTo.Create(RankTierFromAnchor, 0.5f, new Vector3(10.0f, 10.0f, 10.0f)), 5.0f),
						CCEaseIn.Create(CCActionTween.Create(0.5f, fadeSprite, RankTierFroms[boardType], 1.0f, 0.0f), 2.0f)
					),
					CCSetActive.Create(RankTierFromAnchor, false)
				);
				}
				else
				{
				open1 = CCSequence.Create(open1, 
					CCSetActive.Create(RankTierFromAnchor, false)
				);
				}
				// Mirrors the previous step: the new emblem starts at 10x and shrinks to 1x over
				// 0.5 s while fading in, and then the label changes to toTier.
				open1 = CCSequence.Create(open1,
					CCSetActive.Create(RankTierToAnchor, true),
					CCSetScale.Create(RankTierToAnchor, new Vector3(10.0f, 10.0f, 10.0f)),
					CCSpawn.Create(
						CCEaseIn.Create(CCScaleTo.Create(RankTierToAnchor, 0.5f, Vector3.one), 5f),
						CCEaseIn.Create(CCActionTween.Create(0.5f, fadeSprite, RankTierTos[boardType], 0.0f, 1.0f), 5f)
					),
					CCCallFunc.Create(this.gameObject, "setTierName", toTier)
				);

				open1 = CCSequence.Create(open1,
					CCSetActive.Create(FireWorksParticle.gameObject, true),
					CCCallFunc.Create(FireWorksParticle.Play)
				);

				// The offsets add up to zero on both axes (x: -0.05+0.1-0.05 = 0, y:
				// -0.05+0.1-0.05 = 0), so the anchor shakes for 0.4 s and ends where it started.
				open1 = CCSequence.Create(open1,
					CCMoveBy.Create(anchor, 0.08f, new Vector3(-0.05f,0,0), CCCoordinate.Local),
					CCMoveBy.Create(anchor, 0.08f, new Vector3(0.1f,0,0), CCCoordinate.Local),
					CCMoveBy.Create(anchor, 0.08f, new Vector3(-0.05f,-0.05f,0), CCCoordinate.Local),
					CCMoveBy.Create(anchor, 0.08f, new Vector3(0,0.1f,0), CCCoordinate.Local),
					CCMoveBy.Create(anchor, 0.08f, new Vector3(0,-0.05f,0), CCCoordinate.Local)
				);

				// The glow scales in while the confirm button shows and pops in at the same time.
				open1 = CCSequence.Create(open1,
					CCSpawn.Create(
						CCSequence.Create(
							CCSetActive.Create(LVupGlowAnchor, true),
							CCEaseOut.Create(CCScaleTo.Create(LVupGlowAnchor, 0.4f, Vector3.one), 5.0f)
						),
						CCSequence.Create(
							CCCallFunc.Create(confirmBtn.show),
							CCEaseBackOut.Create(
								CCScaleTo.Create(confirmBtn.gameObject, 0.4f, Vector3.one)
							)
						)
					)
				);

				break;
			}
			case Type.LevelDown:
			{
				//Level Down
				setBackground(BG_LEVEL_DOWN);
				LevelDownAnchor.SetActive(true);
				LVdownBar.SetActive(true);
				LVdownBar.transform.localScale = Vector3.zero;
				LevelDownArrowAnchor.SetActive(true);
				LevelDownArrowAnchor.transform.localScale = new Vector3(1, 0, 1);

				{
					// The old emblem uses the dissolvable entry and the new one the default entry.
					// The new anchor stays inactive until the old emblem has grown.
					int fromType = MATE_DISSOLVE;
					int toType = MATE_DEFAULT;

					setUseSprite(RankTierFroms, fromType);
					setUseSprite(RankTierTos, toType);
					setSpriteRendererAlpha(RankTierFroms[fromType], 1);
					setSpriteRendererAlpha(RankTierTos[toType], 1);

					// Dissolve is written to the shared material and persists between opens, so
					// both are reset to 0 here.
					setSpriteDissolve(RankTierFroms[fromType], 0f);
					setSpriteDissolve(ClawDissolve, 0f);
					setSpriteRendererAlpha(ClawDissolve, 1f);

					RankTierFromAnchor.transform.localScale = Vector3.one;
					RankTierToAnchor.transform.localScale = Vector3.one;

					RankTierFromAnchor.SetActive(true);
					RankTierToAnchor.SetActive(false);
				}
				tierNameLabelAnchor.SetActive(true);

				open1 = CCSequence.Create(open1,
					CCSpawn.Create(
						CCEaseOut.Create(CCScaleTo.Create(LevelDownArrowAnchor, 0.8f, Vector3.one), 5.0f),
						CCEaseBackOut.Create(CCScaleTo.Create(LVdownBar, 0.4f, Vector3.one))
					)
				);
				// The old emblem swells to 1.4x. Then the new emblem's anchor is activated,
				// followed by a 0.2 s pause.
				open1 = CCSequence.Create(open1,
					CCEaseOut.Create(CCScaleTo.Create(RankTierFromAnchor, 0.5f, new Vector3(1.4f, 1.4f, 1.4f)), 2f),
					CCSetActive.Create(RankTierToAnchor, true),
					CCDelayTime.Create(0.2f)
				);

				// Make claw shake.
				float clawShakeDistance = 0.05f;
				// Same zero-sum shake as the level-up branch but on the old emblem: steps of 0.05
				// lasting 0.04 s each, 0.2 s in total. The slash particle starts and the claw
				// dissolves from 0 to 1 over 0.1 s at the same time.
				open1 = CCSequence.Create(open1,
					CCSetActive.Create(ClawAnchor, true),
					CCSpawn.Create(
						CCSequence.Create(CCSetActive.Create(SlashParticle.gameObject, true), CCCallFunc.Create(SlashParticle.Play)),
						CCSequence.Create(
							CCMoveBy.Create(RankTierFromAnchor, 0.04f, new Vector3(-clawShakeDistance,0,0), CCCoordinate.Local),
							CCMoveBy.Create(RankTierFromAnchor, 0.04f, new Vector3(clawShakeDistance * 2,0,0), CCCoordinate.Local),
							CCMoveBy.Create(RankTierFromAnchor, 0.04f, new Vector3(-clawShakeDistance,-clawShakeDistance,0), CCCoordinate.Local),
							CCMoveBy.Create(RankTierFromAnchor, 0.04f, new Vector3(0,clawShakeDistance * 2,0), CCCoordinate.Local),
							CCMoveBy.Create(RankTierFromAnchor, 0.04f, new Vector3(0,-clawShakeDistance,0), CCCoordinate.Local)
						),
						CCActionTween.Create(0.1f, setSpriteDissolve, ClawDissolve, 0.0f, 1.0f)
					),
					CCDelayTime.Create(0.5f)
				);

				// The label switches to toTier. The old emblem then dissolves over 1 s while the
				// claw fades out over 0.5 s, and the claw is hidden once the longer tween ends.
				open1 = CCSequence.Create(open1,
					CCCallFunc.Create(this.gameObject, "setTierName", toTier),
					CCSpawn.Create(
						CCActionTween.Create(1.0f, setSpriteDissolve, RankTierFroms[MATE_DISSOLVE], 0.0f, 1.0f),
						CCActionTween.Create(0.5f, fadeSprite, ClawDissolve, 1.0f, 0.0f)
					),
					CCSetActive.Create(ClawAnchor, false)
				);

				open1 = CCSequence.Create(open1,
					CCSequence.Create(
						CCCallFunc.Create(confirmBtn.show),
						CCEaseBackOut.Create(
							CCScaleTo.Create(confirmBtn.gameObject, 0.4f, Vector3.one)
						)
					)
				);

				break;
			}
			case Type.Update:
			{
				setBackground(BG_LEVEL_UPDATE);
				LevelUpdateAnchor.SetActive(true);
				LVupdateBar.SetActive(true);
				LVupdateBar.transform.localScale = new Vector3(0, 0, 1);

				// The To emblem is only activated when toTier is above 0; otherwise the unranked
				// label is animated in its place.
				int boardType = toTier > 0 ? MATE_DEFAULT : MATE_DISSOLVE;
				setUseSprite(RankTierTos, boardType);
				setSpriteRendererAlpha(RankTierTos[boardType], 0);

				RankTierToAnchor.SetActive(false);
				RankTierToAnchor.transform.localScale = Vector3.one;

				UnrankTierTextAnchor.SetActive(false);
				UnrankTierTextAnchor.transform.localScale = Vector3.one;

				setTierName(toTier);

				open1 = CCSequence.Create(open1,
					CCEaseBackOut.Create(CCScaleTo.Create(LVupdateBar, 0.5f, Vector3.one))
				);

				// Both branches lift the element 0.5 up and then ease it back to its stored
				// position over 0.5 s while it fades in. For example, local y 0 starts at 0.5 and
				// ends at 0.
				const float moveDistance = 0.5f;
				if (toTier > 0)
				{
					tierNameLabelAnchor.SetActive(true);
					// The tier name starts transparent so it fades in together with the emblem.
					fadeTextMeshEx(0, tierNameLabel);

					Vector3 pos = RankTierToAnchor.transform.localPosition;
					RankTierToAnchor.transform.localPosition += new Vector3(0, moveDistance, 0);
					open1 = CCSequence.Create(open1,
						CCSetActive.Create(RankTierToAnchor, true),
						CCSpawn.Create(
							CCActionTween.Create(0.5f, fadeSprite, RankTierTos[boardType], 0.0f, 1.0f),
							CCActionTween.Create(0.5f, fadeTextMeshEx, tierNameLabel, 0.0f, 1.0f),
							CCEaseOut.Create(CCMoveTo.Create(RankTierToAnchor, 0.5f, pos, CCCoordinate.Local), 5f)
						)
					);
				}
				else
				{
					fadeUnrankLabel(0);

					Vector3 pos = UnrankTierTextAnchor.transform.localPosition;
					UnrankTierTextAnchor.transform.localPosition += new Vector3(0, moveDistance, 0);
					open1 = CCSequence.Create(open1,
						CCSetActive.Create(UnrankTierTextAnchor, true),
						CCSpawn.Create(
							CCActionTween.Create(0.5f, fadeUnrankLabel, 0, 1),
							CCEaseOut.Create(CCMoveTo.Create(UnrankTierTextAnchor, 0.5f, pos, CCCoordinate.Local), 5f)
						)
					);
				}
				open1 = CCSequence.Create(open1,
					CCSequence.Create(
						CCCallFunc.Create(confirmBtn.show),
						CCEaseBackOut.Create(
							CCScaleTo.Create(confirmBtn.gameObject, 0.4f, Vector3.one)
						)
					)
				);
				break;
			}
		}

		// Appended after every branch, so the flag is set only once all branch actions are done.
		open1 = CCSequence.Create(open1, 
			CCCallFunc.Create(animationFinished)
		);

		CocosAction.RunAction(gameObject, open1);

		// The same sound plays for all three types.
		SFXspeaker.play( gameObject, "levelup", 0.3f);

		while(!isAnimationFinished)
			yield return null;

		// Discards any trigger raised while the animation was playing.
		confirmTrigger.reset();

		while(!confirmTrigger.isOn())
		{
			yield return null;
		}
		
		hide();
	}

	void animationFinished()
	{
		isAnimationFinished = true;
	}

	void playParticleSystem(ParticleSystem particle)
	{
		particle.Play();
	}
	
	void setSpriteRendererAlpha(SpriteRenderer renderer, float alpha)
	{
		Color color = renderer.color;
		color.a = alpha;
		renderer.color = color;
	}

	/// <summary>
	/// Has the (value, target) signature that CCActionTween passes to its callback; the value
	/// drives the sprite's alpha.
	/// </summary>
	private void fadeSprite(double value, System.Object arg)
	{
		SpriteRenderer renderer = (SpriteRenderer)arg;
		setSpriteRendererAlpha(renderer, (float)value);
	}

	/// <summary>
	/// Sets the sprite to a grey level equal to value and keeps its current alpha.
	/// </summary>
	private void fadeSpriteRGB(double value, System.Object arg)
	{
		float fValue = (float)value;
		SpriteRenderer renderer = (SpriteRenderer)arg;
		renderer.color = new Color(fValue, fValue, fValue, renderer.color.a);
	}

	void fadeTextMeshEx(double value, System.Object arg)
	{
		TextMeshEx textMeshEx = (TextMeshEx)arg;
		Color color = textMeshEx.color;
		color.a = (float)value;
		textMeshEx.color = color;
	}

	/// <summary>
	/// Fades the unranked text and its background together; it is used as a one-argument tween
	/// target.
	/// </summary>
	void fadeUnrankLabel(double value)
	{
		Color color = UnrankTierText.color;
		color.a = (float)value;
		UnrankTierText.color = color;
		color = UnrankTierBG.color;
		color.a = (float)value;
		UnrankTierBG.color = color;
	}

	/// <summary>
	/// Activates only the renderer at index mateType. An index outside the array deactivates all of
	/// them.
	/// </summary>
	private void setUseSprite(SpriteRenderer[] renders, int mateType)
	{
		for (int i = 0; i < renders.Length; ++i)
		{
			renders[i].gameObject.SetActive(i == mateType);
		}
	}

	private void setSpriteDissolve(double value, System.Object parameter)
	{
		setSpriteDissolve((SpriteRenderer)parameter,	(float)value);
	}

	private void setSpriteDissolve(SpriteRenderer render, float dissolve)
	{
		// sharedMaterial is the asset material used by every renderer that shares it, so the value
		// persists and affects them all.
		Material material = render.sharedMaterial;
		material.SetFloat("_DissolveAmount", dissolve);
	}

	private void setBackground(int bgType)
	{
		for (int i = 0; i < bgObjs.Length; ++i)
		{
			bgObjs[i].SetActive(i == bgType);
		}
	}

	private void setTierName(int tier)
	{
		// The tier number is turned into a string to pick the locale entry.
		tierNameLabel.setText(DatabaseManager.getRuntime().localeString("dialogs", "ranking", "tier", tier.ToString())); 
	}

	public override void show()
	{
		// Only the anchor is toggled; this component stays active so Update and actions keep
		// running.
		anchor.SetActive(true);
	}

	public override void hide()
	{
		confirmBtn.hide();
		anchor.SetActive(false);
		// Also stops the repeat-forever glow rotation started in the level-up branch.
		CocosAction.StopAllActions(this.gameObject);
	}
}
