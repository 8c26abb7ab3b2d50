using UnityEngine;

/// <summary>
/// The two abilities an arena dino fights with: the one it uses attacking and the one it uses
/// defending, each an icon with name and description at the dino's soul level. Children named
/// AttackAbility and DefenseAbility each hold an Icon, a Name and a Desc.
/// </summary>
public class ArenaDinoAbilityDesc : UIComponent
{
	static readonly string[] rowNames = { "AttackAbility", "DefenseAbility" };

	private DatabaseManager dbManager;
	private SpriteRenderer[] icons = new SpriteRenderer[2];
	private TextMeshEx[] names = new TextMeshEx[2];
	private TextMeshEx[] descs = new TextMeshEx[2];

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		for (int i = 0; i < rowNames.Length; i++)
		{
			Transform row = transform.Find(rowNames[i]);
			if (row == null)
				continue;
			Transform t = row.Find("Icon");
			icons[i] = t != null ? t.GetComponent<SpriteRenderer>() : null;
			t = row.Find("Name");
			names[i] = t != null ? t.GetComponent<TextMeshEx>() : null;
			t = row.Find("Desc");
			descs[i] = t != null ? t.GetComponent<TextMeshEx>() : null;
		}
	}

	public void setDino(DinoDynamicInfoObject dino)
	{
		DinoStaticInfoObject info;
		if (!dbManager.dinoSettings.TryGetValue(dino.staticDataID, out info))
			return;
		int level = Mathf.Max(1, dino.soulLevel);
		int[] ids = { info.dinoAbilityId, info.defenseAbilityId };
		for (int i = 0; i < ids.Length; i++)
		{
			bool has = ids[i] > 0;
			if (icons[i] != null)
			{
				AbilityInfoObject ability = null;
				if (has)
					dbManager.abilitySettings.TryGetValue(ids[i], out ability);
				icons[i].sprite = ability != null ? ability.icon : null;
			}
			if (names[i] != null)
				names[i].setText(has ? dbManager.localeString("abilities", ids[i].ToString(), "name") + " Lv" + level : string.Empty);
			if (descs[i] != null)
				descs[i].setText(has ? dbManager.localeStringWithValue(level, "abilities", ids[i].ToString(), "desc") : string.Empty);
		}
	}
}
