/*
 * Draws one skin ability row: a target icon, an attack or health icon with a matching text colour,
 * and the bonus value prefixed with "+". Target 0 uses the dino head sprite; any other target
 * picks a soldier head from a sprite sheet that is loaded once and shared by every instance.
 */
using UnityEngine;

public class SkinAbilityDisplay : UIIcon
{
    private static SpriteSheet soldierHeads = null;

	[Header("---- Component Handlers ---------------------------")]
	public SpriteRenderer targetIcon;
	public SpriteRenderer dpsHpIcon;
	public UILabel desc;

	[Header("---- Resources ------------------------------------")]
	public Sprite dinoHead;
	public Sprite dpsIcon;
	public Sprite hpIcon;

	public void setData(DinoSkinSkillInfo data){
        if(soldierHeads == null)
        {
            soldierHeads = new SpriteSheet("Soldier/PVPSoldierHP/SoldierHpIcon_l");
        }
		
		if (data.target == 0)
		{
			targetIcon.sprite = dinoHead;
            targetIcon.transform.localScale = Vector3.one;
		}
		else
        {
            // The target number is padded to two digits to build the sprite name, e.g. target 3
            // gives "03_green_l".
            targetIcon.sprite = soldierHeads.get(data.target.ToString("00") + "_green_l");
            // Soldier heads are drawn at 1.2× scale; the dino head at normal scale.
            targetIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        }


        if (data.type == DinoSkinSkillType.ATK)
		{
			dpsHpIcon.sprite = dpsIcon;
			desc.color = new Color(1f, 0.776f, 0f);
		}
		else
        {
            dpsHpIcon.sprite = hpIcon;
            desc.color = new Color(0.863f, 0f, 0.098f);
        }

        // The "#.#" format keeps at most one decimal, e.g. 2.54 becomes "+2.5" and 3 becomes "+3".
        desc.text = "+"+ data.value.ToString("#.#");

	}
}
