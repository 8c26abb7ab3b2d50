using UnityEngine;

/// <summary>A village cat that strolls around.</summary>
public class Cat : WanderingNPC
{
	protected override string tapSound
	{
		get { return "random_cat"; }
	}
}
