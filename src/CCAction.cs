using System;
using UnityEngine;

//
// CCAction
//


public class CCAction
{
	protected GameObject m_pTarget;		//!< The "target". The action will modify the target properties.
	protected int m_nTag;
	protected bool m_bIgnoreTimeScale;

	//!  returns true if the action has finished
	public virtual bool isDone()
	{
		// A plain CCAction counts as finished right away.
		return true;
	}

	//! called before the action start. It will also set the target.
	public virtual void startWithTarget(GameObject target)
	{
		m_pTarget = target;
	}

	//! called after the action has finished. It will set the 'target' to nil.
	//! IMPORTANT: You should never call "[action stop]" manually. Instead, use: "target.stopAction(action);
	public virtual void stop()
	{
		m_pTarget = null;
	}

	//! called every frame with it's delta time. DON'T override unless you know what you are doing.
	public virtual void step(float dt)
	{ 
	}

	//! called once per frame. time a value between 0 and 1
	//!
	//! For example: 
	//! - 0 Means that the action just started
	//! - 0.5 Means that the action is in the middle
	//! - 1 Means that the action is over
	public virtual void update(float time)
	{ 
	}


	public GameObject target { get { return m_pTarget; } set { m_pTarget = value; } }
	public int tag { get { return m_nTag; } set { m_nTag = value; } }
	public bool ignoreTimeScale { get { return m_bIgnoreTimeScale; } set { m_bIgnoreTimeScale = value; } }
}


//! @brief CCFiniteTimeAction
//! @ingroup Actions
//! @{

//! Base class actions that do have a finite time duration.
//! Possible actions:
//! - An action with a duration of 0 seconds

public class CCFiniteTimeAction : CCAction
{
	protected float m_fDuration;
	//
	//Properties
	//
	public float duration { get { return m_fDuration; } set { m_fDuration = value; } }
}

public class CCUpdate : CCAction
{

	public delegate bool UpdateFunction(System.Object parameter);

	protected UpdateFunction m_function;
	protected System.Object m_parameter;
	protected bool m_isdone;

	public static CCUpdate Create(UpdateFunction function, System.Object parameter )
	{
		CCUpdate action = new CCUpdate();
		
		action.m_function = function;
		action.m_parameter = parameter;
		action.m_isdone = false;

		return action;
	}

	public override void step(float dt)
	{ 
		// The callback runs on every step, and dt is ignored. The action finishes on the first
		// step where the callback returns true.
		m_isdone = m_function(m_parameter);
	}

	public override bool isDone()
	{ 
		return m_isdone;   // not known unles it is finished			
	}	

}

//! Base class for Easing actions
public class CCActionEase : CCActionInterval
{
	/// <summary>
	/// The duration is copied from the inner action when initialized, so later changes to the inner
	/// action's duration are not seen here.
	/// </summary>
	protected CCActionInterval m_pInner;

	/** creates the action */
	public static CCActionEase Create(CCActionInterval pAction)
	{
		CCActionEase pRet = new CCActionEase();
		pRet.initWithAction(pAction);
		return pRet;
	}

	public void initWithAction(CCActionInterval pAction)
	{
		initWithDuration(pAction.duration);

		m_pInner = pAction;
	}

	/// <summary>
	/// The base call runs first so that m_pTarget is set before it is passed to the inner action.
	/// </summary>
	public override void startWithTarget(GameObject pTarget)
	{
		base.startWithTarget(pTarget);
		m_pInner.startWithTarget(m_pTarget);
	}

	public override void stop()
	{
		// The inner action is stopped while the target is still set.
		m_pInner.stop();
		base.stop();
	}

	public override void update(float time)
	{
		m_pInner.update(time);
	}

	public virtual CCActionInterval getInnerAction()
	{
		return m_pInner;
	}
}

//! CCActionEase
//! @{

//! Base class for Easing actions with rate parameters
public class CCEaseRateAction : CCActionEase
{
	protected float m_fRate;

	/** Creates the action with the inner action and the rate parameter 
	@since v0.8
	*/
	public static CCEaseRateAction Create(CCActionInterval pAction, float fRate)
	{

		CCEaseRateAction pRet = new CCEaseRateAction();
		pRet.initWithAction(pAction, fRate);
		return pRet;
	}

	/** initializes the action 
	@since v0.8
	*/
	public void initWithAction(CCActionInterval pAction, float fRate)
	{

		initWithAction(pAction);
		setRate(fRate);
	}

	public void setRate(float rate) { m_fRate = rate; }
	public float getRate() { return m_fRate; }

}

//! @}

//! CCActionEase
//! @{

//! Ease In

public class CCEaseIn : CCEaseRateAction
{
	/** Creates the action with the inner action and the rate parameter 
	@since v0.8
	*/
	public static CCEaseIn Create(CCActionInterval pAction, float fRate)
	{

		CCEaseIn pRet = new CCEaseIn();
		pRet.initWithAction(pAction, fRate);
		return pRet;
	}

	/// <summary>
	/// time^rate, so rate 2 maps 0.5 to 0.25. For any positive rate 0 and 1 stay fixed.
	/// </summary>
	public override void update(float time)
	{
		m_pInner.update(Mathf.Pow(time, m_fRate));
	}

	/// <summary>
	/// The rate is taken from actionData.duration. The duration of the ease comes from the inner
	/// action built from the first child, so at least one child is required.
	/// </summary>
	public static CCEaseIn Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]), actionData.duration);
	}
}

//! EaseOut action with a rate
public class CCEaseOut : CCEaseRateAction
{

	/** Creates the action with the inner action and the rate parameter 
	@since v0.8
	*/

	public static CCEaseOut Create(CCActionInterval pAction, float fRate)
	{
		CCEaseOut pRet = new CCEaseOut();
		pRet.initWithAction(pAction, fRate);
		return pRet;
	}

	/// <summary>
	/// time^(1/rate), so rate 2 maps 0.25 to 0.5.
	/// </summary>
	public override void update(float time)
	{
		m_pInner.update(Mathf.Pow(time, 1f / m_fRate));
	}

	public static CCEaseOut Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]), actionData.duration);
	}
}
//! EaseInOut action with a rate
public class CCEaseInOut : CCEaseRateAction
{

	/** Creates the action with the inner action and the rate parameter 
	@since v0.8
	*/
	public static CCEaseInOut Create(CCActionInterval pAction, float fRate)
	{
		CCEaseInOut pRet = new CCEaseInOut();
		pRet.initWithAction(pAction, fRate);
		return pRet;
	}

	/// <summary>
	/// Time is doubled and each half is eased separately. With rate 2, 0.25 maps to 0.125 and 0.75
	/// to 0.875; both halves give 0.5 at the midpoint.
	/// </summary>
	public override void update(float time)
	{
		time *= 2;
		if (time < 1)
		{
			m_pInner.update(0.5f * Mathf.Pow(time, m_fRate));
		}
		else
		{
			m_pInner.update(1.0f - 0.5f * Mathf.Pow(2 - time, m_fRate));
		}
	}

	public static CCEaseInOut Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]), actionData.duration);
	}
}
//! @}


//! CCActionEase
//! @{

//! Ease Exponential In 
public class CCEaseExponentialIn : CCActionEase
{

	public static CCEaseExponentialIn Create(CCActionInterval pAction)
	{
		CCEaseExponentialIn pRet = new CCEaseExponentialIn();
		pRet.initWithAction(pAction);
		return pRet;
	}

	/// <summary>
	/// 0.001 is subtracted after the power, so 1 maps to 0.999 and 0.5 to 0.03025. 0 is
	/// special-cased to give exactly 0.
	/// </summary>
	public override void update(float time)
	{
		m_pInner.update(time == 0 ? 0 : Mathf.Pow(2, 10 * (time / 1 - 1)) - 1 * 0.001f);
	}

	public static CCEaseExponentialIn Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}

//! Ease Exponential Out
public class CCEaseExponentialOut : CCActionEase
{

	public static CCEaseExponentialOut Create(CCActionInterval pAction)
	{
		CCEaseExponentialOut pRet = new CCEaseExponentialOut();
		pRet.initWithAction(pAction);
		return pRet;
	}

	public override void update(float time)
	{
		// 1 is special-cased because the formula gives 1 - 2^-10 = 0.99902 there. 0.5 maps to
		// 0.96875.
		m_pInner.update(time == 1 ? 1 : (-Mathf.Pow(2, -10 * time / 1) + 1));
	}

	public static CCEaseExponentialOut Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}

//! Ease Exponential InOut 
public class CCEaseExponentialInOut : CCActionEase
{

	public static CCEaseExponentialInOut Create(CCActionInterval pAction)
	{
		CCEaseExponentialInOut pRet = new CCEaseExponentialInOut();
		pRet.initWithAction(pAction);
		return pRet;
	}

	/// <summary>
	/// The results are not clamped: 0 maps to about 0.000488, 1 maps to about 0.999756, and 0.5
	/// maps to exactly 0.5.
	/// </summary>
	public override void update(float time)
	{
		time /= 0.5f;
		if (time < 1)
		{
			time = 0.5f * Mathf.Pow(2, 10 * (time - 1));
		}
		else
		{
			time = 0.5f * (-Mathf.Pow(2, -10 * (time - 1)) + 2);
		}

		m_pInner.update(time);
	}

	public static CCEaseExponentialInOut Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}
//! @}


//! CCActionEase
//! @{

//! Ease Sine In 
public class CCEaseSineIn : CCActionEase
{

	public static CCEaseSineIn Create(CCActionInterval pAction)
	{
		CCEaseSineIn pRet = new CCEaseSineIn();
		pRet.initWithAction(pAction);
		return pRet;
	}

	public override void update(float time)
	{
		// 1 - cos(t·π/2): 0 maps to 0, 0.5 to about 0.2929, and 1 to about 1.
		float val = Mathf.Cos(time * (float)Math.PI / 2.0f);
		m_pInner.update(-1 * (val) + 1);
	}

	public static CCEaseSineIn Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}

//! Ease Sine Out
public class CCEaseSineOut : CCActionEase
{

	public static CCEaseSineOut Create(CCActionInterval pAction)
	{
		CCEaseSineOut pRet = new CCEaseSineOut();
		pRet.initWithAction(pAction);
		return pRet;
	}

	public override void update(float time)
	{
		// sin(t·π/2): 0.5 maps to about 0.7071.
		m_pInner.update(Mathf.Sin(time * (float)Math.PI / 2.0f));
	}

	public static CCEaseSineOut Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}
