/*
 * Forwards to CombatRecordScrollAdder. initialize must run first; setPvPLog stores the list and
 * then refreshes the view, and resetScrollAdder clears its content.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPRecordPage : UIIcon
{
    public CombatRecordScrollAdder combatRecordScrollAdder;
    

    public void initialize(CombatRecordDialog combatRecordDialog)
    {
        combatRecordScrollAdder.initializingAdder(combatRecordDialog);
    }

    public void setPvPLog(List<PvPlogSummaryInfoObject> pvpLogList)
    {
        combatRecordScrollAdder.setLog(pvpLogList);
        combatRecordScrollAdder.updateInfo();
    }

    public void resetScrollAdder()
    {
        combatRecordScrollAdder.resetContent();
    }
}
