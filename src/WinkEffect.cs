/*
 * Blinks a sprite or Spine skeleton by alternating a zero-alpha phase with a visible phase. After
 * each counted phase the phase length is multiplied by decay. flash counts down the counted
 * phases, and the component removes itself once flash drops below zero, so flashTimes+1 phases are
 * counted before end delegates run. If begin is never called, the first Update applies the
 * inspector values through effectSetting.
 */
using UnityEngine;


public class WinkEffect : MonoBehaviour {
	
	public float fistFlashTime = 1f;
	
	public int flashTimes =10;
	public float decay = 0.2f;
	
	public bool endAtHide = true;
	
	private float hideTime = 0.6f;
	private float hideTimer ;
	private int flash;
	private bool hide;
	
	private SpriteRenderer	spriteRenderer;
	private SkeletonAnimation sAnimation;
	
	public bool setEffect;
	
	public DelegateList<VoidDelegate> effectEndDelegate = new DelegateList<VoidDelegate>();
	
	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		sAnimation = GetComponent<SkeletonAnimation>();
	}
	
	
	void Start()
	{
		flash = flashTimes;
		
		hideTime = fistFlashTime;
	
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(setEffect)
		{
			if( flash < 0)
			{
				Destroy(this);
				return;
			}
			
			if(hide)
			{
				if(spriteRenderer != null)
				{
					if(spriteRenderer.color.a == 0)
						spriteRenderer.color = new Color(spriteRenderer.color.r,spriteRenderer.color.g,spriteRenderer.color.b, 255);
				}
				else
				{
					if(sAnimation.skeleton.A == 0)
					{
						sAnimation.skeleton.A = 1;
					}
				}
				
				// A hideTimer of zero means a new phase is starting, so it loads the current
				// hideTime.
				hideTimer = (hideTimer == 0)? hideTime : hideTimer;
				
				hideTimer -= Time.deltaTime;
					
				if(hideTimer  <= 0)
				{
					
					hideTimer = 0;
					hide = false;
					
					
					// With endAtHide false, the count drops and the duration shrinks at the end of
					// this visible phase instead.
					if(!endAtHide)
					{
						flash--;
						hideTime *= decay;
					}
					
				}
				
			}
			else
			{
				if(spriteRenderer != null)
				{
					if(spriteRenderer.color.a != 0)
						spriteRenderer.color = new Color(spriteRenderer.color.r,spriteRenderer.color.g,spriteRenderer.color.b, 0);
				}
				else
				{
					if(sAnimation != null && sAnimation.skeleton.A != 0)
					{
						sAnimation.skeleton.A = 0;
					}
				}
				
				hideTimer = (hideTimer == 0)? hideTime : hideTimer;
				
				hideTimer -= Time.deltaTime;
					
				if(hideTimer  <= 0)
				{
					hideTimer = 0;
					hide = true;	
					
					
					// With endAtHide true, the count drops at the end of each zero-alpha phase.
					if(endAtHide)
					{
						flash--;
						hideTime *= decay;
					}
					
					
				}
				
			}
			
			
		}	
		else
		{
			effectSetting(fistFlashTime, flashTimes, decay, endAtHide);
			setEffect = true;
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
	
	public void begin(float _fistFlashTime, int _flashTimes, float _decay, bool _endAtHide = true)
	{
		

		
		effectSetting(_fistFlashTime,_flashTimes,_decay,_endAtHide);
		
		setEffect = true;

		
	}
	
	public void begin(float _fistFlashTime, int _flashTimes, float _decay, bool _endAtHide = true, VoidDelegate _effectEndDelegate = null)
	{
	
		
		if(_effectEndDelegate != null)
		{
			effectEndDelegate += _effectEndDelegate;
		}
	
		effectSetting(_fistFlashTime,_flashTimes,_decay,_endAtHide);
		
		setEffect = true;

		
	}
	
	void effectSetting(float _fistFlashTime, int _flashTimes, float _decay, bool _endAtHide)
	{
		// Divides by decay once per flash pair. For example, 1 second, 10 flashes and decay 0.2
		// start at 0.05 and reach 0.05 / 0.2⁵ = 156.25; each counted phase then multiplies the
		// length by 0.2 again.
		float firstHide = _fistFlashTime/2 / _flashTimes;
		
		
		
		
		for(int i =0; i <_flashTimes/2; i++)
		{
			
			firstHide = firstHide/_decay;
			
		}
		
		
		
		flashTimes = _flashTimes;
		fistFlashTime = firstHide;
		hideTime = fistFlashTime;
		flash = _flashTimes;
		decay = _decay;
		
		endAtHide = _endAtHide;
		
	}
	
	
}
