using UnityEngine;

/// <summary>
/// The three abilities of a dino species — its battle ability, its defence ability and its
/// discovery ability — as icons; touching an icon opens a bubble with the ability's name and
/// description. Children DinoAbility, DefenseAbility and DiscoverAbility each hold an Icon (with a
/// UIEventListener) and an InfoBubble (UIIcon) with Name and Desc. An owned dino shows its
/// abilities at its soul level.
/// </summary>
public class DinoAbilityDesc : UIComponent
{
	static readonly string[] rowNames = { "DinoAbility", "DefenseAbility", "DiscoverAbility" };

	private DatabaseManager dbManager;
	private SpriteRenderer[] icons = new SpriteRenderer[3];
	private UIIcon[] bubbles = new UIIcon[3];
	private TextMeshEx[] names = new TextMeshEx[3];
	private TextMeshEx[] descs = new TextMeshEx[3];
	/// <summary>Whether a bubble closes by itself when the touch ends; otherwise the owner closes it with hideAllInfoBubble.</summary>
	private bool closeOnRelease;
	private bool showingBubble;

	public void initialize(bool closeOnRelease)
	{
		dbManager = DatabaseManager.getRuntime();
		this.closeOnRelease = closeOnRelease;
		for (int i = 0; i < rowNames.Length; i++)
		{
			Transform row = transform.Find(rowNames[i]);
			if (row == null)
				continue;
			icons[i] = row.Find("Icon").GetComponent<SpriteRenderer>();
			bubbles[i] = row.Find("InfoBubble").GetComponent<UIIcon>();
			names[i] = bubbles[i].transform.Find("Name").GetComponent<TextMeshEx>();
			descs[i] = bubbles[i].transform.Find("Desc").GetComponent<TextMeshEx>();
			int index = i;
			UIEventListener l = icons[i].GetComponent<UIEventListener>();
			if (l != null)
				l.OnTouchStartDelegateList += go => showInfoBubble(index);
		}
		hideAllInfoBubble();
	}

	void Update()
	{
		if (closeOnRelease && showingBubble && Input.GetMouseButtonUp(0))
			hideAllInfoBubble();
	}

	/// <summary>The abilities of a species, at level 1.</summary>
	public void setDino(DinoStaticInfoObject info)
	{
		setAbilities(info, 1);
	}

	/// <summary>The abilities of an owned dino, at its soul level (at least 1).</summary>
	public void setDino(DinoDynamicInfoObject dino)
	{
		DinoStaticInfoObject info;
		if (!dbManager.dinoSettings.TryGetValue(dino.staticDataID, out info))
			return;
		setAbilities(info, Mathf.Max(1, dino.soulLevel));
	}

	void setAbilities(DinoStaticInfoObject info, int level)
	{
		int[] ids = { info.dinoAbilityId, info.defenseAbilityId, info.discoverAbilityId };
		for (int i = 0; i < ids.Length; i++)
		{
			if (icons[i] == null)
				continue;
			int id = ids[i];
			AbilityInfoObject ability = null;
			if (id > 0)
				dbManager.abilitySettings.TryGetValue(id, out ability);
			icons[i].sprite = ability != null ? ability.icon : null;
			names[i].setText(id > 0 ? dbManager.localeString("abilities", id.ToString(), "name") + " Lv" + level : string.Empty);
			descs[i].setText(id > 0 ? dbManager.localeStringWithValue(level, "abilities", id.ToString(), "desc") : string.Empty);
		}
		hideAllInfoBubble();
	}

	void showInfoBubble(int index)
	{
		// An empty ability has no bubble.
		if (icons[index] == null || icons[index].sprite == null)
			return;
		hideAllInfoBubble();
		bubbles[index].show();
		showingBubble = true;
	}

	public void hideAllInfoBubble()
	{
		foreach (UIIcon b in bubbles)
		{
			if (b != null)
				b.hide();
		}
		showingBubble = false;
	}
}
