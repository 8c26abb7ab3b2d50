/*
 * Wires the main bar's menu, mission and store buttons to open their dialogs, labels them in the
 * current locale, and keeps two notification markers in step with game state. initialize must run
 * before show, because show reads dbManager and missionCenter without checking them.
 */
using UnityEngine;

public class MenuNaviBar : MonoBehaviour
{
    private MissionCenter missionCenter;
    private WindowManager windowManager;
    private DatabaseManager dbManager;

    public UIScreenButton menuBtn;
    public UIScreenButton missionBtn;
    public UIScreenButton storeBtn;

    public SpriteRenderer menuNotification;
    public SpriteRenderer missionNotification;

    public UILabel menuTitle;
    public UILabel missionTitle;
    public UILabel storeTitle;

    public void initialize()
    {
        // The mission center is taken from the scene object named Database.
        this.missionCenter = GameObject.Find("Database").GetComponent<MissionCenter>();
        this.windowManager = WindowManager.getRuntime();
        this.dbManager = DatabaseManager.getRuntime();

        // Each button calls the named method on this transform.
        this.menuBtn.target = transform;
        this.menuBtn.methodName = "openMenuDialog";

        this.missionBtn.target = transform;
        this.missionBtn.methodName = "openMissionDialog";

        this.storeBtn.target = transform;
        this.storeBtn.methodName = "openStoreDialog";

        this.menuTitle.GetComponent<TextMeshEx>().setText(this.dbManager.localeString("icons", "mainmenu"));
        this.missionTitle.GetComponent<TextMeshEx>().setText(this.dbManager.localeString("icons", "mission"));
        this.storeTitle.GetComponent<TextMeshEx>().setText(this.dbManager.localeString("icons", "shop"));
    }

    /// <summary>
    /// Each frame, a marker is lit only while its button's renderer is enabled and its condition
    /// holds, so a hidden bar keeps both markers off. The null checks skip frames before
    /// initialize.
    /// </summary>
    void Update()
    {
        if (this.missionCenter != null)
        {
            this.missionNotification.enabled = this.missionBtn.renderer.enabled ? this.missionCenter.isAnythingFinished() : false;
        }

        if (this.dbManager != null)
        {
            this.menuNotification.enabled = this.menuBtn.renderer.enabled ? this.dbManager.tribeInfo.isCraftDinosAvaliable(dbManager) : false;
        }
    }

    public void show()
    {
        this.menuBtn.show();
        // Markers are set at once so they are correct on the frame the bar appears.
        this.menuNotification.enabled = this.dbManager.tribeInfo.isCraftDinosAvaliable(dbManager);

        this.missionBtn.show();
        this.missionNotification.enabled = this.missionCenter.isAnythingFinished();

        this.storeBtn.show();

        this.menuTitle.show();
        this.missionTitle.show();
        this.storeTitle.show();
    }

    public void hide()
    {
        this.menuBtn.hide();
        this.menuNotification.enabled = false;

        this.missionBtn.hide();
        this.missionNotification.enabled = false;

        this.storeBtn.hide();
        this.menuTitle.hide();
        this.missionTitle.hide();
        this.storeTitle.hide();
    }

    public void openMenuDialog()
    {
        // Both menu buttons open the same menu dialog window; only the entry value passed differs.
        this.windowManager.open("menuDialogs", new object[] { MenuDialogs.MenuDialogEntry.main });
    }

    public void openMissionDialog()
    {
        this.windowManager.open("menuDialogs", new object[] { MenuDialogs.MenuDialogEntry.mission });
    }

    public void openStoreDialog()
    {
        // The click is logged before the store window opens.
        AnalyticsManager.clickEvent("ShopNav");
        this.windowManager.open("storeDialogs", new object[] { StoreDialogs.StoreDialogEntry.shop });
    }
}
