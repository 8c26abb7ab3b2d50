using UnityEngine;
using System.Collections;

/// <summary>
/// The villager list under MenuDialogs: every villager of the tribe in a horizontal scroll
/// (PeopleListScrollAdder, "ScrollField"), sorted by the option of the sort button (0 profession,
/// 1 rank, 2 stamina). A villager's buttons refill its stamina, go to its house or ask MenuDialogs
/// for its status (detailPeople); the profession icon shows the profession's info bubble.
/// </summary>
public class PeopleListDialog : UIDialog
{
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;
	private PeopleListScrollAdder scrollAdder;

	public UIButton sortButton;
	public UIIcon professionInfo;
	public TextMeshEx professionInfoLabel;

	public int sortingOption = 0;
	/// <summary>The villager whose status MenuDialogs is to show; null for none.</summary>
	public People detailPeople;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();
		scrollAdder = transform.Find("ScrollField").GetComponent<PeopleListScrollAdder>();
		scrollAdder.initializingAdder();

		UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += menuDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		Transform back = transform.Find("ButtonBack");
		if (back != null) {
			listener = back.GetComponent<UIEventListener>();
			listener.OnTapDelegateList += menuDialogs.back.turnOn;
			listener.OnPressEndDelegateList += menuDialogs.back.turnOn;
		}
		if (sortButton != null) {
			listener = sortButton.GetComponent<UIEventListener>();
			listener.OnTapDelegateList += onSortBtnPressed;
			listener.OnPressEndDelegateList += onSortBtnPressed;
		}
		listener = GetComponent<UIEventListener>();
		if (listener != null) {
			listener.OnTouchStartDelegateList += hideProfessionInfo;
		}
		hide();
	}

	public void open(bool animated)
	{
		detailPeople = null;
		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	public void updateInfo()
	{
		if (sortButton != null) {
			sortButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "peopleList", "sort" + sortingOption));
		}
		scrollAdder.updateInfo();
	}

	public override void show()
	{
		base.show();
		updateInfo();
		if (professionInfo != null) {
			professionInfo.hide();
		}
	}

	public void close()
	{
		hide();
	}

	public void onSortBtnPressed(GameObject go)
	{
		sortingOption = (sortingOption + 1) % 3;
		updateInfo();
	}

	People find(int peopleId)
	{
		return dbManager.tribeInfo.people.Find(x => x.id == peopleId);
	}

	public void onDetailBtnPressed(int peopleId)
	{
		detailPeople = find(peopleId);
	}

	public void onRefillStamina(int peopleId)
	{
		People people = find(peopleId);
		if (people != null) {
			StartCoroutine(refillStamina(people));
		}
	}

	IEnumerator refillStamina(People people)
	{
		int ok = -1;
		yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "peopleList", "refillConfirm"), dbManager.peopleFullStaminaHoneyCost), x => { ok = x; }));
		if (ok != YesNoDialog.yes) {
			yield break;
		}
		yield return StartCoroutine(dbManager.refillStamina(people));
		updateInfo();
	}

	/// <summary>Leaves the menu and moves the camera to the villager walking in the village.</summary>
	public void onToHouseBtnPressed(int peopleId)
	{
		People people = find(peopleId);
		Villager figure = people == null ? null : walkingFigure(people);
		if (figure == null) {
			return;
		}
		menuDialogs.exit.turnOn();
		CameraControl.getRuntime().moveTo(figure.transform.position);
	}

	/// <summary>The villager's figure in the village (not one on a card); null while none walks there.</summary>
	static Villager walkingFigure(People people)
	{
		if (people.villager != null) {
			return people.villager;
		}
		foreach (Villager v in FindObjectsOfType<Villager>()) {
			if (!v.isForUI && v.data != null && v.data.id == people.id) {
				return v;
			}
		}
		return null;
	}

	public void showProfessionInfo(People.Profession profession, Vector3 position)
	{
		if (professionInfo == null) {
			return;
		}
		professionInfoLabel.setText(dbManager.localeString("dialogs", "peopleList", "profession", profession.ToString()));
		professionInfo.transform.position = position + new Vector3(0f, 0.8f, -0.5f);
		professionInfo.show();
	}

	public void hideProfessionInfo(GameObject go)
	{
		if (professionInfo != null) {
			professionInfo.hide();
		}
	}
}
