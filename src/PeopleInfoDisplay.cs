/*
 * Builds and refreshes a villager card from its prefab. Create instantiates it, and bind finds the
 * two form roots and attaches a listener to each named child. Then setType and setDataType each
 * call updateInfo. setPeople replaces the figure on the card and derives the data type from
 * whether a person is given. updateInfo turns on only the child matching the data type under the
 * active form and fills its texts. The villagerShown flag set by showVillager and hideVillager is
 * applied on every refresh, so a hidden figure stays hidden when the data changes.
 */
using UnityEngine;

/// <summary>
/// A villager card used by the house, barrack, healing and comparison lists. It has two forms: a
/// narrow Simple one (the figure, profession and stamina) and a wide Complete one (also the stats,
/// the function and equipment buttons). What it shows is a person, an empty place, or a locked
/// place that can be bought with resources (CostUnlock), unlocked at once (DirectUnlock) or opens
/// at a later level (NextUnlock). The card is the view "People/PeopleInfoDisplay" with the children
/// "Simple" and "Complete"; the event listeners are found by name under them.
/// </summary>
public class PeopleInfoDisplay : UIIcon
{
	public enum Type
	{
		Simple,
		Complete,

		/// <summary>
		/// An alias with the same value as Simple, so both names compare equal and select the
		/// Simple form everywhere.
		/// </summary>
		SIMPLE = Simple
	}

	public enum DataType
	{
		People,
		Empty,
		CostUnlock,
		DirectUnlock,
		NextUnlock
	}

	/// <summary>
	/// Returned by getDisplayWidth; any type other than Simple gets the Complete width.
	/// </summary>
	public const float simpleWidth = 1.6f;
	public const float completeWidth = 3.4f;

	Type type;
	DataType dataType;
	People people;
	Villager villager;
	/// <summary>
	/// Starts true so a figure created by setPeople appears; while hideVillager has cleared it,
	/// updateInfo keeps the figure off.
	/// </summary>
	bool villagerShown = true;
	Transform simpleRoot;
	Transform completeRoot;

	public UIEventListener simpleVillagerEventListener;
	public UIEventListener simpleProfessionIconEventListener;
	public UIEventListener simpleAddStaminaBtnEventListener;
	public UIEventListener simpleCostTapUnlockEventListener;
	public UIEventListener simpleDirectTapUnlockEventListener;
	public UIEventListener completePanelEventListener;
	public UIEventListener completeProfessionIconEventListener;
	public UIEventListener completeAddStaminaBtnEventListener;
	public UIEventListener completeCostTapUnlockEventListener;
	public UIEventListener completeDirectTapUnlockEventListener;
	public UIEventListener functionBtnEventListener;
	public UIEventListener equipBtnEventListener;
	public TextMeshEx functionBtnText;

	public static PeopleInfoDisplay Create(Transform parent, Type type, DataType dataType)
	{
		Transform prefab = Resources.Load<Transform>("People/PeopleInfoDisplay");
		Transform t = Instantiate(prefab);
		// Without a parent the card keeps the position it was instantiated at.
		if (parent != null)
		{
			t.parent = parent;
			t.localPosition = Vector3.zero;
		}
		PeopleInfoDisplay display = t.GetComponent<PeopleInfoDisplay>();
		if (display == null)
			display = t.gameObject.AddComponent<PeopleInfoDisplay>();
		// bind has to come first, because setType and updateInfo read the Simple and Complete
		// roots; without them updateInfo returns at once.
		display.bind();
		display.setType(type);
		display.setDataType(dataType);
		return display;
	}

	/// <summary>
	/// Gives null when the root or the child is missing. A found child without a UIEventListener
	/// gets one added, so every found child ends up with a listener.
	/// </summary>
	UIEventListener listener(Transform root, string path)
	{
		if (root == null)
			return null;
		Transform t = root.Find(path);
		if (t == null)
			return null;
		UIEventListener l = t.GetComponent<UIEventListener>();
		return l != null ? l : t.gameObject.AddComponent<UIEventListener>();
	}

	void bind()
	{
		simpleRoot = transform.Find("Simple");
		completeRoot = transform.Find("Complete");
		simpleVillagerEventListener = listener(simpleRoot, "Villager");
		simpleProfessionIconEventListener = listener(simpleRoot, "Profession");
		simpleAddStaminaBtnEventListener = listener(simpleRoot, "AddStaminaBtn");
		simpleCostTapUnlockEventListener = listener(simpleRoot, "CostUnlock");
		simpleDirectTapUnlockEventListener = listener(simpleRoot, "DirectUnlock");
		completePanelEventListener = listener(completeRoot, "Panel");
		completeProfessionIconEventListener = listener(completeRoot, "Profession");
		completeAddStaminaBtnEventListener = listener(completeRoot, "AddStaminaBtn");
		completeCostTapUnlockEventListener = listener(completeRoot, "CostUnlock");
		completeDirectTapUnlockEventListener = listener(completeRoot, "DirectUnlock");
		functionBtnEventListener = listener(completeRoot, "FunctionBtn");
		equipBtnEventListener = listener(completeRoot, "EquipBtn");
		// The function button's label is the first TextMeshEx under that button, used later by
		// setFunctionBtnText.
		if (functionBtnEventListener != null)
			functionBtnText = functionBtnEventListener.GetComponentInChildren<TextMeshEx>();
	}

	public People getPeople()
	{
		return people;
	}

	public Type getType()
	{
		return type;
	}

	public float getDisplayWidth()
	{
		return type == Type.Simple ? simpleWidth : completeWidth;
	}

	public void setType(Type type)
	{
		this.type = type;
		if (simpleRoot != null)
			simpleRoot.gameObject.SetActive(type == Type.Simple);
		if (completeRoot != null)
			completeRoot.gameObject.SetActive(type == Type.Complete);
		updateInfo();
	}

	public void setDataType(DataType dataType)
	{
		this.dataType = dataType;
		updateInfo();
	}

	public void setPeople(People people)
	{
		this.people = people;
		// A null person makes the card an Empty place, replacing any unlock data type set before.
		dataType = people != null ? DataType.People : DataType.Empty;
		// The old figure is destroyed before a new one is made, so a card holds at most one
		// figure.
		if (villager != null)
		{
			Destroy(villager.gameObject);
			villager = null;
		}
		if (people != null)
		{
			Transform prefab = Resources.Load<Transform>("People/People");
			if (prefab != null)
			{
				villager = Instantiate(prefab).GetComponent<Villager>();
				villager.transform.parent = transform;
				// Places the figure just below and in front of the card's center, as a child that
				// moves with the card.
				villager.transform.localPosition = new Vector3(0f, -0.6f, -0.1f);
				DatabaseManager dbm = DatabaseManager.getRuntime();
				villager.initialize(people, dbm.tribeInfo.country, true);
			}
		}
		updateInfo();
	}

	/// <summary>Shows what the card holds in its current form.</summary>
	public void updateInfo()
	{
		Transform root = type == Type.Simple ? simpleRoot : completeRoot;
		if (root == null)
			return;
		// Exactly one of the five state children ends up active, the one matching dataType.
		setChildActive(root, "PeopleInfo", dataType == DataType.People);
		setChildActive(root, "Empty", dataType == DataType.Empty);
		setChildActive(root, "CostUnlock", dataType == DataType.CostUnlock);
		setChildActive(root, "DirectUnlock", dataType == DataType.DirectUnlock);
		setChildActive(root, "NextUnlock", dataType == DataType.NextUnlock);
		// The figure shows only while the card holds a person and villagerShown is true.
		if (villager != null)
			villager.gameObject.SetActive(dataType == DataType.People && villagerShown);
		// Empty and locked places need no texts and stop here.
		if (people == null || dataType != DataType.People)
			return;

		DatabaseManager dbm = DatabaseManager.getRuntime();
		setText(root, "PeopleInfo/Name", people.nickname);
		// Shows the current and maximum stamina, e.g. 7 of 10 as "7/10".
		setText(root, "PeopleInfo/Stamina", people.stamina + "/" + people.maxStamina);
		// The Simple form is given only the name and stamina; the profession and the four stats,
		// computed through People, go to the Complete form.
		if (type == Type.Complete)
		{
			setText(root, "PeopleInfo/Profession", dbm.localeString("profession", people.profession.ToString(), "name"));
			setText(root, "PeopleInfo/HP", people.hp.ToString());
			setText(root, "PeopleInfo/DPS", people.dps.ToString());
			setText(root, "PeopleInfo/Productivity", people.productivity.ToString());
			setText(root, "PeopleInfo/Luck", people.luck.ToString());
		}
	}

	static void setChildActive(Transform root, string path, bool active)
	{
		Transform t = root.Find(path);
		if (t != null)
			t.gameObject.SetActive(active);
	}

	static void setText(Transform root, string path, string text)
	{
		Transform t = root.Find(path);
		if (t == null)
			return;
		TextMeshEx label = t.GetComponent<TextMeshEx>();
		if (label != null)
			label.setText(text);
	}

	/// <summary>What unlocking the place needs against what the tribe has; unaffordable amounts are shown in red.</summary>
	public void setUnlockInfo(int requiredTribalLv, int wood, int requiredWood, int stone, int requiredStone, int soulgemCost)
	{
		DatabaseManager dbm = DatabaseManager.getRuntime();
		// Both forms are written, so a later setType shows the same numbers without calling this
		// again.
		foreach (Transform root in new Transform[] { simpleRoot, completeRoot })
		{
			if (root == null)
				continue;
			setText(root, "NextUnlock/Level", dbm.localeStringWithValue(requiredTribalLv, "dialogs", "unlockAtLevel"));
			setText(root, "CostUnlock/Wood", requiredWood.ToString());
			setText(root, "CostUnlock/Stone", requiredStone.ToString());
			setText(root, "DirectUnlock/Soulgem", soulgemCost.ToString());
			// Wood 80 against requiredWood 100 turns the text red; at 100 or more it takes the
			// wood currency color.
			colorText(root, "CostUnlock/Wood", wood >= requiredWood ? dbm.getCurrencyColor(DatabaseManager.ItemType.wood) : Color.red);
			colorText(root, "CostUnlock/Stone", stone >= requiredStone ? dbm.getCurrencyColor(DatabaseManager.ItemType.stone) : Color.red);
		}
	}

	static void colorText(Transform root, string path, Color color)
	{
		Transform t = root.Find(path);
		if (t != null && t.GetComponent<TextMeshEx>() != null)
			t.GetComponent<TextMeshEx>().color = color;
	}

	/// <summary>
	/// Turns off both the UIButton and the Collider2D on the listener's object; either one may be
	/// absent and is then skipped, as is a null listener.
	/// </summary>
	static void setButtonEnabled(UIEventListener l, bool enabled)
	{
		if (l == null)
			return;
		UIButton button = l.GetComponent<UIButton>();
		if (button != null)
			button.enabled = enabled;
		Collider2D c = l.GetComponent<Collider2D>();
		if (c != null)
			c.enabled = enabled;
	}

	/// <summary>
	/// The Simple and Complete forms each have their own stamina button, so both are switched
	/// together.
	/// </summary>
	public void setAddStaminaBtnEnabled(bool enabled)
	{
		setButtonEnabled(simpleAddStaminaBtnEventListener, enabled);
		setButtonEnabled(completeAddStaminaBtnEventListener, enabled);
	}

	public void setEquipBtnEnabled(bool enabled)
	{
		setButtonEnabled(equipBtnEventListener, enabled);
	}

	public void setFunctionBtnEnabled(bool enabled)
	{
		setButtonEnabled(functionBtnEventListener, enabled);
	}

	public void setFunctionBtnText(string text)
	{
		if (functionBtnText != null)
			functionBtnText.setText(text);
	}

	/// <summary>
	/// The figure reappears only if the card currently holds a person; otherwise the flag waits for
	/// a later setPeople or updateInfo.
	/// </summary>
	public void showVillager()
	{
		villagerShown = true;
		if (villager != null)
			villager.gameObject.SetActive(dataType == DataType.People);
	}

	public void hideVillager()
	{
		villagerShown = false;
		if (villager != null)
			villager.gameObject.SetActive(false);
	}
}
