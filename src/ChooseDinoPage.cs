/*
 * Shows a picker with the attacking and defending dino of the arena edit dialog, greying out and
 * disabling whichever one cannot take the chosen kind of event. open is a coroutine that hides the
 * house navigation bar and then polls each frame until dinoType leaves -1. It then passes that
 * value to the callback, restores the bar and hides the page. Tapping a dino hands back the id of
 * its UIComponent, while the close button hands back 0.
 */
using UnityEngine;
using System.Collections;

using TMPro;

using System.Collections.Generic;
using System;

public class ChooseDinoPage : UIIcon
{
	DatabaseManager dbManager;
	HouseDialogs houseDialogs;
	ArenaEditDialog arenaEditDialog;

	/// <summary>
	/// Each value's name is also passed to localeString as a key to build the title.
	/// </summary>
	public enum ArenaEditEventType
	{
		leveling,
		growing,
		evolute,
		Switch
	}

	#region Editor
	public UIButton closeBtn;
	public TextMeshEx titleLabel;
	public TextMeshEx attackLabel;
	public TextMeshEx defendLabel;
	public UIIcon attackDinoDisplay;
	public UIIcon defendDinoDisplay;
	public SpriteRenderer attackDinoIcon;
	public SpriteRenderer defendDinoIcon;
	#endregion

	ArenaEditEventType currentEventType;
	Dino attackDino;
	Dino defendDino;

	public void initialize(HouseDialogs houseDialogs, ArenaEditDialog arenaEditDialog)
	{
		dbManager = DatabaseManager.getRuntime();
		this.houseDialogs = houseDialogs;
		this.arenaEditDialog = arenaEditDialog;

		attackLabel.setText(dbManager.localeString("dialogs", "arena", "attack"));
		defendLabel.setText(dbManager.localeString("dialogs", "arena", "defend"));

		// Every input event on the page itself is routed to the listener's block handlers.
		UIEventListener script = gameObject.GetComponent<UIEventListener>();
		script.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		script.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		script.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		script.OnTapDelegateList += UIEventListener.blockTapEvent;
		script.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		script.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

		script = attackDinoDisplay.GetComponent<UIEventListener>();
		script.OnTapDelegateList += chooseDino;
		script.OnPressEndDelegateList += chooseDino;

		script = defendDinoDisplay.GetComponent<UIEventListener>();
		script.OnTapDelegateList += chooseDino;
		script.OnPressEndDelegateList += chooseDino;

		// The listener passes a GameObject, so this binds hide(GameObject), which sets dinoType to
		// 0 and ends the wait in open with a result of 0.
		script = closeBtn.GetComponent<UIEventListener>();
		script.OnTapDelegateList += hide;
		script.OnPressEndDelegateList += hide;

		hide();
	}

	public IEnumerator open(ArenaEditEventType currentEventType, Action<int> result)
	{
		// The pair is read again at each open, so changes made in the edit dialog between openings
		// are shown.
		attackDino = arenaEditDialog.attackDino;
		defendDino = arenaEditDialog.defendDino;
		this.currentEventType = currentEventType;

		show();
		updateInfo();

		houseDialogs.houseNaviBar.hide();

		// -1 means no choice yet; chooseDino or the close button changes it and ends the loop
		// below.
		dinoType = -1;

		while (dinoType == -1)
			yield return null;
		
		result(dinoType);
        
        houseDialogs.houseNaviBar.show();
		// Also resets dinoType to 0 and both icon tints to white before the next open.
		hide(gameObject);
	}

	public void updateInfo()
	{
		// The title is a format string filled with the localized name of the event kind.
		titleLabel.setText(string.Format(dbManager.localeString("dialogs", "arena", "chooseDino"), dbManager.localeString("dialogs", currentEventType.ToString())));
		// Skin numbers are zero-padded to five digits, so skin 12 loads DinoPick_No00012.
		attackDinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + attackDino.curSkin.ToString("00000"));
		defendDinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + defendDino.curSkin.ToString("00000"));

		// A dino that cannot take the event is tinted to half brightness and loses its collider,
		// so it cannot be tapped. Switch leaves both dinos selectable.
		switch (currentEventType)
		{
			case ArenaEditEventType.leveling:
				// A dino is greyed out only when its level is locked and it also cannot gain soul
				// experience.
				if (attackDino.dynamicData.isLevelLocked () && !Dino.isSoulExpCouldObtain (attackDino.dynamicData)) 
				{
					attackDinoDisplay.collider2D.enabled = false;
					attackDinoIcon.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				} 
				else 
				{
					attackDinoDisplay.collider2D.enabled = true;
					attackDinoIcon.color = new Color (1f, 1f, 1f, 1f);
				}

				if (defendDino.dynamicData.isLevelLocked () && !Dino.isSoulExpCouldObtain (defendDino.dynamicData)) 
				{
					defendDinoDisplay.collider2D.enabled = false;
					defendDinoIcon.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				} 
				else 
				{
					defendDinoDisplay.collider2D.enabled = true;
					defendDinoIcon.color = new Color (1f, 1f, 1f, 1f);
				}

				break;
			case ArenaEditEventType.growing:

				// Growing needs room between the current level cap and the maximum level.
				if (attackDino.curLevelCap < attackDino.maxLevel) 
				{
					attackDinoDisplay.collider2D.enabled = true;
					attackDinoIcon.color = new Color (1f, 1f, 1f, 1f);
				} 
				else 
				{
					attackDinoDisplay.collider2D.enabled = false;
					attackDinoIcon.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				}

				if (defendDino.curLevelCap < defendDino.maxLevel) 
				{
					defendDinoDisplay.collider2D.enabled = true;
					defendDinoIcon.color = new Color (1f, 1f, 1f, 1f);
				} 
				else 
				{
					defendDinoDisplay.collider2D.enabled = false;
					defendDinoIcon.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				}
				break;

			case ArenaEditEventType.evolute:

				// Evolution is offered only when evoID is positive.
				if (attackDino.evoID > 0) 
				{
					attackDinoDisplay.collider2D.enabled = true;
					attackDinoIcon.color = new Color (1f, 1f, 1f, 1f);
				} 
				else 
				{
					attackDinoDisplay.collider2D.enabled = false;
					attackDinoIcon.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				}

				if (defendDino.evoID > 0) 
				{
                    defendDinoDisplay.collider2D.enabled = true;
                    defendDinoIcon.color = new Color (1f, 1f, 1f, 1f);
				} 
				else 
				{
					defendDinoDisplay.collider2D.enabled = false;
					defendDinoIcon.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				}

				break;
			default:
				// Switch re-enables both colliders but sets no tint; hide(GameObject) resets both
				// tints to white at the end of each open.
				attackDinoDisplay.collider2D.enabled = true;
				defendDinoDisplay.collider2D.enabled = true;
				break;

		}
	}
	/// <summary>
	/// Shared by chooseDino, hide(GameObject) and the polling loop in open.
	/// </summary>
	int dinoType = -1;

	public void chooseDino(GameObject go)
	{
		// A tapped display whose UIComponent id is -1 leaves open waiting.
		dinoType = go.transform.GetComponent <UIComponent> ().id;
	}

	public override void show()
	{
		base.show();
	}

	public void hide(GameObject go)
	{
		dinoType = 0;
		attackDinoIcon.color = new Color (1f, 1f, 1f, 1f);
		defendDinoIcon.color = new Color (1f, 1f, 1f, 1f);
		hide();
	}
}
