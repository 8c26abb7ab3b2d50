/*
 * Spawns treasure objects and tosses them with random bounce decay and random 2D velocity.
 * eruptTreasure spawns treasureNum of them and then zeroes the count, so a repeat call spawns
 * nothing until the count is set again. The test flag spawns a single one on the next frame.
 */
using UnityEngine;

/// <summary>
/// 史詩級寶物
/// </summary>
public class CreateTreasureController : MonoBehaviour {
	
	public Transform treasurePrefab;
	public int treasureNum;
	public bool test;
	public float etaMax = 2.5f;
	public float etaMin = 0.5f;
	public float flayFaceMax = 2.0f;
	public float flayFaceMin = 1.0f;
	public float directionMax = 1f;
	public float directionMin = -1f;

	void Update () {
		if(test){
			creatTreasure();
			// The flag is cleared right away, so ticking it spawns exactly one treasure.
			test = false;
		}
	}
	
	/// <summary>
	/// 實體化史詩級寶物
	/// </summary>
	public void eruptTreasure () {
		if(treasureNum == 0){
			return;
		}
		
		for(int i=0; i<treasureNum; i++){
			creatTreasure();
		}
		treasureNum = 0;
	}
	
	private void creatTreasure () {
		//try to get layer
		GameObject highLightLayer = GameObject.Find ("HightLightLayer");
		float zPostion = highLightLayer != null ? highLightLayer.transform.position.z : this.transform.position.z;
		// The depth is this object's z plus the highlight layer's z (or its own z if that layer is
		// missing), minus 0.5.
		Transform treasureClone = Instantiate(treasurePrefab, transform.position + new Vector3(0.0f, 0.0f, zPostion - 0.5f), Quaternion.identity);
		
		//輸出力量比
		float direction = Random.Range (directionMin, directionMax);
		float flayFace = Random.Range (flayFaceMin, flayFaceMax);
		// The horizontal speed is scaled by a direction factor in [-1, 1]. A factor of -1 gives a
		// value between -2.5 and -0.5, which sends the treasure left.
		float eta = Random.Range (etaMax*direction, etaMin*direction);
		//設定反彈力道
		treasureClone.GetComponent<BounceWithGroundEffect>().decayVelocity = Random.Range(0.5f, 0.3f);
		
		Rigidbody2D body2d = treasureClone.GetComponent<Rigidbody2D>();
		body2d.velocity = new Vector3(eta, flayFace, 0.0f);
	}
}
