/*
 * One tip row: it looks up localized text and a picture from
 * UI/HouseDialog/Textures/GameIllustration for a type and a title; initizlize must run before
 * setIllustrationInfo.
 */
using UnityEngine;

public class GameIllustrationDisplay : UIIcon {
	private DatabaseManager dbManager;
	private TextMeshEx text;
	private SpriteRenderer picture;
	
	// Use this for initialization
	public void initizlize () {
		dbManager = DatabaseManager.getRuntime ();
		text = transform.Find ("Text").GetComponent<TextMeshEx> ();
		picture = transform.GetComponent <SpriteRenderer> ();
	}
	
	public void setIllustrationInfo (string type, string title) {
		// "backPack" leaves the type out of both keys; otherwise type "house" and title "move"
		// load the sprite "house_move".
		if (title != "backPack") {
			text.setText (dbManager.localeString (new object[]{"dialogs", "illustration", type, title}));
			picture.sprite = Resources.Load<Sprite> ("UI/HouseDialog/Textures/GameIllustration/" + type + "_" + title);
		} else {
			text.setText (dbManager.localeString (new object[]{"dialogs", "illustration", title}));
			picture.sprite = Resources.Load<Sprite> ("UI/HouseDialog/Textures/GameIllustration/" + title);
		}
	}
}
