using UnityEngine;

/// <summary>
/// One side's panel in the arena: the player's name and head, the dino's level and its HP bar,
/// which follows the dino every frame; the element mark shows the dino's element against the
/// opponent's.
/// </summary>
public class DVDDionInfoUI : MonoBehaviour
{
	public TextMeshEx playerNameLabel;
	public SpriteRenderer headIcon;
	public HealthBar hpBar;
	public UILabel hpLabel;
	public SpriteRenderer elementIcon;
	public Sprite strongSprite;
	public Sprite weakSprite;

	private DVDDino dino;

	public void setDVDInfo(DVDDino dino, DVDDino opponent)
	{
		this.dino = dino;
		if (hpBar != null) {
			hpBar.initialize(dino.hp);
		}
		if (elementIcon != null) {
			DvdElementRelation relation = DvdConst.CheckElementRelation(dino.element, opponent.element);
			elementIcon.sprite = relation == DvdElementRelation.Strong ? strongSprite : (relation == DvdElementRelation.Weak ? weakSprite : null);
		}
	}

	/// <summary>
	/// An empty image url shows the totem head chosen by totemPhotoID.
	/// </summary>
	public void setPlayerInfo(string playerName, string imageUrl, int totemPhotoID)
	{
		if (playerNameLabel != null) {
			playerNameLabel.setText(playerName);
		}
		if (headIcon != null && string.IsNullOrEmpty(imageUrl)) {
			headIcon.sprite = Resources.Load<Sprite>("Totem/Textures/TotemHead_" + totemPhotoID);
		}
	}

	void Update()
	{
		if (dino == null) {
			return;
		}
		if (hpBar != null) {
			hpBar.setHP(dino.hp);
		}
		if (hpLabel != null) {
			hpLabel.text = Mathf.CeilToInt(dino.getHP()) + "/" + Mathf.CeilToInt(dino.maxHP);
		}
	}
}
