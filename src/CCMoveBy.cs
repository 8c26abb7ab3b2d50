using System;
using UnityEngine;

//! @brief Moves a GameObject by a delta over the duration
//!
//! The object to move is given at Create; when it is null the action moves the object it
//! runs on. The start position is read when the action starts, in the given coordinate
//! space (localPosition or position), and every update sets start + delta * t.
public class CCMoveBy : CCActionInterval
{
	protected GameObject m_pObject;
	protected Transform m_pTransform;
	protected CCCoordinate m_eCoordinate;
	protected Vector3 m_positionDelta;
	protected Vector3 m_startPosition;

	/** creates the action */
	public static CCMoveBy Create(GameObject go, float duration, Vector3 deltaPosition, CCCoordinate coordinate = CCCoordinate.Local)
	{
		CCMoveBy pRet = new CCMoveBy();
		pRet.initWithDuration(go, duration, deltaPosition, coordinate);
		return pRet;
	}

	/** initializes the action */
	public void initWithDuration(GameObject go, float duration, Vector3 deltaPosition, CCCoordinate coordinate)
	{
		initWithDuration(duration);
		m_pObject = go;
		m_positionDelta = deltaPosition;
		m_eCoordinate = coordinate;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		GameObject go = m_pObject != null ? m_pObject : target;
		m_pTransform = go != null ? go.transform : null;
		if (m_pTransform != null)
		{
			m_startPosition = getPosition();
		}
	}

	public override void update(float time)
	{
		if (m_pTransform == null)
		{
			// The object was destroyed while moving.
			return;
		}
		setPosition(m_startPosition + m_positionDelta * time);
	}

	protected Vector3 getPosition()
	{
		return m_eCoordinate == CCCoordinate.World ? m_pTransform.position : m_pTransform.localPosition;
	}

	protected void setPosition(Vector3 position)
	{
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
	/// actionData.value is the delta, in actionData.coordinate, of actionData.target.
	/// </summary>
	public static CCMoveBy Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.duration, actionData.value, actionData.coordinate);
	}
}
