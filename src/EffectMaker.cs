/*
 * Instantiates an effect prefab at this object's position in one of three ways: by ticking make,
 * by effectMake, or by effectMakeWithName. If effectPrefab is empty, the make flag and the name
 * call fall back to loading "Soldier/" plus effectName from Resources.
 */
using UnityEngine;

/// <summary>
/// 生成動畫 事件特效
/// </summary>
public class EffectMaker : MonoBehaviour {

	public Transform effectPrefab;
	public string effectName;
	public bool make;
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(make){
			// The make flag fires once, then clears itself on the following line.
			Transform instant_effect = effectPrefab != null ? effectPrefab : Resources.Load<Transform>("Soldier/"+effectName);
			Instantiate (instant_effect, transform.position, Quaternion.identity);
			make = false;
		}
	}
	
	public void effectMake () {
		if(effectPrefab == null){
			return;
		}
		
		Instantiate(effectPrefab, transform.position, Quaternion.identity);
	}

	public void effectMakeWithName(string name){
		// Only a name equal to effectName spawns. A matching call also sends playSFX with index 0,
		// and nothing breaks if no component receives it.
		if(effectName == name){
			Transform instant_effect = effectPrefab != null ? effectPrefab : Resources.Load<Transform>("Soldier/"+effectName);
			Instantiate(instant_effect, transform.position, Quaternion.identity);
			SendMessage ("playSFX", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
