using UnityEngine;

/// <summary>
/// The navigation bars of a scene, shown together when no dialog is open and hidden together while
/// one is. A scene sets only the bars it has; the others stay null and are skipped.
/// </summary>
public class NaviBars : MonoBehaviour
{
	public MenuNaviBar menuNaviBar;
	public ChatNaviBar chatNaviBar;
	public EventNaviBar eventNaviBar;
	public MissionGuideBar missionGuideBar;
	public PositionNaviBar positionNaviBar;
	public ToastNaviBar toastNaviBar;
	public SLGSliderPanel slgSliderPanel;
	public GuildMenuNaviBar guildMenuNaviBar;
	public NationWarNaviBar nationWarNaviBar;

	public void show()
	{
		if (menuNaviBar != null) menuNaviBar.show();
		if (chatNaviBar != null) chatNaviBar.show();
		if (eventNaviBar != null) eventNaviBar.show();
		if (missionGuideBar != null) missionGuideBar.show();
		if (positionNaviBar != null) positionNaviBar.show();
		if (slgSliderPanel != null) slgSliderPanel.show();
		if (guildMenuNaviBar != null) guildMenuNaviBar.show();
		if (nationWarNaviBar != null) nationWarNaviBar.show();
	}

	/// <summary>The toast bar is left alone: its messages show over dialogs too.</summary>
	public void hide()
	{
		if (menuNaviBar != null) menuNaviBar.hide();
		if (chatNaviBar != null) chatNaviBar.hide();
		if (eventNaviBar != null) eventNaviBar.hide();
		if (missionGuideBar != null) missionGuideBar.hide();
		if (positionNaviBar != null) positionNaviBar.hide();
		if (slgSliderPanel != null) slgSliderPanel.hide();
		if (guildMenuNaviBar != null) guildMenuNaviBar.hide();
		if (nationWarNaviBar != null) nationWarNaviBar.hide();
	}
}
