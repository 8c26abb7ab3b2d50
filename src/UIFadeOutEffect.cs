/*
 * Each frame multiplies a Spine skeleton's alpha by 0.95 and grows the object's x and y scale by
 * 0.5%. After 12 frames alpha is about 0.54. Once more than 0.2 seconds have passed, it removes
 * only this component, and OnDestroy hands the GameObject to every registered delegate.
 */
using UnityEngine;

public class UIFadeOutEffect :MonoBehaviour {
	private float timer;
	private float hideTime = 0.2f;
	
	private SkeletonAnimation sAnimation;
	
	public DelegateList<VoidDelegate> effectEndDelegate = new DelegateList<VoidDelegate>();
	
	void Awake()
	{
		sAnimation = GetComponent<SkeletonAnimation>();
	}
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(sAnimation != null)
			sAnimation.skeleton.A *= 0.95f;
		
		transform.localScale = new Vector3(transform.localScale.x *1.005f, transform.localScale.y*1.005f,0);
		
		timer += Time.deltaTime;
		
			
		if(timer > hideTime)
		{
			Destroy(this);
		}
		
		
	}
	
	void OnDestroy()
	{
		if(effectEndDelegate.Count != 0)
		{
			for(int i = 0;i<effectEndDelegate.Count; i++)
				effectEndDelegate[i](gameObject);	
		}
	}
	
	public void begin(VoidDelegate _effectEndDelegate = null)
	{
		
	
		
		if(_effectEndDelegate != null)
		{
			effectEndDelegate += _effectEndDelegate;
		}
		
		
	}
	
	
	
}
