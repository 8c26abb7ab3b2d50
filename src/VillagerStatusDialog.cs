using System.Collections;
using UnityEngine;

/// <summary>
/// The status window of one villager: name, profession, level and stamina, and the three
/// equipment slots (VillagerEquipmentSlotControl). The equipment as it was when the window opened
/// is kept in equipBackup, so the slots can show what changed. Gear can be changed only while the
/// villager is not busy (Normal).
/// </summary>
public class VillagerStatusDialog : UIDialog
{
	public enum PeopleStatusType
	{
		Normal,
		Working,
		Healing,
		Fighting
	}

	public People people { get; private set; }
	public int[] equipBackup { get; private set; }
	public PeopleStatusType peopleStatus { get; private set; }

	private DatabaseManager dbManager;
	private VillagerEquipmentSlotControl slotControl;
	private TextMeshEx nameLabel;
	private TextMeshEx infoLabel;
	private bool closing;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		slotControl = transform.Find("EquipmentSlots").GetComponent<VillagerEquipmentSlotControl>();
		slotControl.initialize(this);
		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		infoLabel = transform.Find("Info").GetComponent<TextMeshEx>();
		UIEventListener l = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		l.OnTapDelegateList += close;
		l.OnPressEndDelegateList += close;
		hide();
	}

	/// <summary>Shows a villager and runs until the window is closed.</summary>
	public IEnumerator open(People people)
	{
		this.people = people;
		equipBackup = (int[])people.equipments.Clone();
		peopleStatus = statusOf(people);
		closing = false;
		show();
		updateInfo();
		gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
		while (!closing)
			yield return null;
		hide();
	}

	PeopleStatusType statusOf(People p)
	{
		TribalInfoObject tribe = dbManager.tribeInfo;
		if (tribe.isHealingSomeone(p.id))
			return PeopleStatusType.Healing;
		foreach (ProduceData d in tribe.produceDataList.Values)
		{
			if (d.peopleID == p.id)
				return PeopleStatusType.Working;
		}
		foreach (DinoDynamicInfoObject d in tribe.dinos)
		{
			if (d.equipPeopleIds.Contains(p.id))
				return PeopleStatusType.Fighting;
		}
		return PeopleStatusType.Normal;
	}

	public void updateInfo()
	{
		if (people == null)
			return;
		nameLabel.setText(people.nickname);
		infoLabel.setText(dbManager.localeString("dialogs", "villagerStatus", peopleStatus.ToString()));
		slotControl.SendMessage("updateInfo", SendMessageOptions.DontRequireReceiver);
	}

	void close(GameObject go)
	{
		closing = true;
	}
}
