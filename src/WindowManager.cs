using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Opens the scene's dialog groups (DialogEntries) by name and keeps the stack of what was opened,
/// so a dialog flow can go on to the next one (Add, then openLastDialog), go back (popLastDialog,
/// then openLastDialog) or leave everything (clearStack). It also holds the screen anchors that
/// bars are placed on, the navigation bars and the status bar.
/// </summary>
public class WindowManager : MonoBehaviour
{
	/// <summary>
	/// Places the stack can return to that are not a dialog group: the building is tapped again.
	/// </summary>
	public enum Portal
	{
		houseOfChiefs
	}

	/// <summary>One entry of the stack: a dialog group with the arguments to open it, or a portal.</summary>
	public class DialogRecord
	{
		public string name;
		public DialogEntries targetDialog;
		public object[] param;
		public Portal? portal;

		public DialogRecord(string name, DialogEntries targetDialog, object[] param)
		{
			this.name = name;
			this.targetDialog = targetDialog;
			this.param = param ?? new object[0];
		}

		public DialogRecord(Portal portal)
		{
			this.name = portal.ToString();
			this.portal = portal;
			this.param = new object[0];
		}
	}

	/// <summary>
	/// The scene's WindowManager ("WindowManager" object). Looked up again after a scene change,
	/// when the cached one is gone.
	/// </summary>
	public static WindowManager getRuntime()
	{
		if (currentRuntime == null) {
			GameObject go = GameObject.Find("WindowManager");
			if (go != null) {
				currentRuntime = go.GetComponent<WindowManager>();
			}
		}
		return currentRuntime;
	}
	private static WindowManager currentRuntime;

	[Header("---- Screen Anchors -------------------------------")]
	public Transform top;
	public Transform bottom;
	public Transform left;
	public Transform right;
	public Transform topLeft;
	public Transform topRight;
	public Transform bottomLeft;
	public Transform bottomRight;
	public Transform center;

	[Header("---- Bars -----------------------------------------")]
	public NaviBars naviBars;
	public StatusBar statusBar;
	public GrowthPointBar growthPointBar;

	/// <summary>On while the next dialog opened should pop in with its animation.</summary>
	public CoroutineUtility.Trigger animationTrigger = new CoroutineUtility.Trigger();

	private Dictionary<string, DialogEntries> dialogGroups = new Dictionary<string, DialogEntries>(StringComparer.OrdinalIgnoreCase);
	private List<DialogRecord> stack = new List<DialogRecord>();
	private bool initialized;
	/// <summary>The camera rig this scene's dialogs follow, looked up once.</summary>
	private CameraControl cameraRig;

	/// <summary>
	/// Finds the anchors (CameraPivot/UIAnchors/Top … Center) that are not set, the bars and every
	/// dialog group below this object, and initializes the groups, in the camera's frame. Each group is opened by its type
	/// name ("guildDialogs" for GuildDialogs, the case does not matter). Runs once per scene.
	/// </summary>
	public void initialize()
	{
		if (initialized) {
			return;
		}
		initialized = true;
		currentRuntime = this;
		followCamera();

		top = top ?? findAnchor("Top");
		bottom = bottom ?? findAnchor("Bottom");
		left = left ?? findAnchor("Left");
		right = right ?? findAnchor("Right");
		topLeft = topLeft ?? findAnchor("TopLeft");
		topRight = topRight ?? findAnchor("TopRight");
		bottomLeft = bottomLeft ?? findAnchor("BottomLeft");
		bottomRight = bottomRight ?? findAnchor("BottomRight");
		center = center ?? findAnchor("Center");

		if (naviBars == null) {
			naviBars = GetComponentInChildren<NaviBars>(true);
		}
		if (statusBar == null) {
			GameObject bar = GameObject.Find("StatusBar");
			if (bar != null) {
				statusBar = bar.GetComponent<StatusBar>();
			}
		}
		if (growthPointBar == null) {
			growthPointBar = GetComponentInChildren<GrowthPointBar>(true);
		}
		if (growthPointBar != null) {
			growthPointBar.initialize();
		}

		foreach (DialogEntries group in GetComponentsInChildren<DialogEntries>(true)) {
			dialogGroups[group.GetType().Name] = group;
			// Every group has its own parameterless initialize; the base class does not declare one.
			MethodInfo init = group.GetType().GetMethod("initialize", Type.EmptyTypes);
			if (init != null) {
				init.Invoke(group, null);
			}
		}
	}

	/// <summary>
	/// The anchors are on the camera rig, which outlives the scene: the bars and dialogs this scene
	/// put on them leave with it, so they do not lie over the next scene's.
	/// </summary>
	void OnDestroy()
	{
		foreach (Transform anchor in new Transform[] { top, bottom, left, right, topLeft, topRight, bottomLeft, bottomRight, center }) {
			if (anchor == null) {
				continue;
			}
			foreach (Transform child in anchor) {
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// The dialogs and bars share the camera's frame, as the anchors do: the manager stands where the
	/// camera rig stands, so what it shows lies in view wherever the camera goes.
	/// </summary>
	void LateUpdate()
	{
		followCamera();
	}

	void followCamera()
	{
		if (cameraRig == null) {
			cameraRig = CameraControl.getRuntime();
		}
		if (cameraRig != null) {
			transform.position = new Vector3(cameraRig.transform.position.x, cameraRig.transform.position.y, transform.position.z);
		}
	}

	static Transform findAnchor(string name)
	{
		GameObject anchor = GameObject.Find("CameraPivot/UIAnchors/" + name);
		return anchor == null ? null : anchor.transform;
	}

	// ---- dialog groups ---------------------------------------------------------------

	public DialogEntries getDialogs(string name)
	{
		DialogEntries group;
		if (!dialogGroups.TryGetValue(name, out group)) {
			Debug.LogWarning("WindowManager: no dialog group " + name);
		}
		return group;
	}

	T getDialogs<T>() where T : class
	{
		return getDialogs(typeof(T).Name) as T;
	}

	public HouseDialogs houseDialogs { get { return getDialogs<HouseDialogs>(); } }
	public MenuDialogs menuDialogs { get { return getDialogs<MenuDialogs>(); } }
	public DinoDialogs dinoDialogs { get { return getDialogs<DinoDialogs>(); } }
	public PvPDialogs pvpDialogs { get { return getDialogs<PvPDialogs>(); } }
	public PvEDialogs pveDialogs { get { return getDialogs<PvEDialogs>(); } }

	// ---- the stack ---------------------------------------------------------------------

	/// <summary>
	/// Opens a dialog group on top of what is open, with its pop-in animation. param[0] is the
	/// group's entry, the rest that entry's arguments.
	/// </summary>
	public void open(string name, params object[] param)
	{
		DialogEntries group = getDialogs(name);
		if (group == null) {
			return;
		}
		DialogRecord record = new DialogRecord(name, group, param);
		stack.Add(record);
		animationTrigger.turnOn();
		openRecord(record);
	}

	/// <summary>Puts a dialog on top of the stack without opening it; openLastDialog opens it.</summary>
	public void Add(string name, params object[] param)
	{
		DialogEntries group = getDialogs(name);
		if (group == null) {
			return;
		}
		stack.Add(new DialogRecord(name, group, param));
	}

	/// <summary>Puts a place to return to (a building) on top of the stack.</summary>
	public void Add(Portal portal)
	{
		stack.Add(new DialogRecord(portal));
	}

	/// <summary>
	/// Puts a dialog just under the one on top, so that going back (popLastDialog, openLastDialog)
	/// opens it instead of the one before. With an empty stack it goes on top.
	/// </summary>
	public void insert(string name, params object[] param)
	{
		DialogEntries group = getDialogs(name);
		if (group == null) {
			return;
		}
		int index = stack.Count > 0 ? stack.Count - 1 : 0;
		stack.Insert(index, new DialogRecord(name, group, param));
	}

	/// <summary>
	/// Opens the dialog on top of the stack again. It animates only when animationTrigger was turned
	/// on for it.
	/// </summary>
	public void openLastDialog()
	{
		if (stack.Count == 0) {
			return;
		}
		openRecord(stack[stack.Count - 1]);
	}

	/// <summary>Removes the dialog on top of the stack.</summary>
	public void popLastDialog()
	{
		if (stack.Count > 0) {
			stack.RemoveAt(stack.Count - 1);
		}
	}

	public void clearStack()
	{
		stack.Clear();
	}

	/// <summary>The dialog under the one on top (the one the current dialog came from).</summary>
	public DialogRecord getPreviousDialog()
	{
		if (stack.Count < 2) {
			return new DialogRecord(string.Empty, null, null);
		}
		return stack[stack.Count - 2];
	}

	/// <summary>True while any dialog is open or waiting on the stack.</summary>
	public bool isShowing()
	{
		return stack.Count > 0;
	}

	/// <summary>
	/// A group's flow reads animationTrigger when it starts, which happens within open; the trigger
	/// is then off again for the next opening.
	/// </summary>
	void openRecord(DialogRecord record)
	{
		if (record.portal.HasValue) {
			// The portal record is done once the building is tapped: its own dialog takes its place.
			stack.Remove(record);
			openPortal(record.portal.Value);
		} else {
			record.targetDialog.open(record.param);
		}
		animationTrigger.reset();
	}

	void openPortal(Portal portal)
	{
		switch (portal) {
		case Portal.houseOfChiefs:
			GameObject managers = GameObject.Find("Managers");
			HouseManager houseManager = managers == null ? null : managers.GetComponent<HouseManager>();
			if (houseManager != null && houseManager.houseOfChiefs != null) {
				UIGeneralHouse house = houseManager.houseOfChiefs.GetComponent<UIGeneralHouse>();
				if (house != null) {
					house.onPress(house.gameObject);
				}
			}
			break;
		}
	}

	// ---- bars ----------------------------------------------------------------------------

	public void showNaviBars()
	{
		if (naviBars != null) {
			naviBars.show();
		}
	}

	public void hideNaviBars()
	{
		if (naviBars != null) {
			naviBars.hide();
		}
	}
}
