using UnityEngine;

/// <summary>
/// One defense slot of the tower edit page. It shows the villager at its place of the page's
/// defense order: abilityIcon holds that villager's ability and has no sprite while the place is
/// empty. The slot follows the order by itself each frame.
/// </summary>
public class TowerSlotDisplay : UIIcon
{
	public SpriteRenderer abilityIcon;
	public TextMeshEx nameLabel;

	private TowerEditPage page;
	private int place = -1;
	private int shownPeopleID = -2;

	void LateUpdate()
	{
		if (page == null)
		{
			page = GetComponentInParent<TowerEditPage>();
			if (page == null)
				return;
			place = System.Array.IndexOf(page.slotDisplays, this);
		}
		int peopleID = (place >= 0 && place < page.defenseSequence.Count) ? page.defenseSequence[place] : -1;
		if (peopleID == shownPeopleID)
			return;
		shownPeopleID = peopleID;
		People people = peopleID < 0 ? null : DatabaseManager.getRuntime().tribeInfo.people.Find(x => x.id == peopleID);
		abilityIcon.sprite = people != null ? Resources.Load<Sprite>("UI/Icons/Ability_" + people.profession) : null;
		if (nameLabel != null)
			nameLabel.setText(people != null ? people.nickname : string.Empty);
	}
}
