using System;
using UnityEngine;

//! @brief Scales a GameObject to a local scale over the duration
//!
//! The start scale is read when the action starts. A single number scales x, y and z alike.
public class CCScaleTo : CCActionInterval
{
	protected GameObject m_pObject;
	protected Transform m_pTransform;
	protected Vector3 m_startScale;
	protected Vector3 m_endScale;
	protected Vector3 m_delta;

	/** creates the action with the same scale factor for x, y and z */
	public static CCScaleTo Create(GameObject go, float duration, float s)
	{
		return Create(go, duration, Vector3.one * s);
	}

	/** creates the action */
	public static CCScaleTo Create(GameObject go, float duration, Vector3 scale)
	{
		CCScaleTo pRet = new CCScaleTo();
		pRet.initWithDuration(go, duration, scale);
		return pRet;
	}

	/** initializes the action */
	public void initWithDuration(GameObject go, float duration, Vector3 scale)
	{
		initWithDuration(duration);
		m_pObject = go;
		m_endScale = scale;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		GameObject go = m_pObject != null ? m_pObject : target;
		m_pTransform = go != null ? go.transform : null;
		if (m_pTransform != null)
		{
			m_startScale = m_pTransform.localScale;
			m_delta = m_endScale - m_startScale;
		}
	}

	public override void update(float time)
	{
		if (m_pTransform == null)
		{
			return;
		}
		m_pTransform.localScale = m_startScale + m_delta * time;
	}

	/// <summary>
	/// actionData.value is the end scale of actionData.target.
	/// </summary>
	public static CCScaleTo Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.duration, actionData.value);
	}
}
