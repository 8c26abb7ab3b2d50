using System;
using UnityEngine;

//! @brief Calls a 'callback'
//!
//! An instant action: it has no duration and calls its function once each time it is run,
//! on the first update after startWithTarget. The function is one of
//! - a method without parameters,
//! - a method taking one object, called with the object given at Create,
//! - a method name sent to a GameObject with SendMessage (with the given value). When no
//!   GameObject is given, the message goes to the object the action runs on.
public class CCCallFunc : CCActionInterval
{
	public delegate void CallFunction();
	public delegate void CallFunctionWithParameter(System.Object parameter);

	protected CallFunction m_function;
	protected CallFunctionWithParameter m_functionWithParameter;
	protected GameObject m_pReceiver;
	protected string m_methodName;
	protected System.Object m_parameter;
	protected bool m_bCalled;

	/** creates the action with the callback */
	public static CCCallFunc Create(CallFunction function)
	{
		CCCallFunc pRet = new CCCallFunc();
		pRet.initWithDuration(0);
		pRet.m_function = function;
		return pRet;
	}

	/** creates the action with the callback and the object to pass to it */
	public static CCCallFunc Create(CallFunctionWithParameter function, System.Object parameter)
	{
		CCCallFunc pRet = new CCCallFunc();
		pRet.initWithDuration(0);
		pRet.m_functionWithParameter = function;
		pRet.m_parameter = parameter;
		return pRet;
	}

	/** creates the action that sends 'methodName' with 'parameter' to the receiver */
	public static CCCallFunc Create(GameObject receiver, string methodName, System.Object parameter)
	{
		CCCallFunc pRet = new CCCallFunc();
		pRet.initWithDuration(0);
		pRet.m_pReceiver = receiver;
		pRet.m_methodName = methodName;
		pRet.m_parameter = parameter;
		return pRet;
	}

	public override void startWithTarget(GameObject target)
	{
		base.startWithTarget(target);
		m_bCalled = false;
	}

	public override void update(float time)
	{
		if (m_bCalled)
		{
			return;
		}
		m_bCalled = true;
		execute();
	}

	//! calls the function
	public virtual void execute()
	{
		if (m_function != null)
		{
			m_function();
		}
		else if (m_functionWithParameter != null)
		{
			m_functionWithParameter(m_parameter);
		}
		else if (!string.IsNullOrEmpty(m_methodName))
		{
			GameObject receiver = m_pReceiver != null ? m_pReceiver : m_pTarget;
			if (receiver != null)
			{
				receiver.SendMessage(m_methodName, m_parameter);
			}
		}
	}

	/// <summary>
	/// actionData.message is sent to actionData.target (or the object the action runs on).
	/// </summary>
	public static CCCallFunc Create(CCTask.Action actionData)
	{
		return Create(actionData.target, actionData.message, null);
	}
}
