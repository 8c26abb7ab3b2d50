using System;
using UnityEngine;

//! @brief Sets the rotation of a GameObject from Euler angles (degrees)
//!
//! An instant action: the angles are set once each time the action is run, as
//! localEulerAngles or eulerAngles by the coordinate space. When the GameObject given at
//! Create is null, the object the action runs on is rotated.
public class CCSetRotation : CCActionInterval
{
	protected GameObject m_pObject;
	protected Vector3 m_angles;
	protected CCCoordinate m_eCoordinate;
	protected bool m_bDone;

	/** creates the action */
	public static CCSetRotation Create(GameObject go, Vector3 angles, CCCoordinate coordinate = CCCoordinate.Local)
	{
		CCSetRotation pRet = new CCSetRotation();
		pRet.initWithDuration(0);
		pRet.m_pObject = go;
		pRet.m_angles = angles;
		pRet.m_eCoordinate = coordinate;
		return pRet;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		m_bDone = false;
	}

	public override void update(float time)
	{
		if (m_bDone)
		{
			return;
		}
		m_bDone = true;

		GameObject go = m_pObject != null ? m_pObject : m_pTarget;
		if (go == null)
		{
			return;
		}
		if (m_eCoordinate == CCCoordinate.World)
		{
			go.transform.eulerAngles = m_angles;
		}
		else
		{
			go.transform.localEulerAngles = m_angles;
		}
	}

	/// <summary>
	/// actionData.value is the angles given to actionData.target in actionData.coordinate.
	/// </summary>
	public static CCSetRotation Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.value, actionData.coordinate);
	}
}
