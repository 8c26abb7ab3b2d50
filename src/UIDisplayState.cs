using System;
using System.Collections.Generic;

/// <summary>
/// One state of a display's FSMSystem: what to do on entering, leaving and on every update while
/// in it, a check run after each update (which may switch the state), and the states that named
/// transitions lead to.
/// </summary>
public class UIDisplayState
{
	public int ID { get; private set; }
	Action onEnter;
	Action onExit;
	Action onExecute;
	Action transitionCheck;
	Dictionary<UITransition, int> transitions = new Dictionary<UITransition, int>();

	public UIDisplayState(int id, Action onEnter, Action onExit = null, Action onExecute = null)
	{
		ID = id;
		this.onEnter = onEnter;
		this.onExit = onExit;
		this.onExecute = onExecute;
	}

	public UIDisplayState(DisplayState id, Action onEnter, Action onExit = null, Action onExecute = null)
		: this((int)id, onEnter, onExit, onExecute)
	{
	}

	public void addTransition(UITransition transition, int targetID)
	{
		transitions[transition] = targetID;
	}

	public void addTransition(UITransition transition, DisplayState target)
	{
		addTransition(transition, (int)target);
	}

	/// <summary>The check run after every update while in this state.</summary>
	public void setTransition(Action check)
	{
		transitionCheck = check;
	}

	/// <summary>The state the transition leads to, or -1 when it leads nowhere from here.</summary>
	public int getTarget(UITransition transition)
	{
		int target;
		return transitions.TryGetValue(transition, out target) ? target : -1;
	}

	public void enter()
	{
		if (onEnter != null)
			onEnter();
	}

	public void exit()
	{
		if (onExit != null)
			onExit();
	}

	public void execute()
	{
		if (onExecute != null)
			onExecute();
		if (transitionCheck != null)
			transitionCheck();
	}
}
