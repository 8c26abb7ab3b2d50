using System;
using UnityEngine;

//! @brief CCEaseBackOut action.
//! Goes a little past the end and comes back: with the overshoot 1.70158 the time peaks at
//! about 1.1 near 0.6 of the duration. 0 maps to 0 and 1 to 1.
public class CCEaseBackOut : CCActionEase
{
	public static new CCEaseBackOut Create(CCActionInterval pAction)
	{
		CCEaseBackOut pRet = new CCEaseBackOut();
		pRet.initWithAction(pAction);
		return pRet;
	}

	public override void update(float time)
	{
		float overshoot = 1.70158f;

		time = time - 1;
		m_pInner.update(time * time * ((overshoot + 1) * time + overshoot) + 1);
	}

	public static CCEaseBackOut Create(CCTask.Action actionData)
	{
		return Create((CCActionInterval)CCTask.Create(actionData.children[0]));
	}
}
