using System;
using UnityEngine;

//! @brief Sets the local scale of a GameObject
//!
//! An instant action: the scale is set once each time the action is run. When the
//! GameObject given at Create is null, the object the action runs on is scaled.
public class CCSetScale : CCActionInterval
{
	protected GameObject m_pObject;
	protected Vector3 m_scale;
	protected bool m_bDone;

	/** creates the action */
	public static CCSetScale Create(GameObject go, Vector3 scale)
	{
		CCSetScale pRet = new CCSetScale();
		pRet.initWithDuration(0);
		pRet.m_pObject = go;
		pRet.m_scale = scale;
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
		if (go != null)
		{
			go.transform.localScale = m_scale;
		}
	}

	/// <summary>
	/// actionData.value is the scale given to actionData.target.
	/// </summary>
	public static CCSetScale Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.value);
	}
}
