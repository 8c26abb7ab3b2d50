using System;
using UnityEngine;

//! @brief Repeats an action for ever.
//!
//! It never finishes: it runs until it is stopped (CocosAction.StopAllActions). Each time
//! the inner action is done it is stopped and started again, and the time past its end is
//! carried into the new round, so the loop keeps its pace.
public class CCRepeatForever : CCActionInterval
{
	protected CCActionInterval m_pInner;

	/** creates the action */
	public static CCRepeatForever Create(CCActionInterval pAction)
	{
		CCRepeatForever pRet = new CCRepeatForever();
		pRet.initWithAction(pAction);
		return pRet;
	}

	/** initializes the action */
	public void initWithAction(CCActionInterval pAction)
	{
		initWithDuration(pAction.duration);
		m_pInner = pAction;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		m_pInner.startWithTarget(m_pTarget);
	}

	public override void stop()
	{
		m_pInner.stop();
		base.stop();
	}

	public override void step(float dt)
	{
		m_pInner.step(dt);
		if (m_pTarget == null || !m_pInner.isDone())
		{
			// Still running, or a callback of the inner action stopped this one.
			return;
		}

		// The time past the end goes into the next round, but never more than one round.
		float diff = m_pInner.getElapsed() - m_pInner.duration;
		if (diff > m_pInner.duration)
		{
			diff = m_pInner.duration > 0 ? diff % m_pInner.duration : 0;
		}

		m_pInner.stop();
		m_pInner.startWithTarget(m_pTarget);
		// The first step only starts the inner clock; the second one adds the carried time.
		m_pInner.step(0.0f);
		if (m_pTarget != null)
		{
			m_pInner.step(diff);
		}
	}

	public override bool isDone()
	{
		return false;
	}

	public virtual CCActionInterval getInnerAction()
	{
		return m_pInner;
	}

	/// <summary>
	/// The action repeated is built from the first child.
	/// </summary>
	public static CCRepeatForever Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}
