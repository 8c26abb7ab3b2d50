/*
 * Spawns floating combat text: HP-change numbers chosen from prefabs loaded in Awake, and a queued
 * "judgement" image text for defense results and cast effects. showFloatText builds its number at
 * once through creatPVPFloatText. showDefenseText, showDefenseFloatText and showDinoSoulActiveText
 * do not spawn anything themselves. They record a target X in targetsLocationX and sometimes
 * enqueue an ImageFloatTextInfo. Update then groups the recorded X positions into clusters. It
 * calls creatDefenseText once per cluster, and each call consumes the head of the queue. The
 * prefabs and the FloatTextLayer lookup done in Awake must be in place before any show method
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 底層物件 2
/// </summary>
public class CreatHitFloatTextController : MonoBehaviour {

	//判定文字顯示類型
	public enum DefenseTextType{
		/// <summary>
		/// None is also the reset value that creatDefenseText writes back after it shows a defense
		/// entry.
		/// </summary>
		None,
		Dodge,
		Resist,
		Reduce
	};
	//攻擊文字顯示類型
	public enum FloatTextType{
		DEFAULT,
		DINO_HIT_NORMAL,
		DINO_HIT_ABILITY,
		SOLDIER_HIT_NORMAL,
		SOLDIER_HIT_ABILITY,
		HOUSE_HIT_NORMAL,
		HOUSE_HIT_ABILITY,
		/// <summary>
		/// NONE makes showFloatText return early. DEFAULT and DAMAGE match no branch in
		/// creatPVPFloatText, so pvpFloatText keeps whatever resource it last held.
		/// </summary>
		NONE,
		DAMAGE
	};
	//動態讀取的判定文字 
	public Transform defenseFloatText;
	//動態讀取的攻擊文字
	public Transform pvpFloatText;
	//多人鬥時是否需要 setDirection
	public bool setDirection = true;
	//反擊文字的顯示距離
	private float counterAttackShowDistance = 0.8f;
	//HP最大值
	public int maxHP;

	//攻擊文字的資源
	private Transform dinoHitNormal;
	private Transform dinoHitNormalStrong;
	private Transform dinoHitNormalPlus;
	private Transform dinoHitAbility;
	private Transform dinoHitAbilityStrong;
	private Transform dinoHitAbilityPlus;
	private Transform soldierHitNormal;
	private Transform soldierHitNormalStrong;
	private Transform soldierHitNormalPlus;
	private Transform soldierHitAbility;
	private Transform soldierHitAbilityStrong;
	private Transform soldierHitAbilityPlus;
	private Transform houseHitNormal;
	private Transform houseHitNormalStrong;
	private Transform houseHitNormalPlus;
	private Transform houseHitAbility;
	private Transform houseHitAbilityStrong;
	private Transform houseHitAbilityPlus;

	//爆擊資源
	private Transform dinoHitCritical;
	private Transform dinoHealCritical;

	//顯示特效與文字的layer
	private Transform floatTextLayer;
	//z的初始位置
	private float postionZ;

	//目標X的容器
	private List<float> targetsLocationX = new List<float>();
	//判定文字顯示的type
	private DefenseTextType defenseShowType;
	//判定文字顯示的差值估算
	private int defensePercent;
	//詠唱的type
	private enumCastEffect castEffect;
	//判定文字與詠唱的顯示容器
	private List<ImageFloatTextInfo> imageFloatTextInfos = new List<ImageFloatTextInfo>();

	/// <summary>
	/// 讀取資源與初始化
	/// </summary>
	void Awake () {
		//dino攻擊文字
		dinoHitNormal = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitNormal");
		dinoHitNormalStrong = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitNormalStrong");
		dinoHitNormalPlus = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitNormalPlus");
		// Only the dino types have critical variants. dinoHealCritical is picked only for a
		// critical heal of type DINO_HIT_ABILITY.
		dinoHitCritical = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitCritical");
		dinoHealCritical = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHealCritical");
		dinoHitAbility = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitAbility");
		dinoHitAbilityStrong = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitAbilityStrong");
		dinoHitAbilityPlus = Resources.Load<Transform> ("UI/PVPItem/FloatText/DinoHitAbilityPlus");
		//soldier攻擊文字
		soldierHitNormal = Resources.Load<Transform> ("UI/PVPItem/FloatText/SoldierHitNormal");
		soldierHitNormalStrong = Resources.Load<Transform> ("UI/PVPItem/FloatText/SoldierHitNormalStrong");
		soldierHitNormalPlus = Resources.Load<Transform> ("UI/PVPItem/FloatText/SoldierHitNormalPlus");
		soldierHitAbility = Resources.Load<Transform> ("UI/PVPItem/FloatText/SoldierHitAbility");
		soldierHitAbilityStrong = Resources.Load<Transform> ("UI/PVPItem/FloatText/SoldierHitAbilityStrong");
		soldierHitAbilityPlus = Resources.Load<Transform> ("UI/PVPItem/FloatText/SoldierHitAbilityPlus");
		//house攻擊文字
		houseHitNormal = Resources.Load<Transform> ("UI/PVPItem/FloatText/HouseHitNormal");
		houseHitNormalStrong = Resources.Load<Transform> ("UI/PVPItem/FloatText/HouseHitNormalStrong");
		houseHitNormalPlus = Resources.Load<Transform> ("UI/PVPItem/FloatText/HouseHitNormalPlus");
		houseHitAbility = Resources.Load<Transform> ("UI/PVPItem/FloatText/HouseHitAbility");
		houseHitAbilityStrong = Resources.Load<Transform> ("UI/PVPItem/FloatText/HouseHitAbilityStrong");
		houseHitAbilityPlus = Resources.Load<Transform> ("UI/PVPItem/FloatText/HouseHitAbilityPlus");
		//判定文字
		defenseFloatText = Resources.Load<Transform> ("UI/PVPItem/FloatText/ImageText");
		//靠layer顯示
		GameObject targetGameObject = GameObject.Find ("FloatTextLayer");
		// The spawn methods read floatTextLayer.position.z, so an object named FloatTextLayer must
		// exist in the scene before any text is shown.
		if (targetGameObject != null) {
			floatTextLayer = targetGameObject.transform;
		}
	}



	/// <summary>
	/// Entries stay in targetsLocationX across frames while the queue is non-empty, so each frame
	/// emits one text per cluster until the queue runs out. Only then are the positions cleared.
	/// </summary>
	void Update () {
		//判定文字與詠唱無內容時清空目標位置
		if (imageFloatTextInfos.Count != 0) {
			if (targetsLocationX.Count != 0) {
				if (targetsLocationX.Count == 1) {
					creatDefenseText (targetsLocationX [0]);
				} else {
					// The sort is descending (y.CompareTo(x)), so _min actually holds the largest
					// X, which is where the current cluster starts.
					targetsLocationX.Sort(delegate(float x, float y){ return y.CompareTo(x); });
					float _min = 0;
					float _max = 0;
					for (int i = 0; i < targetsLocationX.Count; i++) {
						if (i == 0) {
							_min = targetsLocationX [i];
							_max = targetsLocationX [i];
						} else {
							_max = targetsLocationX [i];
							//判定文字不能太過靠近，所以目標只要靠近就合併顯示，只顯示一次
							if (Mathf.Abs (_min - _max) > counterAttackShowDistance) {
								// Example with X values 3.0, 2.5 and 1.0. At i=1 the gap 3.0-2.5
								// is 0.5, which is not over 0.8, so nothing is emitted. At i=2 the
								// gap 3.0-1.0 is 2.0, so a text is emitted at 3.0+(2.5-3.0)/2 =
								// 2.75 and a new cluster starts at 1.0.
								creatDefenseText (_min + (targetsLocationX[i-1] - _min) / 2);
								_min = targetsLocationX [i];
							}
						}
					}
					// This closes the last cluster. In the example above the start and end are
					// both 1.0, so the second text goes at 1.0.
					creatDefenseText (_min + (_max - _min) / 2);
				}
			}
		} else {
			// An empty queue discards any recorded positions, so stale X values never position a
			// later text.
			targetsLocationX.Clear ();
		}
	}

	/// <summary>
	/// 顯示判定文字
	/// </summary>
	/// <param name="x">X.</param>
	void creatDefenseText (float x) {
		Transform defenseFloatTextClone = null;
		if (defenseFloatText != null) {
			//實體化判定文字
			Vector3 creatPosition = new Vector3 (x, transform.position.y + 0.5f, floatTextLayer.position.z - postionZ);
			// Each text sits 0.001 further from the layer's z than the one before, so overlapping
			// texts get distinct depths. The offset wraps to 0 after about 5000 texts.
			postionZ += 0.001f;
			postionZ = postionZ >= 5 ? 0 : postionZ;
			defenseFloatTextClone = Instantiate (defenseFloatText, creatPosition, Quaternion.identity);
		}
		//設定判定文字與詠唱
		if (imageFloatTextInfos.Count != 0) {
			// Every call consumes at most one queued entry, the head, even when several clusters
			// are emitted in the same frame.
			PVPDefanseTextController defanseTextController = defenseFloatTextClone.GetComponent<PVPDefanseTextController> ();
			//判定文字
			if (imageFloatTextInfos [0].defenseShowType != DefenseTextType.None) {
				// A Resist with a percent of 0 uses the type-only init overload. Any other defense
				// type or percent passes the value along.
				if (imageFloatTextInfos [0].defenseShowType == DefenseTextType.Resist && imageFloatTextInfos [0].defensePercent == 0) {
					defanseTextController.init ((int)imageFloatTextInfos [0].defenseShowType);
				} else {
					defanseTextController.init ((int)imageFloatTextInfos [0].defenseShowType, imageFloatTextInfos [0].defensePercent);
				}
				// Resetting the remembered type lets the next call with the same type enqueue a
				// new entry.
				defenseShowType = DefenseTextType.None;
			} 
			//詠唱文字
			else if (imageFloatTextInfos [0].castEffect != enumCastEffect.None) {
				defanseTextController.init (imageFloatTextInfos [0].castEffect);
				// Resetting castEffect the same way allows the same cast effect to be queued
				// again.
				castEffect = enumCastEffect.None;
			}
			imageFloatTextInfos.RemoveAt (0);
		}
	}
	/// <summary>
	/// 取得攻擊文字的資源
	/// </summary>
	/// <returns>The PV p float text.</returns>
	/// <param name="type">Type.</param>
	/// <param name="hitHP">Hit HP.</param>
	/// <param name="isCriticalHit">是否 Critical hit.</param>
	Transform creatPVPFloatText(FloatTextType type, int hitHP, enumElementRelation elementRelation, bool isCriticalHit){
		//設定是回補還是攻擊資源
		bool isAdd = hitHP > 0 ? false : true;
		// A hitHP of zero or less counts as a heal and picks a Plus resource. For example, hitHP 0
		// on DINO_HIT_NORMAL gives dinoHitNormalPlus.
		if (type == FloatTextType.DINO_HIT_NORMAL) {
			if (isAdd) {
				pvpFloatText = dinoHitNormalPlus;
			} else {
				if (isCriticalHit) {
					pvpFloatText = dinoHitCritical;
				} else {
					// StrongNone is treated like Strong and gets the Strong variant. A critical
					// hit overrides element relation for dino damage.
					pvpFloatText = elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone ? dinoHitNormalStrong : dinoHitNormal;
				}
			}
		} else if (type == FloatTextType.DINO_HIT_ABILITY) {
			if (isAdd) {
				if (isCriticalHit) {
					pvpFloatText = dinoHealCritical;
				} else {
					pvpFloatText = dinoHitAbilityPlus;
				}
			} else {
				if (isCriticalHit) {
					pvpFloatText = dinoHitCritical;
				} else {
					pvpFloatText = elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone ? dinoHitAbilityStrong : dinoHitAbility;
				}
			}
		} else if (type == FloatTextType.SOLDIER_HIT_NORMAL) {
			if (isAdd) {
				pvpFloatText = soldierHitNormalPlus;
			} else {
				pvpFloatText = elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone ? soldierHitNormalStrong : soldierHitNormal;
			}
		} else if (type == FloatTextType.SOLDIER_HIT_ABILITY) {
			if (isAdd) {
				pvpFloatText = soldierHitAbilityPlus;
			} else {
				pvpFloatText = elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone ? soldierHitAbilityStrong : soldierHitAbility;
			}
		} else if (type == FloatTextType.HOUSE_HIT_NORMAL) {
			if (isAdd) {
				pvpFloatText = houseHitNormalPlus;
			} else {
				pvpFloatText = elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone ? houseHitNormalStrong : houseHitNormal;
			}
		} else if (type == FloatTextType.HOUSE_HIT_ABILITY) {
			if (isAdd) {
				pvpFloatText = houseHitAbilityPlus;
			} else {
				pvpFloatText = elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone ? houseHitAbilityStrong : houseHitAbility;
			}
		}
		Transform pvpFloatTextClone = null;
		//實體化它
		if (pvpFloatText != null) {
			// The number is placed at this object's x and y, on the layer's z, without the
			// per-text depth offset used for defense texts.
			Vector3 creatPosition = new Vector3 (transform.position.x, transform.position.y, floatTextLayer.position.z);
			pvpFloatTextClone = Instantiate (pvpFloatText, creatPosition, Quaternion.identity);
		}

		return pvpFloatTextClone;
	}
	/// <summary>
	/// 顯示HP更新時文字
	/// </summary>
	public void showFloatText(FloatTextInfo info, Element element = Element.none, enumElementRelation elementRelation = enumElementRelation.None, bool isCriticalHit = false){
		//排除不需要顯示
		if (info.hitType == FloatTextType.NONE) {
			return;
		}
		//取得文字資源
		Transform pvpFloatTextClone = creatPVPFloatText (info.hitType, info.hitHP, elementRelation, isCriticalHit);
		//啟用動畫與下載內容文字
		if (pvpFloatTextClone != null) {
			// The spawned prefab must carry a PVPFloatTextController. It receives the full info
			// plus the element data for its animation and content.
			pvpFloatTextClone.GetComponent<PVPFloatTextController> ().init (info, element, elementRelation, isCriticalHit);
		}
	}
	/// <summary>
	/// 設定 HP 最大值
	/// </summary>
	public void showFloatTextMax(int max){
		// This only stores the value; nothing in this class reads maxHP.
		maxHP = max;
	}
	/// <summary>
	/// 顯示判定文字
	/// </summary>
	/// <param name="defenseType">Defense type.</param>
	/// <param name="targetX">Target x.</param>
	public void showDefenseText(DefenseTextType defenseType, float targetX){
		//添加目標X
		targetsLocationX.Add (targetX);
		//避免不同目標連續相同判定文字
		if (defenseShowType != defenseType) {
			defenseShowType = defenseType;
			imageFloatTextInfos.Add (new ImageFloatTextInfo (defenseType, 0));
		}
	}
	/// <summary>
	/// 顯示判定文字（反傷）
	/// </summary>
	/// <param name="defenseType">Defense type.</param>
	/// <param name="defensesHit">判定值</param>
	/// <param name="targetX">Target x.</param>
	public void showDefenseFloatText(DefenseTextType defenseType, int defensesHit, float targetX){
		//避免不同目標連續相同判定文字
		targetsLocationX.Add (targetX);
		if (defenseShowType != defenseType) {
			defenseShowType = defenseType;
			// The percent stored here is what creatDefenseText later passes to init. A Resist with
			// 0 falls back to the type-only display.
			imageFloatTextInfos.Add (new ImageFloatTextInfo (defenseType, defensesHit));
		}
	}
	/// <summary>
	/// 顯示戴諾之魂的生效文字
	/// </summary>
	/// <param name="enumCastEffect">詠唱類型</param>
	/// <param name="targetX">Target x.</param>
	public void showDinoSoulActiveText(enumCastEffect enumCastEffect, float targetX){
		//避免不同目標連續相同判定文字
		targetsLocationX.Add (targetX);
		// This check is independent of defenseShowType. A cast effect and a defense result can
		// both be queued from the same run of calls.
		if (castEffect != enumCastEffect) {
			castEffect = enumCastEffect;
			imageFloatTextInfos.Add (new ImageFloatTextInfo (enumCastEffect));
		}
	}
}
