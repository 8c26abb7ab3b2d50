/*
 * Spawns the ghost fire prefab at this object's x and z on the y=0 line. It does nothing when no
 * prefab is assigned.
 */
using UnityEngine;

public class GhostFireEffectMaker : MonoBehaviour {

	public Transform ghostFireEffectPrefab;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ghostFireEffectMake (GameObject go) {
		if(ghostFireEffectPrefab == null){
			return;
		}

		Instantiate(ghostFireEffectPrefab, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
	}
}
