using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small state machine for slot displays. States are switched directly or by a named
/// transition of the current state; update runs the current state. leave exits the current state
/// and stops updating until the next switch.
/// </summary>
public class FSMSystem
{
	Dictionary<int, UIDisplayState> states = new Dictionary<int, UIDisplayState>();
	bool active;

	public UIDisplayState currentState { get; private set; }
	/// <summary>The state before the current one; -1 before any switch.</summary>
	public int preStateID { get; private set; }

	public FSMSystem()
	{
		preStateID = -1;
	}

	/// <summary>The first state added is the current one until a switch (it is entered by the first switch or update).</summary>
	public void addState(UIDisplayState state)
	{
		if (states.ContainsKey(state.ID))
		{
			Debug.LogWarning("FSMSystem: state " + state.ID + " is already added");
			return;
		}
		states.Add(state.ID, state);
		if (currentState == null)
			currentState = state;
	}

	public void switchState(int id)
	{
		UIDisplayState next;
		if (!states.TryGetValue(id, out next))
		{
			Debug.LogWarning("FSMSystem: no state " + id);
			return;
		}
		if (active && currentState != null)
		{
			currentState.exit();
			preStateID = currentState.ID;
		}
		currentState = next;
		active = true;
		currentState.enter();
	}

	public void switchState(DisplayState id)
	{
		switchState((int)id);
	}

	/// <summary>Follows the current state's transition; one it does not have is ignored.</summary>
	public void performTransition(UITransition transition)
	{
		if (currentState == null)
			return;
		int target = currentState.getTarget(transition);
		if (target >= 0)
			switchState(target);
	}

	public void update()
	{
		if (currentState == null)
			return;
		if (!active)
		{
			active = true;
			currentState.enter();
		}
		currentState.execute();
	}

	public void leave()
	{
		if (active && currentState != null)
			currentState.exit();
		active = false;
	}
}
