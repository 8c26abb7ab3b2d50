/*
 * Keeps the totem's blessing animations in line with the tribe's blessing list. Each frame it
 * deletes expired blessings from the database, spawns an animation for each active blessing
 * component not yet shown, and ends animations whose component no longer appears. initialize must
 * run first: it attaches this object under the totem and hooks taps and press-ends to open the
 * totem dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class SLGTotem : MonoBehaviour
{
    DatabaseManager dbManager;
    WindowManager windowManager;

    /// <summary>
    /// Shown animations are keyed by the blessing's component name, so blessings that share a
    /// component share one animation.
    /// </summary>
    Dictionary<string, Transform> blessings = new Dictionary<string, Transform>();

    public Totem totem;

    public void initialize(Totem parent)
    {
        this.dbManager = DatabaseManager.getRuntime();
        this.windowManager = WindowManager.getRuntime();

        this.transform.parent = parent.transform;
        this.totem = parent;
        this.blessings.Clear();

        this.GetComponent<HouseBumper>().initialize(this.totem.avatar);
        UIEventListener listener = this.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += openTotemDlg;
        listener.OnPressEndDelegateList += openTotemDlg;
    }

    void Update()
    {
        if (dbManager == null)
        {
            return;
        }

        // Expired blessings are collected here and removed after the loop, because removing from
        // the list while enumerating it is not allowed.
        List<BlessingDynamicInfoObject> tobeDeleted = new List<BlessingDynamicInfoObject>();

        foreach (BlessingDynamicInfoObject blessing in dbManager.tribeInfo.blessings)
        {
            BlessingStaticInfoObject blessingStaticInfo = dbManager.blessingSettings[blessing.id];
            if (blessing.endTime < DatabaseManager.now)
            {
                // Remove all the expired blessings
                tobeDeleted.Add(blessing);
            }
            else if (!this.blessings.ContainsKey(blessingStaticInfo.component))
            {
                // Add all the blessings not in scene yet
                this.addBlessingAnim(blessing);
            }
        }

        foreach (BlessingDynamicInfoObject blessing in tobeDeleted)
        {
            this.removeBlessing(blessing);
        }

        // Also collected first, because the dictionary cannot change during its own enumeration.
        List<string> tobeDeleteFromScene = new List<string>();

        // Remove all the blessings in-scene but not in database
        foreach (KeyValuePair<string, Transform> pair in this.blessings)
        {
            if (this.dbManager.tribeInfo.blessings.FindIndex(x => this.dbManager.blessingSettings[x.id].component == pair.Key) < 0)
            {
                pair.Value.GetComponent<BlessingAnim>().End();
                tobeDeleteFromScene.Add(pair.Key);
            }
        }

        foreach (string name in tobeDeleteFromScene)
        {
            this.blessings.Remove(name);
        }
    }

    void removeBlessing(BlessingDynamicInfoObject target)
    {
        BlessingStaticInfoObject bso = dbManager.blessingSettings[target.id];
        // Expiring a house-profit blessing makes the house manager recompute production speeds.
        if (bso.type == DatabaseManager.BlessingEffect.houseProfit)
        {
            GameObject.Find("Managers").GetComponent<SLGHouseManager>().updateProfitSpeed();
        }
        dbManager.tribeInfo.blessings.Remove(target);
        StartCoroutine(dbManager.removeBlessing(target.id));
    }

    void addBlessingAnim(BlessingDynamicInfoObject target)
    {
        BlessingStaticInfoObject bso = DatabaseManager.getRuntime().blessingSettings[target.id];
        // The prefab path is built from the component name, so a prefab with that name must exist
        // under Totem/Blessings.
        Transform blessingPrefab = Resources.Load<Transform>("Totem/Blessings/" + bso.component);
        Transform totemBlessingTransform = Instantiate(blessingPrefab, totem.avatar.position, Quaternion.identity);
        totemBlessingTransform.parent = this.transform;
        blessings.Add(bso.component, totemBlessingTransform);
        totemBlessingTransform.GetComponent<BlessingAnim>().initialize(this.totem.tribalManager);
    }

    public void openTotemDlg(GameObject go)
    {
        this.windowManager.open("houseDialogs", totem);
    }
}
