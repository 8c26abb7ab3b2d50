using System;
using UnityEngine;

//! @brief Moves a GameObject to a position simulating a parabolic jump movement
//!
//! The object goes in a straight line from where it is when the action starts to the end
//! position, in the given coordinate space, and 'jumps' arcs of 'height' are added on y:
//! each arc is height * 4 * f * (1 - f) for its part f (0..1) of the time.
public class CCJumpTo : CCActionInterval
{
	protected GameObject m_pObject;
	protected Transform m_pTransform;
	protected CCCoordinate m_eCoordinate;
	protected Vector3 m_startPosition;
	protected Vector3 m_endPosition;
	protected Vector3 m_delta;
	protected float m_height;
	protected int m_nJumps;

	/** creates the action */
	public static CCJumpTo Create(GameObject go, float duration, Vector3 position, float height, int jumps, CCCoordinate coordinate = CCCoordinate.Local)
	{
		CCJumpTo pRet = new CCJumpTo();
		pRet.initWithDuration(go, duration, position, height, jumps, coordinate);
		return pRet;
	}

	/** initializes the action */
	public void initWithDuration(GameObject go, float duration, Vector3 position, float height, int jumps, CCCoordinate coordinate)
	{
		initWithDuration(duration);
		m_pObject = go;
		m_endPosition = position;
		m_height = height;
		m_nJumps = jumps;
		m_eCoordinate = coordinate;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		GameObject go = m_pObject != null ? m_pObject : target;
		m_pTransform = go != null ? go.transform : null;
		if (m_pTransform != null)
		{
			m_startPosition = m_eCoordinate == CCCoordinate.World ? m_pTransform.position : m_pTransform.localPosition;
			m_delta = m_endPosition - m_startPosition;
		}
	}

	public override void update(float time)
	{
		if (m_pTransform == null)
		{
			return;
		}

		float frac = (time * m_nJumps) % 1.0f;
		if (time >= 1.0f)
		{
			// Every jump has landed.
			frac = 0;
		}
		float y = m_height * 4 * frac * (1 - frac);

		Vector3 position = m_startPosition + m_delta * time;
		position.y += y;

		if (m_eCoordinate == CCCoordinate.World)
		{
			m_pTransform.position = position;
		}
		else
		{
			m_pTransform.localPosition = position;
		}
	}

	/// <summary>
	/// actionData.value is the end position, actionData.height and actionData.jumps the arcs.
	/// </summary>
	public static CCJumpTo Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.duration, actionData.value, actionData.height, actionData.jumps, actionData.coordinate);
	}
}
