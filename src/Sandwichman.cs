using UnityEngine;

/// <summary>The sandwich-board man who walks around the village advertising the store; tapping him opens the store.</summary>
public class Sandwichman : WanderingNPC
{
	protected override string tapSound
	{
		get { return "random_sandwichman"; }
	}

	protected override void onTap(GameObject go)
	{
		base.onTap(go);
		WindowManager.getRuntime().open("storeDialogs", new object[] { StoreDialogs.StoreDialogEntry.shop });
	}
}
