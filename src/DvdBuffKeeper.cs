/*
 * Keeps one actor's buffs grouped by buff key, admits new buffs according to their duplicate rule,
 * answers queries that skip buffs marked for removal, and drives each buff's per-frame update.
 * Removal happens in two phases. The remove methods only set a buff's state to Removing, and the
 * next updateKeeper call fires its removal callbacks, marks it Removed and only then takes it out
 * of its list. An Invalid ability on any held buff lowers other buffs' effect range, and a buff
 * whose range drops to zero or below is refused on add and queued for removal on update. Several
 * queries fill shared scratch lists and copy them into new arrays before returning.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 管理生命週期、更新流程以及UI要顯示的buff列表
/// hasBuff==true並不代表buff在生命週期中，而是有被加進來，只是還沒update或是只剩「延遲移除」的狀態
/// </summary>
public class DvdBuffKeeper : IBattleBuffKeeper
{
	/// <summary>
	/// Owning actor; while it is null, adds are refused, notifyBuffTrigger and updateKeeper do
	/// nothing, and getElement answers ElementNone.
	/// </summary>
	public IActor actor { get; private set; }
	/// <summary>
	/// Maps a buff key to every instance held under it, including Removing or Removed ones until
	/// the end of the next updateKeeper; lists are created lazily by addBuffToList and stay in the
	/// dictionary even when emptied.
	/// </summary>
	private Dictionary<string, List<DvdBuff>> buffTable;

	/// <summary>
	/// 緩存用
	/// </summary>
	private List<DvdBuff> temp1BuffList = new List<DvdBuff>();
	/// <summary>
	/// 緩存用
	/// </summary>
	private List<DvdBuff> temp2BuffList = new List<DvdBuff>();
	/// <summary>
	/// 緩存用
	/// </summary>
	private List<DvdBuff> removeTemp;

	public DvdBuffKeeper (IActor actor)
	{
		this.actor = actor;

		buffTable = new Dictionary<string, List<DvdBuff>>();
		removeTemp = new List<DvdBuff>();
	}

	#region basic
	/// <summary>
	/// Picks the ChangeElement ability with the highest arg02 across active buffs; because the test
	/// is &gt;=, a later ability with an equal value wins, so arg02 values 1, 3, 3 select the
	/// second 3.
	/// </summary>
	public string getElement ()
	{
		// 如果有指定元素，就用最後指定的元素為準
		DvdBuff[] buffArray = getBuffsByAbility(DvdAbility.ChangeElement);
		DvdBuffSetting.Ability targetAbility = null;
		float maxArg02 = -1;
		for (int i = 0; i < buffArray.Length; i++) {
			DvdBuffSetting.Ability[] abilities = buffArray[i].getAbilities(DvdAbility.ChangeElement);
			for (int j = 0; j < abilities.Length; j++) {
				float arg02Value = DvdConst.ToFloat(abilities[j].arg02, 0);
				if (targetAbility == null || arg02Value >= maxArg02) {
					targetAbility = abilities[j];
					maxArg02 = arg02Value;
				}
			}
		}
		if (targetAbility != null) {
			// An arg01 that is not a known element name maps to ElementOrigin, which means no
			// override, so the actor's primary element is used.
			string temp = DvdConst.ToElement(targetAbility.arg01, DvdConst.ElementOrigin);
			if (temp != DvdConst.ElementOrigin) {
				return temp;
			}
		}
		return actor == null ? DvdConst.ElementNone : actor.getPrimaryElement();
	}
	/// <summary>
	/// Forwards the notification to every instance in the table, including ones marked Removing or
	/// Removed that are still in their list; nothing is sent while the actor cannot hold buffs.
	/// </summary>
	public void notifyBuffTrigger (DvdTrigger.Notification notification)
	{
		if (actor == null || !actor.isBuffActivatable()) {
			return;
		}
		foreach (List<DvdBuff> list in buffTable.Values) {
			for (int i = 0; i < list.Count; i++) {
				list[i].notifyTrigger(notification);
			}
		}
	}
	#endregion

	#region add/remove
	// 預先確認是否有機會把buff進行新增 (高效能、非必須查詢)
	public bool quickTestIsBuffCanBeAdded (string buffKey)
	{
		DvdBuffSetting buffData = DvdConst.GetBuffData(buffKey);
		bool haveChance = true;
		// Only Coexist buffs are limited here; other duplicate rules report true even if the buff
		// is present, since addBuff decides them. The count skips pending removals, so maxCoexist
		// 2 with one active and one Removing instance still answers true.
		if (buffData.duplicate == DvdDuplicate.Coexist) {
			if (getBuffCount(buffKey) >= buffData.maxCoexist) {
				haveChance = false;
			}
		}
		return haveChance;
	}
	/// <summary>
	/// Builds a new instance at the given level only after the actor and key checks pass, then goes
	/// through the instance overload, which repeats both checks.
	/// </summary>
	public bool addBuff (string buffKey, int level = 0)
	{
		if (actor == null || !actor.isBuffActivatable()) {
			return false;
		}
		if (!DatabaseManager.getRuntime().dvdBuffSettings.ContainsKey(buffKey)) {
			Debug.Log("DatabaseManager has not define buff [" + buffKey + "]");
			return false;
		}
		return addBuff(new DvdBuff(buffKey, level));
	}
	public bool addBuff (IBattleBuff buff)
	{
		// The cast throws InvalidCastException for any other IBattleBuff implementation; a null
		// passes through and is rejected by the next overload.
		return addBuff((DvdBuff)buff);
	}
	/// <summary>
	/// Returns true when the new instance goes through addBuffToList, either as the first of its
	/// key or as a further Coexist instance under maxCoexist. Reset and Replace merge with or swap
	/// out the existing instance and return false, and NotReplace discards the new one.
	/// </summary>
	public bool addBuff (DvdBuff buff)
	{
		if (buff == null || actor == null || !actor.isBuffActivatable()) {
			return false;
		}
		if (!DatabaseManager.getRuntime().dvdBuffSettings.ContainsKey(buff.key)) {
			Debug.Log("DatabaseManager has not define buff [" + buff.key + "]");
			return false;
		}
		// 指派緩存與決定所有人
		buff.setBuffKeeper(this);
		// origin defaults to this keeper and originBuff to the buff itself, so a directly added
		// buff counts as its own source; values set beforehand are kept.
		if (buff.origin == null) {
			buff.origin = this;
		}
		if (buff.originBuff == null) {
			buff.originBuff = buff;
		}
		buff.reset();

		// 檢查buff是否存進來
		DvdBuff existBuff = null;
		if (buffTable.ContainsKey(buff.key)) {
			// Only the first instance not marked Removing or Removed counts as existing; if every
			// instance under the key is pending removal, the new buff is a first add and
			// onBuffAdded fires again.
			existBuff = buffTable[buff.key].Find(x => !(x.buffExecuteState == DvdBuff.ExecuteState.Removing || x.buffExecuteState == DvdBuff.ExecuteState.Removed));	// 來找檢查後要延續的buff (還沒被黃牌以上的)
		}
		bool isAdded = false;
		if (existBuff != null) {
			// 已經有相同buff了，需要執行重複效果
			List<DvdBuff> currentList = buffTable[buff.key];
			switch (buff.data.duplicate) {
			case DvdDuplicate.Reset:
				// The existing instance absorbs the new one, which is never stored.
				existBuff.resetAndExtend(buff);
				isAdded = false;
				break;
			case DvdDuplicate.Replace:
				// The new instance takes the old one's slot, keeping list order, and the old one
				// is removed silently; the new one skips addBuffToList, so it gets no effect-range
				// check, no onBuffAdded and no state assignment here.
				buff.replaceAndExtend(existBuff);
				for (int i = 0; i < currentList.Count; i++) {
					if (currentList[i] == existBuff) {
						currentList[i] = buff;
						isAdded = false;
						existBuff.removeBuffSilence();
						break;
					}
				}
				break;
			case DvdDuplicate.NotReplace:
				break;
			case DvdDuplicate.Coexist:
				// 可共存
				if (getBuffCount(buff.key) < buff.data.maxCoexist && buff != existBuff) {
					addBuffToList(buff, false);
					isAdded = true;
				}
				break;
			}
		} else {
			// 初次新增buff
			addBuffToList(buff, true);
			isAdded = true;
		}

		return isAdded;
	}
	void addBuffToList (DvdBuff buff, bool isNotify)
	{
		// The buff is stored only when its effect range under current Invalid abilities is above
		// zero; one matching Invalid ability with arg02 0.4 gives 0.6 and it is stored, while a
		// sum of 1 or more gives 0 and it is dropped.
		float effectRange = getInvalid(buff);
		if (effectRange > 0) {
			// 無效範圉判定
			List<DvdBuff> currentList;
			if (buffTable.ContainsKey(buff.key)) {
				currentList = buffTable[buff.key];
			} else {
				currentList = new List<DvdBuff>();
				buffTable.Add(buff.key, currentList);
			}
			currentList.Add(buff);
			if (isNotify) {
				buff.onBuffAdded();
			}
			// Execution is set after onBuffAdded, so the state is still unchanged during that
			// callback.
			buff.buffExecuteState = DvdBuff.ExecuteState.Execution;
		}
	}
	/// <summary>
	/// Marks only the first instance under the key that is not already pending removal, so with
	/// three coexisting instances one call removes one of them; the actual removal waits for
	/// updateKeeper.
	/// </summary>
	public void removeBuff (string buffKey)
	{
		if (buffTable.ContainsKey(buffKey)) {
			for (int i = 0; i < buffTable[buffKey].Count; i++) {
				DvdBuff buff = buffTable[buffKey][i];
				if (!(buff.buffExecuteState == DvdBuff.ExecuteState.Removing || buff.buffExecuteState == DvdBuff.ExecuteState.Removed)) {
					// 預定被移除
					buff.buffExecuteState = DvdBuff.ExecuteState.Removing;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Matches by reference and marks the instance Removing whatever its current state; nothing
	/// happens when it is not held.
	/// </summary>
	public void removeBuff (DvdBuff buffObj)
	{
		if (buffTable.ContainsKey(buffObj.key)) {
			DvdBuff buff = buffTable[buffObj.key].Find(x => x == buffObj);
			if (buff != null) {
				// 預定被移除
				buff.buffExecuteState = DvdBuff.ExecuteState.Removing;
			}
		}
	}
	/// <summary>
	/// Every matching instance in every list is marked through removeBuff(DvdBuff); None is a
	/// no-op.
	/// </summary>
	public void removeBuffsByAbility (DvdAbility ability)
	{
		if (ability == DvdAbility.None) {
			return;
		}
		foreach (List<DvdBuff> list in buffTable.Values) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].hasAbility(ability)) {
					removeBuff(list[i]);
				}
			}
		}
	}
	/// <summary>
	/// Same marking rule as removeBuffsByAbility, matched by category; None is a no-op.
	/// </summary>
	public void removeBuffsByCategory (string category)
	{
		if (category == DvdConst.None) {
			return;
		}
		foreach (List<DvdBuff> list in buffTable.Values) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].hasAdaptCategory(category)) {
					removeBuff(list[i]);
				}
			}
		}
	}
	public void removeAllBuffs ()
	{
		foreach (List<DvdBuff> list in buffTable.Values) {
			for (int i = 0; i < list.Count; i++) {
				// Already Removing or Removed instances are left as they are.
				if (!(list[i].buffExecuteState == DvdBuff.ExecuteState.Removing || list[i].buffExecuteState == DvdBuff.ExecuteState.Removed)) {
					list[i].buffExecuteState = DvdBuff.ExecuteState.Removing;
				}
			}
		}
	}
	public void removeAllBuffsImmediately ()
	{
		removeAllBuffs();
		// An update with zero elapsed frames processes the marks at once, firing removal callbacks
		// and emptying the lists, and also gives Execution buffs an onBuffUpdate(0); with a null
		// actor nothing is processed.
		updateKeeper(0);
	}
	#endregion

	#region access
	public DvdBuff getBuff (string buffKey)
	{
		if (buffTable.ContainsKey(buffKey)) {
			// 取得未被刪除的buff
			return buffTable[buffKey].Find(x => !(x.buffExecuteState == DvdBuff.ExecuteState.Removing || x.buffExecuteState == DvdBuff.ExecuteState.Removed));
		}
		return null;
	}
	public DvdBuff[] getBuffs (string buffKey)
	{
		if (buffTable.ContainsKey(buffKey)) {
			return getActiveBuffs(buffTable[buffKey]);
		}
		return new DvdBuff[0];
	}
	/// <summary>
	/// Collects active instances in the shared temp2BuffList and returns a new array; this list
	/// differs from temp1BuffList, so getAllBuffs and the category and ability queries can call it
	/// while filling temp1BuffList.
	/// </summary>
	DvdBuff[] getActiveBuffs (List<DvdBuff> list)
	{
		temp2BuffList.Clear();
		for (int i = 0; i < list.Count; i++) {
			if (!(list[i].buffExecuteState == DvdBuff.ExecuteState.Removing || list[i].buffExecuteState == DvdBuff.ExecuteState.Removed)) {	// 未被刪除
				temp2BuffList.Add(list[i]);
			}
		}
		return temp2BuffList.ToArray();
	}
	public int getBuffCount (string buffKey)
	{
		if (!buffTable.ContainsKey(buffKey)) {
			return 0;
		}
		int count = 0;
		for (int i = 0; i < buffTable[buffKey].Count; i++) {
			if (!(buffTable[buffKey][i].buffExecuteState == DvdBuff.ExecuteState.Removing || buffTable[buffKey][i].buffExecuteState == DvdBuff.ExecuteState.Removed)) {	// 未被刪除
				count++;
			}
		}
		return count;
	}
	public DvdBuff[] getAllBuffs ()
	{
		temp1BuffList.Clear();
		foreach (List<DvdBuff> list in buffTable.Values) {
			temp1BuffList.AddRange(getActiveBuffs(list));
		}
		return temp1BuffList.ToArray();
	}
	public DvdBuff[][] getAllBuffsWithKey ()
	{
		// Builds one array per key with at least one active instance, in dictionary enumeration
		// order; keys whose instances are all pending removal are left out.
		List<DvdBuff[]> result = new List<DvdBuff[]>();
		foreach (List<DvdBuff> list in buffTable.Values) {
			DvdBuff[] buffArray = getActiveBuffs(list);
			if (buffArray.Length > 0) {
				result.Add(buffArray);
			}
		}
		return result.ToArray();
	}
	public DvdBuff[] getBuffsByAbility (DvdAbility ability)
	{
		if (ability == DvdAbility.None) {
			return new DvdBuff[0];
		}
		temp1BuffList.Clear();
		foreach (List<DvdBuff> list in buffTable.Values) {
			DvdBuff[] buffArray = getActiveBuffs(list);
			for (int i = 0; i < buffArray.Length; i++) {
				if (buffArray[i].hasAbility(ability)) {
					temp1BuffList.Add(buffArray[i]);
				}
			}
		}
		return temp1BuffList.ToArray();
	}
	public DvdBuff[] getBuffsByCategory (string category)
	{
		if (category == DvdConst.None) {
			return new DvdBuff[0];
		}
		temp1BuffList.Clear();
		foreach (List<DvdBuff> list in buffTable.Values) {
			DvdBuff[] buffArray = getActiveBuffs(list);
			for (int i = 0; i < buffArray.Length; i++) {
				if (buffArray[i].hasAdaptCategory(category)) {
					temp1BuffList.Add(buffArray[i]);
				}
			}
		}
		return temp1BuffList.ToArray();
	}
	public DvdBuffSetting.Ability [] getAbilities (DvdAbility ability)
	{
		if (ability == DvdAbility.None) {
			return new DvdBuffSetting.Ability[0];
		}
		// Concatenates matching abilities of every active buff, so a buff with two matching
		// abilities contributes both.
		List<DvdBuffSetting.Ability> result = new List<DvdBuffSetting.Ability>();
		foreach (List<DvdBuff> list in buffTable.Values) {
			DvdBuff[] buffArray = getActiveBuffs(list);
			for (int i = 0; i < buffArray.Length; i++) {
				result.AddRange(buffArray[i].getAbilities(ability));
			}
		}
		return result.ToArray();
	}
	public bool hasBuff (string buffKey)
	{
		// True when at least one instance under the key is not marked Removing or Removed; a buff
		// added since the last update already counts, being in Execution.
		return buffTable.ContainsKey(buffKey) && getActiveBuffs(buffTable[buffKey]).Length > 0;
	}
	public bool hasBuffObj (DvdBuff buffObj)
	{
		if (buffTable.ContainsKey(buffObj.key)) {
			for (int i = 0; i < buffTable[buffObj.key].Count; i++) {
				DvdBuff buff = buffTable[buffObj.key][i];
				if (buff == buffObj && !(buff.buffExecuteState == DvdBuff.ExecuteState.Removing || buff.buffExecuteState == DvdBuff.ExecuteState.Removed)) {	// 未被刪除
					return true;
				}
			}
		}
		return false;
	}
	public bool hasAbility (DvdAbility ability)
	{
		if (ability == DvdAbility.None) {
			return false;
		}
		return getBuffsByAbility(ability).Length > 0;
	}
	public bool hasCategory (string category)
	{
		if (category == DvdConst.None) {
			return false;
		}
		return getBuffsByCategory(category).Length > 0;
	}
	public float getChangeAbilityValue (DvdAbility ability)
	{
		// Only these four abilities yield a multiplier; any other ability gets 0, not 1.
		if (!(ability == DvdAbility.ChangeMoveSpeed ||
			ability == DvdAbility.ChangeAtkSpeed ||
			ability == DvdAbility.ChangeAtkPower ||
			ability == DvdAbility.ChangeDefenseRate)) {
			return 0;
		}
		// Each ability's arg01 plus the buff's level addition goes into the negative factor when
		// the buff has the Negative category and into the positive factor otherwise. Both start at
		// 1 and are clamped at 0, then multiplied in decimal: positive 0.2 and 0.1 with negative
		// -0.3 give 1.3 × 0.7 = 0.91.
		float positive = 1;
		float negative = 1;
		DvdBuff[] buffArray = getBuffsByAbility(ability);
		for (int i = 0; i < buffArray.Length; i++) {
			DvdBuffSetting.Ability[] abilities = buffArray[i].getAbilities(ability);
			for (int j = 0; j < abilities.Length; j++) {
				float ra = DvdConst.ToFloat(abilities[j].arg01, 0f);
				ra += buffArray[i].getAddition(DvdBuffLevel.ability_arg_01);
				if (buffArray[i].hasAdaptCategory(DvdConst.Negative)) {
					negative += ra;
				} else {
					positive += ra;
				}
			}
		}
		return (float)((decimal)Mathf.Max(positive, 0) * (decimal)Mathf.Max(negative, 0));
	}
	
	// data[0] = actorTarget, data[1] = overwatchTarget
	public DvdBuff.PickUpData[][] getPickUpAbilityInfo ()
	{
		// Each PickUp ability puts arg01 entries into the first table and arg02 entries into the
		// second, and repeated targets add into one entry across all active buffs.
		Dictionary<DvdTarget, DvdBuff.PickUpData> actorTable = new Dictionary<DvdTarget, DvdBuff.PickUpData>();
		Dictionary<DvdTarget, DvdBuff.PickUpData> overwatchTable = new Dictionary<DvdTarget, DvdBuff.PickUpData>();
		DvdBuff[] buffArray = getBuffsByAbility(DvdAbility.PickUp);
		for (int i = 0; i < buffArray.Length; i++) {
			DvdBuffSetting.Ability[] abilities = buffArray[i].getAbilities(DvdAbility.PickUp);
			for (int j = 0; j < abilities.Length; j++) {
				addPickUpInfo(DvdConst.ToString(abilities[j].arg01, string.Empty), buffArray[i], DvdBuffLevel.ability_arg_01, actorTable);
				addPickUpInfo(DvdConst.ToString(abilities[j].arg02, string.Empty), buffArray[i], DvdBuffLevel.ability_arg_02, overwatchTable);
			}
		}
		// Index 0 holds arg01 results and index 1 arg02 results, each in dictionary enumeration
		// order.
		DvdBuff.PickUpData[][] result = new DvdBuff.PickUpData[2][];
		result[0] = new DvdBuff.PickUpData[actorTable.Count];
		actorTable.Values.CopyTo(result[0], 0);
		result[1] = new DvdBuff.PickUpData[overwatchTable.Count];
		overwatchTable.Values.CopyTo(result[1], 0);
		return result;
	}
	void addPickUpInfo (string originData, DvdBuff buff, DvdBuffLevel levelTarget, Dictionary<DvdTarget, DvdBuff.PickUpData> table)
	{
		// Parses a comma-separated list of target/weight pairs and skips entries without a slash
		// or whose target is not a DvdTarget other than None. Each accepted pair adds its weight
		// plus the buff's level addition, so "BuffMaster/2,BuffMaster/3" with an addition of 1
		// sums to 7 for BuffMaster.
		string[] grouping = originData.Split(',');
		for (int i = 0; i < grouping.Length; i++) {
			string[] detail = grouping[i].Split('/');
			if (detail.Length < 2) {
				continue;
			}
			DvdTarget target = (DvdTarget)DvdConst.StringToEnum(typeof(DvdTarget), DvdTarget.None, DvdConst.ToString(detail[0]));
			if (target == DvdTarget.None) {
				continue;
			}
			DvdBuff.PickUpData data;
			if (table.ContainsKey(target)) {
				data = table[target];
			} else {
				data = new DvdBuff.PickUpData();
				table.Add(target, data);
			}
			data.target = target;
			data.weight += DvdConst.ToFloat(detail[1], 0f);
			data.weight += buff.getAddition(levelTarget);
		}
	}
	#endregion

	#region update
	/// <summary>
	/// 呼叫間隔的幀數。如果使用預設的每update呼叫一次，請填入1
	/// </summary>
	public void updateKeeper (int deltaFrame)
	{
		// The phases run in a fixed order: queue buffs with no effect range left, queue everything
		// if the actor can no longer hold buffs, advance and update every list, then drop all
		// instances processed as Removing. Lists shrink only in the last phase, so the index loops
		// never skip an element.
		if (actor == null) {
			return;
		}
		// 有效範圍偵測
		removeTemp.Clear();
		foreach (List<DvdBuff> list in buffTable.Values) {
			for (int i = 0; i < list.Count; i++) {
				// Buffs that carry Invalid themselves are not tested, so an Invalid buff is never
				// queued this way; for the others getInvalid also refreshes their stored
				// effectRange.
				if (list[i].hasAbility(DvdAbility.Invalid)) {
					continue;
				}
				float effectRange = getInvalid(list[i]);
				if (effectRange <= 0) {
					removeBuff(list[i]);
				}
			}
		}
		// 全部buff立即移除偵測
		if (!actor.isBuffActivatable()) {
			removeAllBuffs();
		}
		// 全部buff更新流程
		List<DvdBuff>[] currentLists = new List<DvdBuff>[buffTable.Count];
		buffTable.Values.CopyTo(currentLists, 0);
		for (int i = 0; i < currentLists.Length; i++) {
			List<DvdBuff> list = currentLists[i];
			for (int j = 0; j < list.Count; j++) {
				// 時間流逝
				list[j].timeElapsed(deltaFrame);
				// 更新行為
				updateBuff(list, list[j], deltaFrame);
				// buff的時間到，開始預定移除buff
				if (list[j].buffExecuteState == DvdBuff.ExecuteState.Execution && list[j].data.duration >= 0 && list[j].remainFrames <= 0) {
					list[j].buffExecuteState = DvdBuff.ExecuteState.Removing;
					updateBuff(list, list[j], deltaFrame);	// 只會移除buff而已，不會有其他影響
				}
			}
		}
		// 將要被刪除的buff移除
		for (int i = 0; i < removeTemp.Count; i++) {
			if (buffTable.ContainsKey(removeTemp[i].key)) {
				// Matching is by reference; an emptied list stays in buffTable under its key.
				buffTable[removeTemp[i].key].Remove(removeTemp[i]);
			}
		}
		removeTemp.Clear();
	}

	private void updateBuff (List<DvdBuff> currentList, DvdBuff buff, int deltaFrame)
	{
		// Execution buffs get onBuffUpdate, and Removed ones are ignored. A Removing buff is
		// queued, gets onBuffRemoved, and also onBuffLastRemoved when it is the only instance in
		// its list not yet Removed. With two Removing instances, the first sees 2 and the second
		// sees 1, so only the second gets onBuffLastRemoved.
		switch (buff.buffExecuteState) {
		case DvdBuff.ExecuteState.Execution:
			buff.onBuffUpdate(deltaFrame);
			break;
		case DvdBuff.ExecuteState.Removing:
			removeTemp.Add(buff);
			// The count includes this buff, which is still Removing at this point.
			int unremovedCount = 0;
			for (int i = 0; i < currentList.Count; i++) {
				if (currentList[i].buffExecuteState != DvdBuff.ExecuteState.Removed) {
					unremovedCount++;
				}
			}
			buff.onBuffRemoved();
			if (unremovedCount <= 1) {
				buff.onBuffLastRemoved();
			}
			buff.buffExecuteState = DvdBuff.ExecuteState.Removed;
			break;
		}
	}
	#endregion

	/// <summary>
	/// 取得指定buff的有效範圍比例
	/// </summary>
	private float getInvalid (DvdBuff buff)
	{
		// Sums every Invalid ability on every held instance that matches this buff, including
		// pending removals and the buff itself. arg01 holds comma-separated Serial:key,
		// Category:name or Ability:name entries, and each match adds arg02 (default 1) plus the
		// holder's level addition. The range is 1 minus the sum capped at 1 and is stored on the
		// buff, so matches of 0.3 and 0.5 give 0.2.
		float value = 0;
		foreach (List<DvdBuff> list in buffTable.Values) {
			for (int i = 0; i < list.Count; i++) {
				DvdBuffSetting.Ability[] abilities = list[i].getAbilities(DvdAbility.Invalid);
				for (int j = 0; j < abilities.Length; j++) {
					string[] grouping = DvdConst.ToString(abilities[j].arg01, string.Empty).Split(',');
					for (int k = 0; k < grouping.Length; k++) {
						string[] detail = grouping[k].Split(':');
						if (detail.Length < 2) {
							continue;
						}
						switch ((DvdBuffAccording)DvdConst.StringToEnum(typeof(DvdBuffAccording), DvdBuffAccording.None, detail[0])) {
						case DvdBuffAccording.Serial:
							// 指定節點判定
							if (buff.key == detail[1]) {
								value += DvdConst.ToFloat(abilities[j].arg02, 1);
								value += list[i].getAddition(DvdBuffLevel.ability_arg_02);
							}
							break;
						case DvdBuffAccording.Category:
							// 指定類別判定
							if (detail[1] != DvdConst.None && buff.hasAdaptCategory(detail[1])) {
								value += DvdConst.ToFloat(abilities[j].arg02, 1);
								value += list[i].getAddition(DvdBuffLevel.ability_arg_02);
							}
							break;
						case DvdBuffAccording.Ability:
							// 指定屬性判定
							for (int m = 0; m < buff.data.abilities.Length; m++) {
								if (detail[1] == buff.data.abilities[m].ability.ToString()) {
									value += DvdConst.ToFloat(abilities[j].arg02, 1);
									value += list[i].getAddition(DvdBuffLevel.ability_arg_02);
								}
							}
							break;
						}
					}
				}
			}
		}
		// 作為buff的有效比例
		buff.effectRange = 1f - Mathf.Min(value, 1);
		return buff.effectRange;
	}
	
	/// <summary>
	/// Interface the keeper and the targeting helpers use on the owning actor; isBuffActivatable
	/// gates adds and triggers, and when false updateKeeper marks every buff for removal.
	/// </summary>
	public interface IActor
	{
		DvdBuffKeeper getBuffKeeper ();
		
		void onBuffAdded (DvdBuff buff);
		void onBuffUpdate (DvdBuff buff);
		void onBuffRemoved (DvdBuff buff);
		
		/// <summary>
		/// 檢查是否可作用buff (監聽是否已死亡等作用的狀態，所有buff皆會忽略已失活的buff)
		/// </summary>
		bool isBuffActivatable ();
		
		void onBuffCast (DvdBuff rootBuff, DvdCastType castType, DvdBuff castBuff, DvdBuffKeeper castKeeper, DvdCastEffect castEffect, DvdTarget castTarget, IActor[] currentTargets);
		string getPrimaryElement ();
		
		void onDamaged (DvdEvent eventCache, float damage);
		void onHealed (DvdEvent eventCache, float heal);
		void onKnocked (DvdEvent eventCache, float distance, float time);
		void onBuffAddedEvent (DvdEvent eventCache);
		void onBuffRemovedEvent (DvdEvent eventCache);
	}
}
