using System;
using UnityEngine;

//! @brief Runs actions sequentially, one after another
//!
//! The duration is the sum of the children's durations, read when the sequence is created.
//! update(t) works out which child the time falls in: every child before it is finished
//! (update(1) and stop) and the child itself gets its own part of the time. Several children
//! can finish in one update, so instant children (CCCallFunc, CCSetActive ...) between two
//! timed children all run in the same frame. The last child is not stopped by update, since
//! an ease may still move the time back below 1; it is stopped with the sequence.
public class CCSequence : CCActionInterval
{
	protected CCFiniteTimeAction[] m_pActions;
	protected float[] m_fStarts;
	protected int m_nCurrent;
	protected bool m_bCurrentStarted;

	/** helper constructor to create an array of sequenceable actions */
	public static CCSequence Create(params CCFiniteTimeAction[] actions)
	{
		CCSequence pRet = new CCSequence();
		pRet.initWithActions(actions);
		return pRet;
	}

	/** initializes the action. null entries are left out. */
	public void initWithActions(CCFiniteTimeAction[] actions)
	{
		m_pActions = Array.FindAll(actions, a => a != null);
		m_fStarts = new float[m_pActions.Length];

		float d = 0;
		for (int i = 0; i < m_pActions.Length; i++)
		{
			m_fStarts[i] = d;
			d += m_pActions[i].duration;
		}
		initWithDuration(d);
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		m_nCurrent = 0;
		m_bCurrentStarted = false;
	}

	public override void stop()
	{
		if (m_bCurrentStarted && m_nCurrent < m_pActions.Length)
		{
			m_bCurrentStarted = false;
			m_pActions[m_nCurrent].stop();
		}
		base.stop();
	}

	public override void update(float time)
	{
		if (m_pTarget == null || m_pActions.Length == 0)
		{
			return;
		}

		float elapsed = time * m_fDuration;
		while (m_nCurrent < m_pActions.Length)
		{
			CCFiniteTimeAction action = m_pActions[m_nCurrent];
			if (!m_bCurrentStarted)
			{
				m_bCurrentStarted = true;
				action.startWithTarget(m_pTarget);
			}

			float start = m_fStarts[m_nCurrent];
			bool last = m_nCurrent == m_pActions.Length - 1;
			if (last || elapsed < start + action.duration)
			{
				action.update(localTime(elapsed, start, action.duration));
				return;
			}

			// The time is past this child: it ends and the next one begins.
			action.update(1.0f);
			if (m_pTarget == null)
			{
				// A callback stopped this sequence (and so the child already).
				return;
			}
			m_bCurrentStarted = false;
			action.stop();
			m_nCurrent++;
		}
	}
}
