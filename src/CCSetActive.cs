using System;
using UnityEngine;

//! @brief Activates or deactivates a GameObject
//!
//! An instant action: SetActive is called once each time the action is run. When the
//! GameObject given at Create is null, the object the action runs on is set.
public class CCSetActive : CCActionInterval
{
	protected GameObject m_pObject;
	protected bool m_bActive;
	protected bool m_bDone;

	/** creates the action */
	public static CCSetActive Create(GameObject go, bool active)
	{
		CCSetActive pRet = new CCSetActive();
		pRet.initWithDuration(0);
		pRet.m_pObject = go;
		pRet.m_bActive = active;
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
			go.SetActive(m_bActive);
		}
	}

	/// <summary>
	/// actionData.active is the state given to actionData.target.
	/// </summary>
	public static CCSetActive Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.active);
	}
}
