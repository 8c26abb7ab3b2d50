/*
 * Spawns one summon gem at this object's position when type is non-zero. It tells the gem its type
 * and gives it a random bounce decay. It then launches the gem with a random 2D velocity whose
 * sideways sign follows a random direction factor.
 */
using UnityEngine;
/// <summary>
/// 召喚物件
/// </summary>
public class CreatSummonGemController : MonoBehaviour {
	
	public Transform summonGemPrefab;
	public int type;
	public float etaMax = 2.5f;
	public float etaMin = 0.5f;
	public float flayFaceMax = 2.0f;
	public float flayFaceMin = 1.0f;
	public float directionMax = 1f;
	public float directionMin = -1f;
	
	public void creatsummonGem () {
		if(type == 0){
			return;
		}
		
		//try to get layer
		GameObject highLightLayer = GameObject.Find ("HightLightLayer");
		// The layer's z is added to this object's own z, minus 0.5, so the gem's depth depends on
		// both.
		float zPostion = highLightLayer != null ? highLightLayer.transform.position.z : this.transform.position.z;
		Transform summonGemClone = Instantiate(summonGemPrefab, transform.position + new Vector3(0.0f, 0.0f, zPostion - 0.5f), Quaternion.identity);
		
		//輸出力量比
		float direction = Random.Range (directionMin, directionMax);
		float flayFace = Random.Range (flayFaceMin, flayFaceMax);
		// The direction factor lies in [-1, 1] and scales both bounds. For example, 0.6 gives a
		// horizontal speed between 1.5 and 0.3, and a negative factor sends the gem left.
		float eta = Random.Range (etaMax*direction, etaMin*direction);
		
		//設定類型與動畫
		summonGemClone.GetComponent<AnimationC_SummonGem>().setSummonGemType(type);
		//設定反彈力道
		summonGemClone.GetComponent<BounceWithGroundEffect>().decayVelocity = Random.Range(0.5f, 0.3f);
		
		Rigidbody2D body2d = summonGemClone.GetComponent<Rigidbody2D>();
		// The upward component lies in [1, 2]. The z of the Vector3 is dropped when it is assigned
		// to a 2D velocity.
		body2d.velocity = new Vector3(eta, flayFace, 0.0f);
	}
}
