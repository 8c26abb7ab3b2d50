/*
 * Holds every effect instance on one unit in a table keyed by effect key, where each key maps to a
 * list so that stackable effects can sit side by side. Adding goes through the duplicate rule in
 * the effect's data and through an invalidation check against the effects already present. Removal
 * only marks an instance; the real deletion and the removal callback happen in the next
 * updateKeeper pass. updateKeeper must be called once per frame: it re-runs invalidation, ages
 * each instance, fires update and removal callbacks, and then prunes marked instances. All queries
 * skip instances in the marked or finished states, 2 and 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtBuffKeeper : IBattleBuffKeeper
{
    /// <summary>
    /// Callbacks and gates the keeper asks of the unit that owns it. isBuffActivatable gates
    /// adding, trigger forwarding and, in updateKeeper, mass removal. getPrimaryElement is the
    /// fallback for getElement.
    /// </summary>
    public interface IActor
    {
        void onBuffAdded(BtBuff buff);
        void onBuffUpdate(BtBuff buff);
        void onBuffRemoved(BtBuff buff);
        bool isBuffActivatable();
        void onBuffCast(BtBuff rootBuff, enumCastType castType, BtBuff castBuff, BtBuffKeeper castKeeper, enumCastEffect castEffect, enumTarget castTarget, BtEvent.ISender[] currentTargets);
        string getPrimaryElement();
    }

    /// <summary>
    /// Maps an effect key to all its instances, including ones in state 2 or 3 until updateKeeper
    /// prunes them; keys are never removed, so a list may stay empty.
    /// </summary>
    private Dictionary<string, List<BtBuff>> buffTable;
    /// <summary>
    /// Scratch list that updateBuff fills during one updateKeeper pass and that is used afterwards
    /// to delete instances, so the lists are never shrunk while they are being walked.
    /// </summary>
    private List<BtBuff> removeTemp;

    public IActor actor { get; private set; }
    public BtEvent.ISender eventSender { get; private set; }

    public BtBuffKeeper(IActor actor, BtEvent.ISender sender)
    {
        this.actor = actor;
        eventSender = sender;
        buffTable = new Dictionary<string, List<BtBuff>>();
        removeTemp = new List<BtBuff>();
    }

    public string getElement()
    {
        // The ChangeElement ability with the highest arg02 score wins; because the test is >=, a
        // tie goes to the one met later, e.g. scores 2, 5, 5 pick the third.
        var abilityBuffs = getBuffsByAbility(enumAbility.ChangeElement);
        BuffStaticInfoObject.Ability abilityInfo = null;
        var prevScore = -1f;
        for (int i = 0; i < abilityBuffs.Length; ++i)
        {
            var infos = abilityBuffs[i].getAbilities(enumAbility.ChangeElement);
            for (int j = 0; j < infos.Length; ++j)
            {
                var abilityScore = BtConst.ToFloat(infos[j].arg02, 0);
                if (abilityInfo == null || (abilityScore >= prevScore))
                {
                    abilityInfo = infos[j];
                    prevScore = abilityScore;
                }
            }
        }
        if (abilityInfo != null)
        {
            // An arg01 that resolves to ElementOrigin, or having no ChangeElement ability at all,
            // falls through to the unit's own element, or to ElementNone when there is no actor.
            var element = BtConst.ToElement(abilityInfo.arg01, "ElementOrigin");
            if (element != "ElementOrigin")
            {
                return element;
            }
        }
        return (actor == null) ? "ElementNone" : actor.getPrimaryElement();
    }

    public void notifyBuffTrigger(BtTrigger.Notification notification)
    {
        // Trigger notifications reach every instance in the table, including ones already marked
        // for removal, but nothing is forwarded while the unit refuses effects.
        if (actor == null || (actor.isBuffActivatable() == false))
        {
            return;
        }
        foreach (var buffList in buffTable.Values)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                buffList[i].notifyTrigger(notification);
            }
        }
    }

    public bool quickTestIsBuffCanBeAdded(string buffKey)
    {
        // Only the Coexist rule is capped here; every other duplicate rule answers true, and
        // neither the actor gate nor the invalidation check of addBuff is consulted, so addBuff
        // may still refuse.
        var buffData = BtConst.GetBuffData(buffKey);
        var result = true;

        if (buffData.duplicate == enumDuplicate.Coexist)
        {
            if (getBuffCount(buffKey) >= buffData.maxCoexist)
            {
                result = false;
            }
        }

        return result;
    }

    public bool addBuff(IBattleBuff buff)
    {
        // The cast throws InvalidCastException for any IBattleBuff that is not a BtBuff.
        return addBuff((BtBuff)buff);
    }

    public bool addBuff(string buffKey, int level = 0)
    {
        if (actor == null || (actor.isBuffActivatable() == false))
        {
            return false;
        }
        // Checked before constructing the BtBuff, so an unknown key never reaches its constructor.
        if (DatabaseManager.getRuntime().buffDataTable.ContainsKey(buffKey) == false)
        {
            Debug.Log("DatabaseManager has not define buff [" + buffKey + "]");
            return false;
        }
        return addBuff(new BtBuff(buffKey, level));
    }

    public bool addBuff(BtBuff buff)
    {
        if (buff == null || actor == null || (actor.isBuffActivatable() == false))
        {
            return false;
        }

        if (DatabaseManager.getRuntime().buffDataTable.ContainsKey(buff.key) == false)
        {
            Debug.Log("DatabaseManager has not define buff [" + buff.key + "]");
            return false;
        }

        // 初始化 Buff 的設置
        buff.setBuffKeeper(this);
        if (buff.origin == null)
        {
            // 如果建構時沒有給 origin 就變成自已是 origin
            buff.origin = this;
        }
        if (buff.originBuff == null)
        {
            // 如果沒有給 originBuff 就變成自已
            buff.originBuff = buff;
        }
        buff.reset();

        // 取得與 Buff 重覆的 buffObj
        BtBuff repeatBuff = null;
        if (buffTable.ContainsKey(buff.key))
        {
            // Only a live instance (not in state 2 or 3) counts as a duplicate, so a key removed
            // earlier this frame is added as a fresh entry with onBuffAdded rather than merged.
            repeatBuff = buffTable[buff.key].Find(x => ((x.buffExecuteState != 2) && (x.buffExecuteState != 3)));
        }
        var isAdd = false;
        if (repeatBuff != null)
        {
            // 取得現存於 table 的同一個 buffObj
            var listInTable = buffTable[buff.key];

            switch (buff.data.duplicate)
            {
                case enumDuplicate.Reset:
                    // The existing instance absorbs the new one and stays in the table; the new
                    // object is never stored, so the call returns false.
                    repeatBuff.resetAndExtend(buff);
                    isAdd = false;
                    break;

                case enumDuplicate.Replace:
                    // The new instance takes the old one's list slot directly and skips
                    // addBuffToList, so no invalidation check and no onBuffAdded runs for it, and
                    // the call still returns false.
                    buff.replaceAndExtend(repeatBuff);

                    for (int i = 0; i < listInTable.Count; ++i)
                    {
                        if (listInTable[i] == repeatBuff)
                        {
                            listInTable[i] = buff;
                            isAdd = false;
                            // 替換之前舊 Buff 要 Remove，但因為是立即替換所以不能使用 onBuffRemoved() 發布 onBuffRemoved 的 Event
                            repeatBuff.removeBuffSilence();
                            break;
                        }
                    }
                    break;

                case enumDuplicate.NotReplace:
                    // 重複的 buff 不執行任何動作
                    break;

                case enumDuplicate.Coexist:
                    // 疊加需要判斷是否在 maxCoexist 的限制內
                    if ((getBuffCount(buff.key) < buff.data.maxCoexist) && (buff != repeatBuff))
                    {
                        // Later stacks are added without onBuffAdded, so the added callback fires
                        // only for the first live instance of a key.
                        addBuffToList(buff, false);
                        isAdd = true;
                    }
                    break;
            }
        }
        else
        {
            addBuffToList(buff, true);
            // isAdd is true whenever addBuffToList was called, even when its invalidation check
            // kept the instance out of the table.
            isAdd = true;
        }
        return isAdd;
    }

    private void addBuffToList(BtBuff buff, bool isNotify)
    {
        // getInvalid also stores effectRange on the instance, and any result above 0 admits it;
        // e.g. a total invalid factor of 0.4 admits it with effectRange 0.6, while 1 or more keeps
        // it out with no callback.
        var invalid = getInvalid(buff);
        if (invalid > 0)
        {
            List<BtBuff> list;
            if (buffTable.ContainsKey(buff.key))
            {
                list = buffTable[buff.key];
            }
            else
            {
                list = new List<BtBuff>();
                buffTable.Add(buff.key, list);
            }
            list.Add(buff);
            if (isNotify)
            {
                buff.onBuffAdded();
            }
            // State 1 marks the instance live; it is set after onBuffAdded, so during that
            // callback the instance is already in the list but still in its earlier state.
            buff.buffExecuteState = 1;
        }
    }

    public void removeBuff(string buffKey)
    {
        // Marks only the first live instance of the key, so one call takes off one stack; the
        // instance stays in the table until the next updateKeeper runs its removal callback and
        // deletes it.
        if (buffTable.ContainsKey(buffKey))
        {
            for (int i = 0; i < buffTable[buffKey].Count; ++i)
            {
                var buff = buffTable[buffKey][i];
                if (buff.buffExecuteState == 2 || buff.buffExecuteState == 3)
                {
                    continue;
                }
                buff.buffExecuteState = 2;
                break;
            }
        }
    }

    public void removeBuff(BtBuff buffObj)
    {
        if (buffTable.ContainsKey(buffObj.key))
        {
            // Matches by reference and marks the instance whatever its current state, without
            // checking whether it is still live.
            var match = buffTable[buffObj.key].Find(x => x == buffObj);
            if (match != null)
            {
                match.buffExecuteState = 2;
            }
        }
    }

    public void removeBuffsByAbility(enumAbility ability)
    {
        // None matches no effect, so it is treated as a no-op here and in the other ability
        // queries.
        if (ability == enumAbility.None)
        {
            return;
        }
        foreach (var buffList in buffTable.Values)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                if (buffList[i].hasAbility(ability))
                {
                    removeBuff(buffList[i]);
                }
            }
        }
    }

    public void removeBuffsByCategory(string category)
    {
        // The category name None is likewise a no-op filter here and in the other category
        // queries.
        if (category == "None")
        {
            return;
        }

        foreach (var buffList in buffTable.Values)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                if (buffList[i].hasAdaptCategory(category))
                {
                    removeBuff(buffList[i]);
                }
            }
        }
    }

    public void removeAllBuffs()
    {
        foreach (var buffList in buffTable.Values)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                if (buffList[i].buffExecuteState == 2 || buffList[i].buffExecuteState == 3)
                {
                    continue;
                }
                buffList[i].buffExecuteState = 2;
            }
        }
    }

    public void removeAllBuffsImmediately()
    {
        // Marks everything, then runs a zero-frame updateKeeper so removal callbacks fire and the
        // lists are pruned at once; with no actor, updateKeeper returns early and the instances
        // stay marked.
        removeAllBuffs();
        updateKeeper(0);
    }

    public BtBuff getBuff(string buffKey)
    {
        if (buffTable.ContainsKey(buffKey))
        {
            // Returns the first live instance in insertion order, or null when the key has none.
            return buffTable[buffKey].Find(x => ((x.buffExecuteState != 2) && (x.buffExecuteState != 3)));
        }
        return null;
    }

    public BtBuff[] getBuffs(string buffKey)
    {
        if (buffTable.ContainsKey(buffKey))
        {
            return getActiveBuffs(buffTable[buffKey]);
        }
        return new BtBuff[0];
    }

    // 在有許多 buffObj 時，能夠拿到需要的 buff
    private BtBuff[] getActiveBuffs(List<BtBuff> list)
    {
        // Copies the live instances into a new array, so callers may add or remove effects while
        // walking the result.
        var buffList = new List<BtBuff>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].buffExecuteState != 2 && list[i].buffExecuteState != 3)
            {
                buffList.Add(list[i]);
            }
        }
        return buffList.ToArray();
    }

    // 拿到某 buff 的數量
    public int getBuffCount(string buffKey)
    {
        if (!buffTable.ContainsKey(buffKey))
        {
            return 0;
        }
        var count = 0;
        for (int i = 0; i < buffTable[buffKey].Count; ++i)
        {
            if (buffTable[buffKey][i].buffExecuteState != 2 && buffTable[buffKey][i].buffExecuteState != 3)
            {
                ++count;
            }
        }
        return count;
    }

    public BtBuff[] getAllBuffs()
    {
        var buffList = new List<BtBuff>();

        foreach (var ele in buffTable.Values)
        {
            buffList.AddRange(getActiveBuffs(ele));
        }
        return buffList.ToArray();
    }

    public BtBuff[][] getAllBuffsWithKey()
    {
        var buffList = new List<BtBuff[]>();

        foreach (var ele in buffTable.Values)
        {
            var list = getActiveBuffs(ele);
            // Keys whose lists hold no live instance are left out, so the outer array has one
            // non-empty entry per live key.
            if (list.Length > 0)
            {
                buffList.Add(list);
            }
        }
        return buffList.ToArray();
    }

    public BtBuff[] getBuffsByAbility(enumAbility ability)
    {
        if (ability == enumAbility.None)
        {
            return new BtBuff[0];
        }

        var buffList = new List<BtBuff>();
        foreach (var ele in buffTable.Values)
        {
            var buffArray = getActiveBuffs(ele);
            for (int i = 0; i < buffArray.Length; ++i)
            {
                if (buffArray[i].hasAbility(ability))
                {
                    buffList.Add(buffArray[i]);
                }
            }
        }
        return buffList.ToArray();
    }

    public BtBuff[] getBuffsByCategory(string category)
    {
        if (category == "None")
        {
            return new BtBuff[0];
        }

        var buffList = new List<BtBuff>();
        foreach (var ele in buffTable.Values)
        {
            var buffArray = getActiveBuffs(ele);
            for (int i = 0; i < buffArray.Length; ++i)
            {
                if (buffArray[i].hasAdaptCategory(category))
                {
                    buffList.Add(buffArray[i]);
                }
            }
        }
        return buffList.ToArray();
    }

    public BuffStaticInfoObject.Ability[] getAbilities(enumAbility ability)
    {
        if (ability == enumAbility.None)
        {
            return new BuffStaticInfoObject.Ability[0];
        }

        var abList = new List<BuffStaticInfoObject.Ability>();
        foreach (var ele in buffTable.Values)
        {
            var buffArray = getActiveBuffs(ele);
            for (int i = 0; i < buffArray.Length; ++i)
            {
                // The abilities of every live instance are concatenated, so one instance that
                // lists the same ability twice appears twice.
                abList.AddRange(buffArray[i].getAbilities(ability));
            }
        }
        return abList.ToArray();
    }

    public bool hasBuff(string buffKey)
    {
        return buffTable.ContainsKey(buffKey) && (getActiveBuffs(buffTable[buffKey]).Length > 0);
    }

    public bool hasBuffObj(BtBuff buffObj)
    {
        if (!buffTable.ContainsKey(buffObj.key))
        {
            return false;
        }

        for (int i = 0; i < buffTable[buffObj.key].Count; ++i)
        {
            var item = buffTable[buffObj.key][i];
            // Requires both the same reference and a live state, so a marked instance no longer
            // counts.
            if (item == buffObj && item.buffExecuteState != 2 && item.buffExecuteState != 3)
            {
                return true;
            }
        }
        return false;
    }

    public bool hasAbility(enumAbility ability)
    {
        if (ability == enumAbility.None)
        {
            return false;
        }
        return (getBuffsByAbility(ability).Length > 0);
    }

    public bool hasCategory(string category)
    {
        if (category == "None")
        {
            return false;
        }
        return (getBuffsByCategory(category).Length > 0);
    }

    public float getChangeAbilityValue(enumAbility ability)
    {
        // Only these three abilities combine as multipliers; any other ability yields 0, not the
        // neutral 1.
        if ((ability != enumAbility.ChangeMoveSpeed) && (ability != enumAbility.ChangeAtkSpeed) && (ability != enumAbility.ChangeAtkPower))
        {
            return 0f;
        }
        var posFactor = 1f;
        var negFactor = 1f;
        var buffArray = getBuffsByAbility(ability);
        for (int i = 0; i < buffArray.Length; ++i)
        {
            var infos = buffArray[i].getAbilities(ability);
            for (int j = 0; j < infos.Length; ++j)
            {
                // Each ability adds arg01 plus the instance's level bonus to one of two sums that
                // start at 1, chosen by whether the instance has the Negative category.
                var value = BtConst.ToFloat(infos[j].arg01, 0);
                value += buffArray[i].getAddition(enumBuffLevel.ability_arg_01);

                if (buffArray[i].hasAdaptCategory("Negative"))
                {
                    negFactor += value;
                }
                else
                {
                    posFactor += value;
                }
            }
        }
        // Both sums are clamped at 0 and multiplied in decimal; e.g. positive entries 0.3 and 0.2
        // and a negative entry -0.4 give 1.5 × 0.6 = 0.9, and a negative sum below 0 makes the
        // result 0.
        return (float)((decimal)Mathf.Max(posFactor, 0) * (decimal)Mathf.Max(negFactor, 0));
    }

    public BtBuff.PickUpData[][] getPickUpAbilityInfo()
    {
        // table collects base weights from arg01 and bonusTable collects bonus weights from arg02,
        // each merged per target across all live PickUp abilities.
        var table = new Dictionary<enumTarget, BtBuff.PickUpData>();
        var bonusTable = new Dictionary<enumTarget, BtBuff.PickUpData>();
        var buffArray = getBuffsByAbility(enumAbility.PickUp);
        for (int i = 0; i < buffArray.Length; ++i)
        {
            var infos = buffArray[i].getAbilities(enumAbility.PickUp);
            for (int j = 0; j < infos.Length; ++j)
            {
                addPickUpInfo(BtConst.ToString(infos[j].arg01, string.Empty), buffArray[i], enumBuffLevel.ability_arg_01, table);
                addPickUpInfo(BtConst.ToString(infos[j].arg02, string.Empty), buffArray[i], enumBuffLevel.ability_arg_02, bonusTable);
            }
        }
        // Index 0 holds the base weights and index 1 the bonus weights, in the dictionaries'
        // enumeration order.
        var ret = new BtBuff.PickUpData[2][];
        ret[0] = new BtBuff.PickUpData[table.Count];
        table.Values.CopyTo(ret[0], 0);
        ret[1] = new BtBuff.PickUpData[bonusTable.Count];
        bonusTable.Values.CopyTo(ret[1], 0);
        return ret;
    }

    private void addPickUpInfo(string originData, BtBuff buff, enumBuffLevel levelTarget, Dictionary<enumTarget, BtBuff.PickUpData> table)
    {
        // The text is a comma list of Target/weight pairs; pairs without a slash or with an
        // unknown target are skipped.
        var orderInfos = originData.Split(',');
        for (int k = 0; k < orderInfos.Length; ++k)
        {
            var orderData = orderInfos[k].Split('/');
            if (orderData.Length < 2)
            {
                continue;
            }
            var target = (enumTarget)BtConst.StringToEnum(typeof(enumTarget), enumTarget.None, BtConst.ToString(orderData[0], string.Empty));
            if (target == enumTarget.None)
            {
                continue;
            }
            BtBuff.PickUpData pd = null;
            if (table.ContainsKey(target))
            {
                pd = table[target];
            }
            else
            {
                pd = new BtBuff.PickUpData();
                table.Add(target, pd);
            }
            pd.target = target;
            // Weights for the same target are summed, and the level bonus is added once per pair,
            // e.g. X/2,X/1 with a bonus of 0.5 gives X a weight of 4.
            pd.weight += BtConst.ToFloat(orderData[1], 0f);
            pd.weight += buff.getAddition(levelTarget);
        }
    }

    public void updateKeeper(int deltaFrame)
    {
        // Without an actor nothing ages or is removed, so marked instances stay in the table.
        if (actor == null)
        {
            return;
        }

        // Reset removeTemp
        removeTemp.Clear();

        // 檢查是否符合失效條件
        foreach (var buffList in buffTable.Values)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                // Instances that carry Invalid themselves are never removed by this check, though
                // addBuffToList still checks them on entry; for every other instance, getInvalid
                // also refreshes effectRange each frame.
                if (buffList[i].hasAbility(enumAbility.Invalid))
                {
                    continue;
                }
                var factor = getInvalid(buffList[i]);
                if (factor <= 0)
                {
                    removeBuff(buffList[i]);
                }
            }
        }

        // 檢查 actor 是否允許被上 buff 沒有則全部去除
        if (actor.isBuffActivatable() == false)
        {
            // This only marks the instances; the same pass below runs the removal callbacks and
            // deletes them.
            removeAllBuffs();
        }

        // 逐個更新 buff 狀態
        // table 在 runtime 若有增添新的資料，會拋出 exception
        // 故事先複製一份 table 並用陣列來存取的
        // 若在 buffUpdate 時有加添新的 buff，會發生新舊 table 分離
        var tempTable = new List<BtBuff>[buffTable.Count];
        // The array holds the same list objects, so instances appended to an existing key during
        // an update are processed later in this pass because Count is read on each step, while a
        // newly created key waits for the next frame.
        buffTable.Values.CopyTo(tempTable, 0);

        for (int i = 0; i < tempTable.Length; ++i)
        {
            // 逐個更新 buffList 狀態
            var currentList = tempTable[i];
            for (int l = 0; l < currentList.Count; ++l)
            {
                // 先將此buff的執行時間加總
                currentList[l].timeElapsed(deltaFrame);
                // 再執行更新
                updateBuff(currentList, currentList[l], deltaFrame);
                // 除了沒有時限的 Buff 外，如果已更新發現剩餘時間為零則直接移除
                if ((currentList[l].buffExecuteState == 1) && (currentList[l].data.duration >= 0f) && (currentList[l].remainFrames <= 0))
                {
                    // A negative duration means no time limit; an expired live instance is marked
                    // and passed to updateBuff again so that its removal callback fires in the
                    // same frame.
                    currentList[l].buffExecuteState = 2;
                    // 再更新一次以執行移除
                    updateBuff(currentList, currentList[l], deltaFrame);
                }
            }
        }

        // 刪除已註記消滅的 buff
        for (int k = 0; k < removeTemp.Count; ++k)
        {
            // Deletion happens only after every list has been walked, and keys are kept even when
            // their list becomes empty.
            if (buffTable.ContainsKey(removeTemp[k].key))
            {
                buffTable[removeTemp[k].key].Remove(removeTemp[k]);
            }
        }
        // Reset removeTemp
        removeTemp.Clear();
    }

    private void updateBuff(List<BtBuff> currentList, BtBuff buff, int deltaFrame)
    {
        // States other than 1 and 2 fall through, so a finished instance in state 3 gets no
        // callback.
        switch (buff.buffExecuteState)
        {
            case 1:
                buff.onBuffUpdate(deltaFrame);
                break;

            case 2:
                removeTemp.Add(buff);
                // 計算不為消滅的 buff 數量
                var liveCount = 0;
                // Counts entries not yet finished, including this one and others marked but not
                // yet processed; with three stacks all marked at once, they see 3, 2 and 1 in
                // turn.
                for (int k = 0; k < currentList.Count; ++k)
                {
                    if (currentList[k].buffExecuteState != 3)
                    {
                        ++liveCount;
                    }
                }
                // 如果為刪除之前最後的一個 onBuffRemove 當為真
                if (liveCount <= 1)
                {
                    // The removal callback therefore fires only when the final stack of a key
                    // goes, not once per stack.
                    buff.onBuffRemoved();
                }
                // State 3 lowers liveCount for later entries and keeps the queries from returning
                // the instance until it is deleted.
                buff.buffExecuteState = 3;
                break;
        }
    }

    // 失效檢查 : 檢查目前的 buff 是否與場上任何 buff 存在失效條件
    private float getInvalid(BtBuff buff)
    {
        // Every instance carrying Invalid is scanned, including ones already marked, and the
        // instance being checked need not be in the table yet.
        float factor = 0;
        foreach (var buffList in buffTable.Values)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                var abilities = buffList[i].getAbilities(enumAbility.Invalid);
                for (int j = 0; j < abilities.Length; ++j)
                {
                    // arg01 is a comma list of According:value pairs; pairs without a colon or
                    // with an unknown According are ignored.
                    var params_string = BtConst.ToString(abilities[j].arg01, string.Empty).Split(',');
                    for (int k = 0; k < params_string.Length; ++k)
                    {
                        var kvp = params_string[k].Split(':');
                        if (kvp.Length < 2)
                        {
                            continue;
                        }

                        switch ((enumBuffAccording)BtConst.StringToEnum(typeof(enumBuffAccording), enumBuffAccording.None, kvp[0]))
                        {
                            case enumBuffAccording.Serial:
                                if (buff.key == kvp[1])
                                {
                                    // Each match adds arg02 (1 when missing) plus the invalidating
                                    // instance's level bonus; e.g. two matches of 0.5 sum to 1 and
                                    // fully nullify the instance.
                                    factor += BtConst.ToFloat(abilities[j].arg02, 1f);
                                    factor += buffList[i].getAddition(enumBuffLevel.ability_arg_02);
                                }
                                break;

                            case enumBuffAccording.Category:
                                if ((kvp[1] != "None") && buff.hasAdaptCategory(kvp[1]))
                                {
                                    factor += BtConst.ToFloat(abilities[j].arg02, 1f);
                                    factor += buffList[i].getAddition(enumBuffLevel.ability_arg_02);
                                }
                                break;

                            case enumBuffAccording.Ability:
                                // Abilities are compared by name, and every matching entry in the
                                // checked instance's ability list adds again.
                                for (int l = 0; l < buff.data.abilities.Length; ++l)
                                {
                                    if (kvp[1] == buff.data.abilities[l].ability.ToString())
                                    {
                                        factor += BtConst.ToFloat(abilities[j].arg02, 1f);
                                        factor += buffList[i].getAddition(enumBuffLevel.ability_arg_02);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        // effectRange is 1 minus the factor capped at 1, so 0 means fully nullified and a negative
        // total gives a value above 1.
        buff.effectRange = 1f - Mathf.Min(factor, 1f);
        return buff.effectRange;
    }
}
