/*
 * Sets up the guild screen's back control. The return button calls leave by name on the given
 * GuildSceneManager, the label shows the localized back text, and show and hide switch both
 * together.
 */
using UnityEngine;

public class GuildMenuNaviBar : MonoBehaviour
{
    private DatabaseManager dbManager;

    public UIScreenButton returnBtn;
    public UILabel backTitle;

    public void initialize(GuildSceneManager guildSceneManager)
    {
        this.dbManager = DatabaseManager.getRuntime();

        this.returnBtn.target = guildSceneManager.transform;
        this.returnBtn.methodName = "leave";

        this.backTitle.GetComponent<TextMeshEx>().setText(this.dbManager.localeString("icons", "back"));
    }

    public void show()
    {
        this.returnBtn.show();
        this.backTitle.show();
    }

    public void hide()
    {
        this.returnBtn.hide();
        this.backTitle.hide();
    }
}
