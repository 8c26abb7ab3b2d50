using System;
using System.Collections.Generic;
using UnityEngine;

//! CCTask
//!
//! Builds actions from data: a CCTask.Action describes one action (its kind and values) and
//! its children, so a whole tree of actions (sequences, spawns, eases ...) can be kept as
//! serialized data and turned into runnable actions with CCTask.Create.
public class CCTask
{
	//! The action a CCTask.Action stands for. The names are the classes that are created.
	public enum ActionType
	{
		CCSequence,
		CCSpawn,
		CCDelayTime,
		CCCallFunc,
		CCActionTween,
		CCMoveBy,
		CCMoveTo,
		CCScaleTo,
		CCRotateBy,
		CCJumpTo,
		CCSetActive,
		CCSetScale,
		CCSetRotation,
		CCRepeatForever,
		CCActionEase,
		CCEaseIn,
		CCEaseOut,
		CCEaseInOut,
		CCEaseExponentialIn,
		CCEaseExponentialOut,
		CCEaseExponentialInOut,
		CCEaseSineIn,
		CCEaseSineOut,
		CCEaseBackOut,
	}

	//! Data of one action. Which fields are read depends on the type:
	//! - duration: seconds, except for CCEaseIn/CCEaseOut/CCEaseInOut where it is the rate;
	//! - target: the GameObject changed (null = the object the action runs on);
	//! - value: delta or end position, end scale, delta or set angles;
	//! - coordinate: space of positions and angles;
	//! - height, jumps: the arcs of CCJumpTo; active: the state of CCSetActive;
	//! - message, from, to: the method sent by CCCallFunc / CCActionTween and the tween range;
	//! - children: the actions of a sequence or spawn, or the one action an ease or repeat wraps.
	[Serializable]
	public class Action
	{
		public ActionType type;
		public float duration;
		public GameObject target;
		public Vector3 value;
		public CCCoordinate coordinate;
		public float height;
		public int jumps = 1;
		public bool active;
		public string message;
		public float from;
		public float to = 1;
		public List<Action> children = new List<Action>();
	}

	/// <summary>
	/// Creates the action that actionData describes, with its children built the same way.
	/// </summary>
	public static CCAction Create(Action actionData)
	{
		switch (actionData.type)
		{
			case ActionType.CCSequence:
				return CCSequence.Create(createChildren(actionData));
			case ActionType.CCSpawn:
				return CCSpawn.Create(createChildren(actionData));
			case ActionType.CCDelayTime:
				return CCDelayTime.Create(actionData);
			case ActionType.CCCallFunc:
				return CCCallFunc.Create(actionData);
			case ActionType.CCActionTween:
				return CCActionTween.Create(actionData);
			case ActionType.CCMoveBy:
				return CCMoveBy.Create(actionData);
			case ActionType.CCMoveTo:
				return CCMoveTo.Create(actionData);
			case ActionType.CCScaleTo:
				return CCScaleTo.Create(actionData);
			case ActionType.CCRotateBy:
				return CCRotateBy.Create(actionData);
			case ActionType.CCJumpTo:
				return CCJumpTo.Create(actionData);
			case ActionType.CCSetActive:
				return CCSetActive.Create(actionData);
			case ActionType.CCSetScale:
				return CCSetScale.Create(actionData);
			case ActionType.CCSetRotation:
				return CCSetRotation.Create(actionData);
			case ActionType.CCRepeatForever:
				return CCRepeatForever.Create(actionData);
			case ActionType.CCActionEase:
				return CCActionEase.Create((CCActionInterval)Create(actionData.children[0]));
			case ActionType.CCEaseIn:
				return CCEaseIn.Create(actionData);
			case ActionType.CCEaseOut:
				return CCEaseOut.Create(actionData);
			case ActionType.CCEaseInOut:
				return CCEaseInOut.Create(actionData);
			case ActionType.CCEaseExponentialIn:
				return CCEaseExponentialIn.Create(actionData);
			case ActionType.CCEaseExponentialOut:
				return CCEaseExponentialOut.Create(actionData);
			case ActionType.CCEaseExponentialInOut:
				return CCEaseExponentialInOut.Create(actionData);
			case ActionType.CCEaseSineIn:
				return CCEaseSineIn.Create(actionData);
			case ActionType.CCEaseSineOut:
				return CCEaseSineOut.Create(actionData);
			case ActionType.CCEaseBackOut:
				return CCEaseBackOut.Create(actionData);
		}

		Debug.LogError("CCTask: unknown action type " + actionData.type);
		return null;
	}

	/// <summary>
	/// The children as timed actions, for a sequence or a spawn. A child that never ends
	/// (CCRepeatForever) cannot be timed and is left out with an error.
	/// </summary>
	static CCFiniteTimeAction[] createChildren(Action actionData)
	{
		List<CCFiniteTimeAction> actions = new List<CCFiniteTimeAction>();
		foreach (Action child in actionData.children)
		{
			CCAction action = Create(child);
			if (action is CCFiniteTimeAction && !(action is CCRepeatForever))
			{
				actions.Add((CCFiniteTimeAction)action);
			}
			else if (action != null)
			{
				Debug.LogError("CCTask: " + child.type + " cannot be part of " + actionData.type);
			}
		}
		return actions.ToArray();
	}
}
