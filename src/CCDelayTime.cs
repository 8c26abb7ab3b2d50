using System;
using UnityEngine;

//! @brief Delays the action a certain amount of seconds
public class CCDelayTime : CCActionInterval
{
	/** creates the action */
	public static CCDelayTime Create(float d)
	{
		CCDelayTime pRet = new CCDelayTime();
		pRet.initWithDuration(d);
		return pRet;
	}

	public override void update(float time)
	{
		// Nothing changes while waiting: the time only has to pass.
	}

	/// <summary>
	/// actionData.duration is the delay in seconds.
	/// </summary>
	public static CCDelayTime Create(CCTask.Action actionData)
	{
		return Create(actionData.duration);
	}
}
