using UnityEngine;

/// <summary>A village dog that strolls around.</summary>
public class Dog : WanderingNPC
{
	protected override string tapSound
	{
		get { return "random_dog"; }
	}
}
