/*
 * Shows a compact chest-progress indicator and opens the reward info popup through
 * combatModeSelectDialog when Chest is tapped. initionlize must run before show, because show
 * reads the cached label and bar. updateInfo displays "(count - 1)/total", where total is the last
 * pvpChestNode value. Example: count 6 and total 20 show "5/20" with the bar at 0.25.
 */
using UnityEngine;
public class RankRewardProgressDisplay : UIIcon
{
    private DatabaseManager dbmanager;

    private CombatModeSelectDialog combatModeSelectDialog;
    
    [Header("---- Component Handlers ---------------------------")]
    private TextMeshEx situation;
    private HealthBar rewardProgressBar;
    public UIIcon node1;
    public UIIcon node2;

    [Header("---- Data -----------------------------------------")]
    private int currentChest = 0;
    

    public void initionlize(CombatModeSelectDialog combatModeSelectDialog)
    {
        dbmanager = DatabaseManager.getRuntime();
        this.combatModeSelectDialog = combatModeSelectDialog;

        situation = transform.Find("Situation").GetComponent<TextMeshEx>();
        rewardProgressBar = transform.Find("RewardProgressBar").GetComponent<HealthBar>();
        rewardProgressBar.initialize(1f);
        UIEventListener el = transform.Find("Chest").GetComponent<UIEventListener>();
        el.OnTapDelegateList += showInfo;
        el.OnPressEndDelegateList += showInfo;
    }
    private void updateInfo()
    {
        int currentRank = dbmanager.tribeInfo.pvpChestCount;
        int totalCount = dbmanager.pvpChestNode[dbmanager.pvpChestNode.Count - 1];

        situation.setText((currentRank -1) + "/" + totalCount);

        float hp = ((currentRank - 1.0f) / totalCount);

        rewardProgressBar.setHPimmed(hp);
        rewardProgressBar.show();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }
    public override void hide()
    {
        rewardProgressBar.hide();
        base.hide();
    }

    private void showInfo(GameObject go)
	 {
        combatModeSelectDialog.showRankRewardInfo();
	 }
}
