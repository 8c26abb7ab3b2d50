using System;
using UnityEngine;

//! @brief Moves a GameObject to a position over the duration
//!
//! A CCMoveBy whose delta is worked out when the action starts, from the position the object
//! is at then to the end position, in the given coordinate space.
public class CCMoveTo : CCMoveBy
{
	protected Vector3 m_endPosition;

	/** creates the action */
	public static new CCMoveTo Create(GameObject go, float duration, Vector3 position, CCCoordinate coordinate = CCCoordinate.Local)
	{
		CCMoveTo pRet = new CCMoveTo();
		pRet.initWithDuration(go, duration, position, coordinate);
		pRet.m_endPosition = position;
		return pRet;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		m_positionDelta = m_endPosition - m_startPosition;
	}

	/// <summary>
	/// actionData.value is the end position, in actionData.coordinate, of actionData.target.
	/// </summary>
	public static new CCMoveTo Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.duration, actionData.value, actionData.coordinate);
	}
}
