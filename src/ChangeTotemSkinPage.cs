/*
 * A page inside its parent TotemEditDialog for picking the totem's look through the
 * SelectTotemScrollAdder on its ScrollField child. setSelected writes the chosen ID to both the
 * tribe and user info, refreshes the totem avatar, the dialog and the list, and then starts
 * dbManager.upTotem as a coroutine. show refreshes the list before the page appears.
 */
using UnityEngine;

public class ChangeTotemSkinPage : UIIcon
{
	private DatabaseManager dbManager;
	TotemEditDialog totemEditDlg;
	SelectTotemScrollAdder selectTotemScrollAdder;

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		totemEditDlg = transform.parent.GetComponent<TotemEditDialog>();
		transform.Find("Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "changeSkin", "desc"));
		
		selectTotemScrollAdder = transform.Find("ScrollField").GetComponent<SelectTotemScrollAdder>();
		selectTotemScrollAdder.initializingAdder(this);

		hide();
	}

	void updateInfo()
	{
		selectTotemScrollAdder.updateInfo();
	}

	public void setSelected(int selected)
	{
		// Local state is updated before upTotem starts, so the new look shows at once.
		dbManager.tribeInfo.photoID_Totem = selected;
		dbManager.userInfo.totemId = selected;
		totemEditDlg.totem.updateAvatar();
		totemEditDlg.updateInfo();
		selectTotemScrollAdder.updateInfo();

		StartCoroutine(dbManager.upTotem());
	}

	public override void show()
	{
		updateInfo();
		base.show();
	}
}
