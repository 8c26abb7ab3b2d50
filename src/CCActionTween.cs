using System;
using UnityEngine;

//! CCActionTween
//!
//! Tweens a value from 'from' to 'to' over the duration and hands every new value to a
//! setter: value = from + (to - from) * t, so eases that overshoot give values past 'to'.
//! The setter is one of
//! - a method taking the value,
//! - a method taking the value and the object given at Create,
//! - a method name sent to a GameObject with SendMessage and the value (a double). When no
//!   GameObject is given, the message goes to the object the action runs on.
public class CCActionTween : CCActionInterval
{
	public delegate void TweenFunction(double value);
	public delegate void TweenFunctionWithParameter(double value, System.Object parameter);

	protected TweenFunction m_function;
	protected TweenFunctionWithParameter m_functionWithParameter;
	protected System.Object m_parameter;
	protected GameObject m_pReceiver;
	protected string m_methodName;
	protected double m_from;
	protected double m_to;

	/** creates an initializes the action with the setter, the "from" and the "to" value */
	public static CCActionTween Create(float duration, TweenFunction function, double from, double to)
	{
		CCActionTween pRet = new CCActionTween();
		pRet.initWithDuration(duration, from, to);
		pRet.m_function = function;
		return pRet;
	}

	/** as above; the setter also gets 'parameter' with every value */
	public static CCActionTween Create(float duration, TweenFunctionWithParameter function, System.Object parameter, double from, double to)
	{
		CCActionTween pRet = new CCActionTween();
		pRet.initWithDuration(duration, from, to);
		pRet.m_functionWithParameter = function;
		pRet.m_parameter = parameter;
		return pRet;
	}

	/** as above; every value is sent as 'methodName' to the receiver */
	public static CCActionTween Create(float duration, GameObject receiver, string methodName, double from, double to)
	{
		CCActionTween pRet = new CCActionTween();
		pRet.initWithDuration(duration, from, to);
		pRet.m_pReceiver = receiver;
		pRet.m_methodName = methodName;
		return pRet;
	}

	/** initializes the action with the duration, the "from" and the "to" value */
	public void initWithDuration(float duration, double from, double to)
	{
		initWithDuration(duration);
		m_from = from;
		m_to = to;
	}

	public override void update(float time)
	{
		double value = m_from + (m_to - m_from) * time;

		if (m_function != null)
		{
			m_function(value);
		}
		else if (m_functionWithParameter != null)
		{
			m_functionWithParameter(value, m_parameter);
		}
		else if (!string.IsNullOrEmpty(m_methodName))
		{
			GameObject receiver = m_pReceiver != null ? m_pReceiver : m_pTarget;
			if (receiver != null)
			{
				receiver.SendMessage(m_methodName, value);
			}
		}
	}

	/// <summary>
	/// actionData.message is sent to actionData.target (or the object the action runs on) with
	/// the values from actionData.from to actionData.to.
	/// </summary>
	public static CCActionTween Create(CCTask.Action actionData)
	{
		return Create(actionData.duration, actionData.target, actionData.message, actionData.from, actionData.to);
	}
}
