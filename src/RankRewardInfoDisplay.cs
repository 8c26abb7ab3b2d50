/*
 * Runs a popup that lists PvP chest rewards by chest-count ranges and shows the player's progress
 * toward the last node. initialize sets localized titles, with the subtitle formatted from the
 * first three pvpChestNode values. It then builds the chest rows once, makes the panel absorb
 * every touch type, wires ButtonCancel to hide and starts hidden. Each show refreshes the progress
 * bar before the base show.
 */
using UnityEngine;
public class RankRewardInfoDisplay : UIIcon
{
    private DatabaseManager dbmanager;

    [Header("---- Component Handlers ---------------------------")]
    public TextMeshEx title;
    
    public TextMeshEx subTitle;
    public HealthBar rankRewardProgressBar;
    public RewardChestInfoDisplay[] rewardChestInfoDisplays;

    [Header("---- Data -----------------------------------------")]
    private bool isInitialized = false;


    public void initialize()
    {
        dbmanager = DatabaseManager.getRuntime();

        title.setText(dbmanager.localeString("dialogs", "combatModeSelect", "pvpChestInfoTitle"));
        subTitle.setText(
            string.Format(dbmanager.localeString("dialogs", "combatModeSelect", "pvpChestInfoSubtitle"), dbmanager.pvpChestNode[0], dbmanager.pvpChestNode[1], dbmanager.pvpChestNode[2])
        );
        
        rankRewardProgressBar.initialize(1f);

        initializeRewardChestInfoDisplay();

        UIEventListener el = GetComponent<UIEventListener>();
        el.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        el.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        el.OnDragStartDelegateList += UIEventListener.blockDragEvent;
        el.OnTapDelegateList += UIEventListener.blockTapEvent;
        el.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
        el.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
       

        el = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        el.OnTapDelegateList += hide;
        el.OnPressEndDelegateList += hide;
        hide();
    }

    public void updateInfo()
    {
        // Progress is (pvpChestCount - 1) divided by the last node value, in floating point
        // because of 1f. Example: count 11 with last node 20 gives 0.5.
        rankRewardProgressBar.setHPimmed((dbmanager.tribeInfo.pvpChestCount - 1f) / dbmanager.pvpChestNode[dbmanager.pvpChestNode.Count - 1]);
        rankRewardProgressBar.show();

    }

    private void initializeRewardChestInfoDisplay()
    {
        // The flag guarantees the rows are only built once.
        if (isInitialized) return;
        isInitialized = true;

        int minRankCount;
        int maxRankCount;
        int nodeIndex = 0;
        // Even rows cover a range between nodes, and odd rows show a single node value with
        // maxRankCount -1. With nodes 5 and 10, row 0 spans entries 1 to 4, row 1 is node 5, and
        // row 2 spans entries 6 to 9. Row 0 reads chests from entry i+1, while the other range
        // rows read them from the entry indexed by minRankCount.
        for (int i = 0; i < rewardChestInfoDisplays.Length; i++)
        {
            int chest1;
            int chest2;
            if (i % 2 == 0)
            {
                if (i == 0)
                {
                    minRankCount = dbmanager.pvpChestCountInfo[i + 1].id;
                    maxRankCount = dbmanager.pvpChestCountInfo[dbmanager.pvpChestNode[i] - 1].id;
                    chest1 = dbmanager.pvpChestCountInfo[i + 1].chest1;
                    chest2 = dbmanager.pvpChestCountInfo[i + 1].chest2;
                }
                else
                {
                    minRankCount = dbmanager.pvpChestCountInfo[dbmanager.pvpChestNode[nodeIndex - 1] + 1].id;
                    maxRankCount = dbmanager.pvpChestCountInfo[dbmanager.pvpChestNode[nodeIndex] - 1].id;
                    chest1 = dbmanager.pvpChestCountInfo[minRankCount].chest1;
                    chest2 = dbmanager.pvpChestCountInfo[minRankCount].chest2;
                }
            }
            else
            {
                minRankCount = dbmanager.pvpChestNode[nodeIndex];
                chest1 = dbmanager.pvpChestCountInfo[minRankCount].chest1;
                chest2 = dbmanager.pvpChestCountInfo[minRankCount].chest2;
                nodeIndex++;
                maxRankCount = -1;
            }
            rewardChestInfoDisplays[i].initialize(minRankCount, maxRankCount, chest1, chest2);
        }
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    /// <summary>
    /// Signature-matching overload so the cancel button's delegate lists can call hide.
    /// </summary>
    public void hide(GameObject go)
    {
        hide();
    }
    public override void hide()
    {
        rankRewardProgressBar.hide();

        for (int i = 0; i < rewardChestInfoDisplays.Length; i++)
        {
            rewardChestInfoDisplays[i].hide();
        }
        base.hide();
    }
}
