using System;
using UnityEngine;

//! @brief Rotates a GameObject by Euler angles (degrees) over the duration
//!
//! The start angles are read when the action starts, in the given coordinate space
//! (localEulerAngles or eulerAngles), and every update sets start + delta * t, so a delta
//! of 360 turns the object once round.
public class CCRotateBy : CCActionInterval
{
	protected GameObject m_pObject;
	protected Transform m_pTransform;
	protected CCCoordinate m_eCoordinate;
	protected Vector3 m_deltaAngle;
	protected Vector3 m_startAngle;

	/** creates the action */
	public static CCRotateBy Create(GameObject go, float duration, Vector3 deltaAngle, CCCoordinate coordinate = CCCoordinate.Local)
	{
		CCRotateBy pRet = new CCRotateBy();
		pRet.initWithDuration(go, duration, deltaAngle, coordinate);
		return pRet;
	}

	/** initializes the action */
	public void initWithDuration(GameObject go, float duration, Vector3 deltaAngle, CCCoordinate coordinate)
	{
		initWithDuration(duration);
		m_pObject = go;
		m_deltaAngle = deltaAngle;
		m_eCoordinate = coordinate;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		GameObject go = m_pObject != null ? m_pObject : target;
		m_pTransform = go != null ? go.transform : null;
		if (m_pTransform != null)
		{
			m_startAngle = m_eCoordinate == CCCoordinate.World ? m_pTransform.eulerAngles : m_pTransform.localEulerAngles;
		}
	}

	public override void update(float time)
	{
		if (m_pTransform == null)
		{
			return;
		}

		Vector3 angles = m_startAngle + m_deltaAngle * time;
		if (m_eCoordinate == CCCoordinate.World)
		{
			m_pTransform.eulerAngles = angles;
		}
		else
		{
			m_pTransform.localEulerAngles = angles;
		}
	}

	/// <summary>
	/// actionData.value is the delta angle, in actionData.coordinate, of actionData.target.
	/// </summary>
	public static CCRotateBy Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.duration, actionData.value, actionData.coordinate);
	}
}
