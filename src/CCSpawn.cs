using System;
using UnityEngine;

//! @brief Spawn a new action immediately
//!
//! All children start together. The duration is the longest child's duration. A shorter
//! child is finished (update(1) and stop) once its own time is over; the longest ones get the
//! spawn's time as it is and are stopped with the spawn.
public class CCSpawn : CCActionInterval
{
	protected CCFiniteTimeAction[] m_pActions;
	protected bool[] m_bStarted;
	protected bool[] m_bFinished;

	/** helper constructor to create an array of spawned actions */
	public static CCSpawn Create(params CCFiniteTimeAction[] actions)
	{
		CCSpawn pRet = new CCSpawn();
		pRet.initWithActions(actions);
		return pRet;
	}

	/** initializes the Spawn action with the array of actions. null entries are left out. */
	public void initWithActions(CCFiniteTimeAction[] actions)
	{
		m_pActions = Array.FindAll(actions, a => a != null);
		m_bStarted = new bool[m_pActions.Length];
		m_bFinished = new bool[m_pActions.Length];

		float d = 0;
		foreach (CCFiniteTimeAction action in m_pActions)
		{
			d = Mathf.Max(d, action.duration);
		}
		initWithDuration(d);
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		for (int i = 0; i < m_pActions.Length; i++)
		{
			m_bStarted[i] = false;
			m_bFinished[i] = false;
		}
	}

	public override void stop()
	{
		for (int i = 0; i < m_pActions.Length; i++)
		{
			if (m_bStarted[i] && !m_bFinished[i])
			{
				m_bFinished[i] = true;
				m_pActions[i].stop();
			}
		}
		base.stop();
	}

	public override void update(float time)
	{
		float elapsed = time * m_fDuration;
		for (int i = 0; i < m_pActions.Length; i++)
		{
			if (m_pTarget == null)
			{
				// A callback of an earlier child stopped this spawn.
				return;
			}
			if (m_bFinished[i])
			{
				continue;
			}

			CCFiniteTimeAction action = m_pActions[i];
			if (!m_bStarted[i])
			{
				m_bStarted[i] = true;
				action.startWithTarget(m_pTarget);
			}

			if (action.duration >= m_fDuration)
			{
				action.update(m_fDuration > 0 ? time : 1.0f);
			}
			else
			{
				float t = localTime(elapsed, 0, action.duration);
				if (t >= 1.0f)
				{
					m_bFinished[i] = true;
					action.update(1.0f);
					if (m_pTarget != null)
					{
						action.stop();
					}
				}
				else
				{
					action.update(t);
				}
			}
		}
	}
}
