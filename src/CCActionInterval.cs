using System;
using UnityEngine;

//! @brief CCActionInterval
//! @ingroup Actions
//! @{

//! An interval action is an action that takes place within a certain period of time.
//! It has a start time and a finish time. The finish time is the parameter
//! duration plus the start time.
//!
//! step(dt) adds up the elapsed time and calls update() with the elapsed part of the
//! duration (0 to 1). The first step after startWithTarget only starts the clock: it calls
//! update(0) and ignores dt, because that frame's time passed before the action was started.

public class CCActionInterval : CCFiniteTimeAction
{
	protected float m_elapsed;
	protected bool m_bFirstTick;

	/** initializes the action. A negative duration counts as 0. */
	public void initWithDuration(float d)
	{
		m_fDuration = d < 0 ? 0 : d;
		m_elapsed = 0;
		m_bFirstTick = true;
	}

	//! how many seconds had elapsed since the actions started to run.
	public float getElapsed()
	{
		return m_elapsed;
	}

	public override bool isDone()
	{
		return m_elapsed >= m_fDuration;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		m_elapsed = 0.0f;
		m_bFirstTick = true;
	}

	public override void step(float dt)
	{
		if (m_bFirstTick)
		{
			m_bFirstTick = false;
			m_elapsed = 0;
		}
		else
		{
			m_elapsed += dt;
		}

		// A zero duration jumps straight to the end.
		float t = m_fDuration > 0 ? m_elapsed / m_fDuration : 1.0f;
		update(Mathf.Clamp01(t));
	}

	/// <summary>
	/// Normalized time of a child that starts at 'start' seconds and lasts 'd' seconds, seen
	/// from an 'elapsed' time of its parent. A child with no duration is at its end as soon
	/// as it is reached.
	/// </summary>
	protected static float localTime(float elapsed, float start, float d)
	{
		if (d <= 0)
		{
			return 1.0f;
		}
		return (elapsed - start) / d;
	}
}

//! @}
