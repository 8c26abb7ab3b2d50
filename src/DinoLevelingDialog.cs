using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The leveling window of a dino: the dino, the tributes chosen to feed it, and what feeding them
/// gives — experience, soul experience (from tributes of its own evolution group) and the coin
/// cost — with the dino as it would be afterwards (alteredDino). The tribute area opens the
/// tribute list; the confirm button asks the dino flow to level.
/// </summary>
public class DinoLevelingDialog : UIDialog
{
	/// <summary>Experience a tribute gives for each of its levels, times its star level.</summary>
	public int expPerTributeLevel = 20;
	/// <summary>Soul experience a tribute of the same evolution group gives, times its soul level plus one.</summary>
	public int soulExpPerTribute = 100;
	/// <summary>Coins feeding costs for each point of experience.</summary>
	public int coinPerExp = 1;

	public DinoDynamicInfoObject targetDino { get; private set; }
	public DinoDynamicInfoObject alteredDino { get; private set; }
	public int expGain { get; private set; }
	public int soulExpGain { get; private set; }
	public int cost { get; private set; }
	public Transform tributeDinoHint { get; private set; }

	private DatabaseManager dbManager;
	private DinoDialogs dinoDialogs;
	private SpriteRenderer dinoIcon;
	private TextMeshEx levelLabel;
	private TextMeshEx soulLevelLabel;
	private TextMeshEx costLabel;
	private SpriteRenderer[] tributeIcons = new SpriteRenderer[5];
	private int[] tributeIDs = new int[0];

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();
		dinoIcon = transform.Find("DinoIcon").GetComponent<SpriteRenderer>();
		levelLabel = transform.Find("Level").GetComponent<TextMeshEx>();
		soulLevelLabel = transform.Find("SoulLevel").GetComponent<TextMeshEx>();
		costLabel = transform.Find("Cost").GetComponent<TextMeshEx>();
		Transform area = transform.Find("TributeDinoArea");
		tributeDinoHint = area.Find("Hint");
		for (int i = 0; i < tributeIcons.Length; i++)
			tributeIcons[i] = area.Find("Tribute" + i).GetComponent<SpriteRenderer>();

		button(area, dinoDialogs.selectTributeDino);
		button(transform.Find("ConfirmButton"), dinoDialogs.confirmLeveling);
		button(transform.Find("ButtonCancel"), dinoDialogs.exit);
		button(transform.Find("ButtonBack"), dinoDialogs.back);
		hide();
	}

	void button(Transform t, CoroutineUtility.Trigger trigger)
	{
		UIEventListener l = t.GetComponent<UIEventListener>();
		l.OnTapDelegateList += trigger.turnOn;
		l.OnPressEndDelegateList += trigger.turnOn;
	}

	public void open(bool animated, DinoDynamicInfoObject target, int[] tributeDinoIDs)
	{
		targetDino = target;
		tributeIDs = tributeDinoIDs ?? new int[0];
		show();
		updateInfo();
		if (animated)
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void close()
	{
		hide();
	}

	void updateInfo()
	{
		DinoStaticInfoObject targetStatic = dbManager.dinoSettings[targetDino.staticDataID];
		expGain = 0;
		soulExpGain = 0;
		for (int i = 0; i < tributeIcons.Length; i++)
		{
			DinoDynamicInfoObject t = i < tributeIDs.Length ? dbManager.tribeInfo.dinos.Find(x => x.id == tributeIDs[i]) : null;
			tributeIcons[i].sprite = t != null ? Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + t.curSkin.ToString("00000")) : null;
			if (t == null)
				continue;
			DinoStaticInfoObject s;
			int star = dbManager.dinoSettings.TryGetValue(t.staticDataID, out s) ? s.starLevel : 1;
			expGain += expPerTributeLevel * t.level * Mathf.Max(1, star);
			if (Dino.isSameEvoGroup(t.staticDataID, targetDino.staticDataID, dbManager))
				soulExpGain += soulExpPerTribute * (t.soulLevel + 1);
		}
		cost = expGain * coinPerExp;
		alteredDino = Dino.gainExp(targetDino, targetStatic, dbManager, expGain, soulExpGain);

		dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + targetDino.curSkin.ToString("00000"));
		levelLabel.setText("LV" + targetDino.level + (alteredDino.level > targetDino.level ? " > LV" + alteredDino.level : string.Empty));
		soulLevelLabel.setText("S.LV" + targetDino.soulLevel + (alteredDino.soulLevel > targetDino.soulLevel ? " > S.LV" + alteredDino.soulLevel : string.Empty));
		costLabel.setText(cost.ToString());
		tributeDinoHint.gameObject.SetActive(tributeIDs.Length == 0);
	}
}
