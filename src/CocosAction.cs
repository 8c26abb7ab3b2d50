using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//
// CocosAction
//
// Runs CCActions on a GameObject. RunAction adds this component to the GameObject (once)
// and starts the action with the GameObject as its target; Update then steps every running
// action with the frame time (the unscaled time for actions with ignoreTimeScale) and stops
// and drops those that are done. Like any component, it only runs while the GameObject is
// active, and the actions go away with the GameObject.
//
public class CocosAction : MonoBehaviour
{
	protected List<CCAction> m_actions = new List<CCAction>();

	//! starts the action on the target and returns it
	public static CCAction RunAction(GameObject target, CCAction action)
	{
		if (target == null || action == null)
		{
			return action;
		}

		CocosAction runner = target.GetComponent<CocosAction>();
		if (runner == null)
		{
			runner = target.AddComponent<CocosAction>();
		}
		runner.addAction(action, target);
		return action;
	}

	//! stops every action running on the target
	public static void StopAllActions(GameObject target)
	{
		if (target == null)
		{
			return;
		}

		CocosAction runner = target.GetComponent<CocosAction>();
		if (runner != null)
		{
			runner.stopAllActions();
		}
	}

	/// <summary>
	/// Runs the action on the target like RunAction, as a coroutine that ends when the action
	/// is done, or stopped (StopAllActions), or when the target is destroyed. Meant for
	/// "yield return StartCoroutine(CocosAction.RunCoroutineAction(...))".
	/// </summary>
	public static IEnumerator RunCoroutineAction(GameObject target, CCAction action)
	{
		RunAction(target, action);
		if (target == null || action == null)
		{
			yield break;
		}

		CocosAction runner = target.GetComponent<CocosAction>();
		while (runner != null && runner.isRunning(action))
		{
			yield return null;
		}
	}

	//! whether the action is running on this object
	public bool isRunning(CCAction action)
	{
		return m_actions.Contains(action);
	}

	protected void addAction(CCAction action, GameObject target)
	{
		if (m_actions.Contains(action))
		{
			// Running the same action again starts it over.
			m_actions.Remove(action);
			action.stop();
		}
		m_actions.Add(action);
		action.startWithTarget(target);
	}

	protected void stopAllActions()
	{
		// The list is emptied first, so an action stopping here cannot be stepped or stopped
		// again, and actions started by the stop calls are kept.
		CCAction[] actions = m_actions.ToArray();
		m_actions.Clear();
		foreach (CCAction action in actions)
		{
			action.stop();
		}
	}

	void Update()
	{
		if (m_actions.Count == 0)
		{
			return;
		}

		// Callbacks may start or stop actions while stepping, so a copy is walked. An action
		// started during this frame is first stepped in the next one.
		CCAction[] actions = m_actions.ToArray();
		foreach (CCAction action in actions)
		{
			if (!m_actions.Contains(action))
			{
				// Stopped by an action stepped before it.
				continue;
			}

			action.step(action.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);

			if (m_actions.Contains(action) && action.isDone())
			{
				m_actions.Remove(action);
				action.stop();
			}
		}
	}

	void OnDestroy()
	{
		// The target is gone: the running actions end here.
		stopAllActions();
	}
}
