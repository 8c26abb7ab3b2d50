/*
 * Draws an IMGUI debug overlay on every GUI pass and copies the event panel's text to the Unity
 * console. OnGUI lays out one 200-wide column for the latest combat events. It then adds one
 * column per actor, in the order dino, first house, second house, then every soldier found from
 * the dino. Each drawing method returns the width it used, so the caller can move the next column
 * to the right. Label both draws a line and appends it to the string that is later logged. The
 * static Log gate, the fold state and the scroll state all live on the single instance that
 * registers itself in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtBuffSystemDebuger : MonoBehaviour
{
    public enum LogType
    {
        ResistDiceValue
    }

    /// <summary>
    /// Inspector switch; while it is false, Log drops ResistDiceValue messages.
    /// </summary>
    public bool isShowResistDiceValue = false;

    /// <summary>
    /// Set in Start to the instance that started most recently; getRunTime and Log read it, and
    /// both see null until some instance has started.
    /// </summary>
    static BtBuffSystemDebuger _debugger;
    /// <summary>
    /// Game-play frame at which the current head of the event list was first seen; it is shown as
    /// the heading of the event panel.
    /// </summary>
    int currentFrame = 0;
    /// <summary>
    /// Head of the event list at the last console dump; comparing against it stops the same head
    /// from being logged again on later GUI passes.
    /// </summary>
    BtEvent latest = null;
    /// <summary>
    /// Fold state per column index, where true means folded to a single '+' button. Indexes follow
    /// drawing order, not actor identity, so when a house is absent the later actors take over the
    /// earlier columns' state.
    /// </summary>
    List<bool> foldingList;
    /// <summary>
    /// Scroll offset of each actor column's buff list, indexed like foldingList and grown lazily by
    /// onDrawActorData.
    /// </summary>
    System.Collections.Generic.List<Vector2> actorScrollPositions;
    Vector2 eventScrollPosition = Vector2.zero;

    public static BtBuffSystemDebuger getRunTime()
    {
        return _debugger;
    }

    /// <summary>
    /// Prints only when an instance has started, the category is ResistDiceValue and the inspector
    /// flag is on; otherwise the message is dropped.
    /// </summary>
    public static void Log(LogType type, string message)
    {
        if (_debugger != null && type == LogType.ResistDiceValue && _debugger.isShowResistDiceValue)
        {
            Debug.Log(message);
        }
    }

    void Start()
    {
        _debugger = this;
        foldingList = new List<bool>();
        actorScrollPositions = new List<Vector2>();
    }

    void OnGUI()
    {
        // Draws nothing until the game manager and its dino creator exist, because every column
        // below reads battle state from them.
        if (PVPGameManager.getRuntime() == null ||
            PVPGameManager.getRuntime().pvpDinoCreateManager == null)
        {
            return;
        }

        float foldingWidth = 200;

        // The event column sits at the top-left corner, 200 wide and 240 tall.
        Rect rect = new Rect(0, 0, foldingWidth, 240);

        //Display Event
        bool debugEvents = BtEventManager.getRuntime().latests.Count > 0 && latest != BtEventManager.getRuntime().latests[0];
        // True only when the list is non-empty and its head differs from the one logged last.
        // OnGUI runs several times per frame (layout and repaint), so this check keeps the console
        // dump to once per new head.
        if (debugEvents)
        {
            currentFrame = PVPGameManager.getRuntime().gamePlayFrame;
        }

        // The panel is drawn on every pass, but its text is only logged when a new head arrives.
        string eventMessage = onDrawEventData(BtEventManager.getRuntime().latests, rect);
        if (debugEvents)
        {
            // Updated after drawing, so the comparison above stays true for the whole pass that
            // first sees the new head.
            latest = BtEventManager.getRuntime().latests[0];
            Debug.Log(eventMessage);
        }


        // Actor columns are taller and start just to the right of the event column.
        rect.height = 550;
        rect.x += foldingWidth;

        int actorIndex = 0;

        //Dino
        PVPActor dino = PVPEnvironment.getDino();
        // The dino is drawn without a null check, and onDrawActorData reads its name and buff
        // keeper, so a dino must exist here.
        foldingWidth = onDrawActorData(dino, rect, actorIndex++);
        rect.x += foldingWidth;

        //1P
        PVPActor onePlayerHouse = PVPEnvironment.getFirstHouse();
        // A missing house is skipped without using a column index.
        if (onePlayerHouse != null)
        {
            foldingWidth = onDrawActorData(onePlayerHouse, rect, actorIndex++);
            rect.x += foldingWidth;
        }
        //2P
        onePlayerHouse = PVPEnvironment.getSecondHouse();
        if (onePlayerHouse != null)
        {
            foldingWidth = onDrawActorData(onePlayerHouse, rect, actorIndex++);
            rect.x += foldingWidth;
        }

        //Role
        List<BtBuffKeeper> roles = BtConst.FindKeeperTargets(null, enumTarget.AllSoldier, dino);
        // The list comes from BtConst's shared scratch list, which the next target lookup clears,
        // so it is walked right away; each keeper's actor is cast to PVPActor.
        for (int i = 0; i < roles.Count; i++)
        {
            foldingWidth = onDrawActorData((PVPActor)roles[i].actor, rect, actorIndex++);
            rect.x += foldingWidth;
        }
    }

    /// <summary>
    /// Wraps all events in one area, scroll view and box, and returns their joined text. IMGUI
    /// needs each Begin call closed by its End in reverse order, or layout breaks for the rest of
    /// the pass.
    /// </summary>
    private string onDrawEventData(System.Collections.Generic.List<BtEvent> events, Rect areaSize)
    {
        string message = string.Empty;
        GUILayout.BeginArea(areaSize);
        eventScrollPosition = GUILayout.BeginScrollView(eventScrollPosition);
        GUILayout.BeginVertical("box");

        if (events.Count == 0)
        {
            GUILayout.Label("尚未發生事件");
        }
        else
        {
            // The heading carries the frame recorded in OnGUI; each event is then followed by a
            // separator line in the logged text.
            message = Label(message, "第 " + this.currentFrame + " 格");
            for (int i = 0; i < events.Count; i++)
            {
                message += onDrawEventData(events[i]);
                message += "----------------------------------------\n";
            }
        }

        GUILayout.EndVertical();
        GUILayout.EndScrollView();
        GUILayout.EndArea();

        return message;
    }

    /// <summary>
    /// Draws one event in its own box and returns its text lines; the optional ability boxes below
    /// appear only for abilities that produced info for this event.
    /// </summary>
    private string onDrawEventData(BtEvent eventCache)
    {
        string message = string.Empty;
        GUILayout.BeginVertical("box");
        message = Label(message, "發生 " + eventCache.order.type + " 事件");
        message = Label(message, "事件發送者 " + (eventCache.sender != null ? eventCache.sender.ToString() : "未知"));
        // Categories are joined with a trailing space after each one, for example "A B ".
        string[] arrCategroy = eventCache.order.getCategories();
        string categoryText = string.Empty;
        for (int i = 0; i < arrCategroy.Length; i++)
        {
            categoryText += arrCategroy[i] + " ";
        }
        message = Label(message, "事件類型 " + categoryText);
        // For buff-sent events, this reads the holder's and the origin's actors directly, so both
        // must be set whenever fromBuff is.
        if (eventCache.fromBuff != null)
        {
            message = Label(message,
                "來自Buff " + eventCache.fromBuff.key +
                " 發送目標 " + eventCache.fromBuff.data.sendEventTarget +
                " 持有者 " + eventCache.fromBuff.master.actor.ToString() +
                " 來源者 " + eventCache.fromBuff.origin.actor.ToString());
        }
        // Create events skip the target lines.
        if (eventCache.order.type != enumOrder.Create)
        {
            message = Label(message, "目標演算法 " + eventCache.order.orderTarget);
            if (eventCache.acceptTargets != null)
            {
                string targetText = string.Empty;
                for (int i = 0; i < eventCache.acceptTargets.Length; i++)
                {
                    targetText += "[" + eventCache.acceptTargets[i].ToString() + "]";
                    // Each target is wrapped in brackets and separated by one space, for example
                    // "[X] [Y]".
                    if (i < eventCache.acceptTargets.Length - 1)
                    {
                        targetText += " ";
                    }
                }
                message = Label(message, "目標 " + targetText);
            }
        }

        // Only the result fields that match the order type are shown; any other type adds no
        // result line.
        switch (eventCache.order.type)
        {
            case enumOrder.Damage:
            case enumOrder.ForceDamage:
                message = Label(message, "攻方屬性 " + eventCache.damageAtkElement + " 受方屬性 " + eventCache.damageHitElement);
                message = Label(message, "屬性關係 " + eventCache.damageElementRelation + " 屬性倍率 " + eventCache.damageElementRateResult);
                message = Label(message, "傷害值 " + eventCache.damageResult);
                break;
            case enumOrder.Heal:
            case enumOrder.ForceHeal:
                message = Label(message, "治療值 " + eventCache.healResult);
                break;
            case enumOrder.Robbers:
                message = Label(message, "搶錢值 " + eventCache.robbersResult);
                break;
            case enumOrder.Knock:
                message = Label(message, "擊退距離 " + eventCache.knockDistanceResult + " 擊退時間 " + eventCache.knockTimeResult);
                break;
            case enumOrder.AddBuff:
                message = Label(message, "加入Buff " + eventCache.order.arg01);
                break;
            case enumOrder.RemoveBuff:
                message = Label(message, "移除Buff " + eventCache.order.arg01);
                break;
            case enumOrder.Create:
                message = Label(message, "生成物件 " + eventCache.order.arg01);
                break;
        }

        BtEvent.AbilityEffectInfo increaseInfo = eventCache.getAbilityEffectInfo(enumAbility.Increase);
        if (increaseInfo != null)
        {
            GUILayout.BeginVertical("box");
            message = Label(message, increaseInfo.keeper.actor.ToString() + " 觸發了 " + increaseInfo.abilityType + " 能力");
            message = Label(message, "增幅描述欄位 " + increaseInfo.increaseBuffData.key);
            // The order_ref values are looked up at the buff level recorded when the Increase
            // ability fired.
            message = Label(message, "order_ref_rate " + increaseInfo.increaseBuffData.getAddition(enumBuffLevel.order_ref_rate, increaseInfo.increaseBuffLevel));
            message = Label(message, "order_ref_const " + increaseInfo.increaseBuffData.getAddition(enumBuffLevel.order_ref_const, increaseInfo.increaseBuffLevel));
            GUILayout.EndVertical();
        }

        BtEvent.AbilityEffectInfo resistInfo = eventCache.getAbilityEffectInfo(enumAbility.Resist);
        if (resistInfo != null)
        {
            GUILayout.BeginVertical("box");
            message = Label(message, resistInfo.keeper.actor.ToString() + " 觸發了 " + resistInfo.abilityType + " 能力");
            message = Label(message,
                "擲骰 " + resistInfo.resistDiceValue +
                " 抵抗機率 " + resistInfo.resistProbability +
                " 結果值倍率 " + resistInfo.resistResultRate);
            GUILayout.EndVertical();
        }

        // Damage sharing and heal sharing use the same layout, and each adds nothing when it did
        // not trigger.
        message = drawShareInfo(message, eventCache.getAbilityEffectInfo(enumAbility.ShareDamage));
        message = drawShareInfo(message, eventCache.getAbilityEffectInfo(enumAbility.ShareHeal));

        BtEvent.AbilityEffectInfo ignoreTarget = eventCache.getAbilityEffectInfo(enumAbility.Ignore);
        if (ignoreTarget != null)
        {
            GUILayout.BeginVertical("box");
            message = Label(message, ignoreTarget.keeper.actor.ToString() + " 觸發了 " + ignoreTarget.abilityType + " 能力");
            message = Label(message, "能力發動前數値 " + ignoreTarget.beforeIgnore);
            GUILayout.EndVertical();
        }

        BtEvent.AbilityEffectInfo sackTarget = eventCache.getAbilityEffectInfo(enumAbility.Shield);
        if (sackTarget != null)
        {
            GUILayout.BeginVertical("box");
            message = Label(message, sackTarget.keeper.actor.ToString() + " 觸發了 " + sackTarget.abilityType + " 能力");
            message = Label(message,
                "護盾吸收前 " + sackTarget.beforeShieldAbsorb +
                " 護盾吸收後 " + sackTarget.afterShieldAbsorb);
            GUILayout.EndVertical();
        }

        GUILayout.EndVertical();

        return message;
    }

    /// <summary>
    /// Draws one label and returns the message with that text and a newline appended, so the drawn
    /// lines and the logged text stay in step.
    /// </summary>
    private string Label(string message, string text)
    {
        GUILayout.Label(text);
        return message + text + "\n";
    }

    /// <summary>
    /// Leaves the message unchanged when shareInfo is null. Otherwise it writes one line per share
    /// entry, listing the main target with its rate and the space-separated secondary targets with
    /// theirs.
    /// </summary>
    private string drawShareInfo(string message, BtEvent.AbilityEffectInfo shareInfo)
    {
        if (shareInfo != null)
        {
            GUILayout.BeginVertical("box");
            message = Label(message, shareInfo.keeper.actor.ToString() + " 觸發了 " + shareInfo.abilityType + " 能力");
            for (int i = 0; i < shareInfo.shareInfos.Length; i++)
            {
                string shareTexts = string.Empty;
                for (int j = 0; j < shareInfo.shareInfos[i].shartTartgets.Length; j++)
                {
                    shareTexts += shareInfo.shareInfos[i].shartTartgets[j].ToString();
                    if (j < shareInfo.shareInfos[i].shartTartgets.Length - 1)
                    {
                        shareTexts += " ";
                    }
                }
                // The base value is truncated to an int for display, so 12.8 shows as 12.
                message = Label(message,
                    "基準值 " + (int)shareInfo.shareInfos[i].baseValue +
                    " 主要目標[ " + shareInfo.shareInfos[i].mainTartget.ToString() + " ]承受 " + shareInfo.shareInfos[i].mainRate +
                    " 次要目標[ " + shareTexts + " ]承受 " + shareInfo.shareInfos[i].shareRate);
            }
            GUILayout.EndVertical();
        }
        return message;
    }

    /// <summary>
    /// Draws one actor column and returns its width: 30 when folded, 200 when expanded, 0 never.
    /// Fold and scroll entries are added on first use of an index, and they persist across passes.
    /// </summary>
    private float onDrawActorData(PVPActor actor, Rect areaSize, int actorIndex)
    {
        float foldingWidth = 0;

        GUILayout.BeginArea(areaSize);

        // Indexes arrive in increasing order from OnGUI, so one Add per call is enough to reach
        // actorIndex.
        if (actorIndex >= foldingList.Count)
        {
            foldingList.Add(false);
        }

        if (actorIndex >= actorScrollPositions.Count)
        {
            actorScrollPositions.Add(Vector2.zero);
        }


        // Folded columns show only a '+' button; clicking either button flips the state, which
        // takes effect on the next pass.
        if (foldingList[actorIndex])
        {
            if (GUILayout.Button("+", GUILayout.Width(30)))
            {
                foldingList[actorIndex] = !foldingList[actorIndex];
            }
            foldingWidth = 30;
        }
        else
        {
            GUILayout.BeginVertical("box");
            GUILayout.BeginHorizontal();
            GUILayout.Label(actor.name);
            if (GUILayout.Button("-", GUILayout.Width(30)))
            {
                foldingList[actorIndex] = !foldingList[actorIndex];
            }
            GUILayout.EndHorizontal();
            GUILayout.Label("屬性: " + actor.getBuffKeeper().getElement());
            // The HP ratio is truncated to a whole percent, so 0.456 shows as 45%.
            GUILayout.Label("HP: " + (int)(actor.getHPRatio() * 100) + "% " + (int)actor.getHP() + " / " + (int)actor.getMaxHP());
            GUILayout.Label("DPS Original: " + actor.getOriginalDPS());
            GUILayout.Label("DPS Animation: " + actor.getOriginalATK());
            GUILayout.Label("DPS Final: " + actor.getATK());
            GUILayout.Label("傷害提高: " + actor.getBuffKeeper().getChangeAbilityValue(enumAbility.ChangeAtkPower));
            GUILayout.Label("攻速提高: " + actor.getBuffKeeper().getChangeAbilityValue(enumAbility.ChangeAtkSpeed));
            GUILayout.Label("移動提高: " + actor.getBuffKeeper().getChangeAbilityValue(enumAbility.ChangeMoveSpeed));

            actorScrollPositions[actorIndex] = GUILayout.BeginScrollView(actorScrollPositions[actorIndex]);

            // Each inner array is shown as one box. Empty arrays are skipped, the first buff
            // stands for the group, and the array length is shown as the last number on the header
            // line.
            BtBuff[][] debugBuffs = actor.getBuffKeeper().getAllBuffsWithKey();
            foreach (BtBuff[] buffs in debugBuffs)
            {
                if (buffs.Length <= 0)
                {
                    continue;
                }

                BtBuff buff = buffs[0];

                GUILayout.BeginVertical("box");
                string durationText;
                // A duration of -1 is shown as permanent instead of a remaining time.
                if (buff.data.duration == -1)
                {
                    durationText = "永久";
                }
                else
                {
                    // Remaining time is cut down, not rounded, to one decimal: 3.17 seconds
                    // becomes 31.7, then 31, then 3.1.
                    float durationRound = (int)(buff.remainFrames / PVPGameManager.gameFrame * 10) / 10.0f;
                    // A whole number such as 3 would print without a decimal, so ".0" is appended
                    // to give "3.0".
                    durationText = durationRound + ((int)durationRound == durationRound ? ".0" : string.Empty) + "秒";
                }
                GUILayout.Label(buff.key + " LV." + buff.level + " " + durationText + " " + buff.data.duplicate + " " + buffs.Length);

                string[] categories = buff.data.getCategories();
                string categoryText = string.Empty;
                for (int j = 0; j < categories.Length; j++)
                {
                    categoryText += categories[j] + " ";
                }
                GUILayout.Label("分類 " + categoryText);

                //技能冷卻
                BtTrigger trigger = buff.getTrigger();
                // A zero or negative cooldown frame count is shown as no cooldown.
                float cooldown = trigger.getCooldownFrame();
                if (cooldown <= 0)
                {
                    GUILayout.Label("無冷卻");
                }
                else
                {
                    // Frames are turned into seconds with two decimals; 45 frames at a gameFrame
                    // of 30 shows as 1.50.
                    GUILayout.Label("冷卻剩餘 " + (cooldown / PVPGameManager.gameFrame).ToString("F2") + " 秒");
                }

                string buffText = string.Empty;
                // Effective numbers are the configured argument plus the buff level's addition.
                // Abilities without a case here add no text.
                for (int i = 0; i < buff.data.abilities.Length; i++)
                {
                    BuffStaticInfoObject.Ability ability = buff.data.abilities[i];
                    switch (ability.ability)
                    {
                        case enumAbility.Resist:

                            float newAbilityProbability = BtConst.ToFloat(ability.probability) + buff.getAddition(enumBuffLevel.ability_probability);
                            float newArg03 = BtConst.ToFloat(ability.arg03) + buff.getAddition(enumBuffLevel.ability_arg_03);
                            buffText += "[";
                            buffText += "抵抗" + ToOrder(ability.arg01) + "事件," + BtConst.ToString(ability.arg02) + "分類,機率" + newAbilityProbability + "範圍" + newArg03;
                            buffText += "]";
                            break;

                        case enumAbility.Stunned:

                            buffText += "[昏迷]";
                            break;

                        case enumAbility.ChangeAtkPower:

                            float newArg01 = BtConst.ToFloat(ability.arg01) + buff.getAddition(enumBuffLevel.ability_arg_01);
                            buffText += "[改變傷害 " + newArg01 + " ]";
                            break;

                        case enumAbility.ChangeAtkSpeed:

                            newArg01 = BtConst.ToFloat(ability.arg01) + buff.getAddition(enumBuffLevel.ability_arg_01);
                            buffText += "[改變攻速 " + newArg01 + " ]";
                            break;

                        case enumAbility.ChangeMoveSpeed:

                            newArg01 = BtConst.ToFloat(ability.arg01) + buff.getAddition(enumBuffLevel.ability_arg_01);
                            buffText += "[改變移動 " + newArg01 + " ]";
                            break;

                        case enumAbility.Enchant:

                            // Only the first '/'-separated part is shown; Split always returns at
                            // least one element, so index 0 exists.
                            string[] enchantTargets = BtConst.ToString(ability.arg01).Split('/');
                            buffText += "[附魔,對" + ToTarget(enchantTargets[0]) + "]";
                            break;

                        case enumAbility.Increase:

                            newAbilityProbability = BtConst.ToFloat(ability.probability) + buff.getAddition(enumBuffLevel.ability_probability);
                            buffText += "[";
                            buffText += "增幅" + ToOrder(ability.arg01) + "事件," + BtConst.ToString(ability.arg02) + "分類,機率" + newAbilityProbability;
                            buffText += "]";

                            break;

                        case enumAbility.Invalid:

                            float newArg02 = BtConst.ToFloat(ability.arg02) + buff.getAddition(enumBuffLevel.ability_arg_02);
                            buffText += "[無效化" + BtConst.ToString(ability.arg01) + "效益" + newArg02 + "]";

                            break;

                        case enumAbility.ShareDamage:
                            buffText += "[傷害共享]";
                            break;

                        case enumAbility.ShareHeal:
                            buffText += "[治療共享]";
                            break;

                        case enumAbility.Shield:
                            // The remaining shield is read from the buff's runtime ability state,
                            // not from the configured arguments.
                            BtBuff.Ability shield = buff.getAbilityData(ability);
                            buffText += "[";
                            buffText += "護盾吸收" + ToOrder(ability.arg01) + "事件," + BtConst.ToString(ability.arg02) + "分類,剩餘護盾值" + shield.value01;
                            buffText += "]";
                            break;

                        case enumAbility.PickUp:

                            buffText += "[";
                            buffText += "智慧選取，第一次選取" + BtConst.ToString(ability.arg01) + "，第二次選取" + BtConst.ToString(ability.arg02);
                            buffText += "]";
                            break;

                        case enumAbility.ChangeElement:

                            buffText += "[改變屬性 " + BtConst.ToString(ability.arg01) + " 權重 " + BtConst.ToFloat(ability.arg02) + "]";
                            break;

                        case enumAbility.ChangeElementRate:
                            newArg01 = BtConst.ToFloat(ability.arg01) + buff.getAddition(enumBuffLevel.ability_arg_01);
                            buffText += "[改變屬性倍率" + newArg01 + " " + BtConst.ToString(ability.arg02) + " " + BtConst.ToString(ability.arg03) + "]";
                            break;
                    }
                }
                // The ability line is omitted when no listed ability produced text.
                if (!string.IsNullOrEmpty(buffText))
                {
                    GUILayout.Label(buffText);
                }
                GUILayout.EndVertical();
            }

            GUILayout.EndScrollView();
            GUILayout.EndVertical();

            foldingWidth = 200;
        }

        GUILayout.EndArea();

        return foldingWidth;
    }

    /// <summary>
    /// Parses the argument's text as an enumOrder name and falls back to None when parsing fails;
    /// ToTarget does the same for enumTarget.
    /// </summary>
    private enumOrder ToOrder(object arg)
    {
        return (enumOrder)BtConst.StringToEnum(typeof(enumOrder), enumOrder.None, BtConst.ToString(arg));
    }

    private enumTarget ToTarget(object arg)
    {
        return (enumTarget)BtConst.StringToEnum(typeof(enumTarget), enumTarget.None, BtConst.ToString(arg));
    }
}
