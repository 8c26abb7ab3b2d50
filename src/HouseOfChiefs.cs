using UnityEngine;

/// <summary>
/// The house of chiefs, where tribes lend each other dinos. Until the tribe has finished the
/// construction missions it stands as its building site (HOCconstruction); createAt picks the
/// right one. Tapping it opens the house of chiefs dialog.
/// </summary>
public class HouseOfChiefs : MonoBehaviour
{
	public const string prefabPath = "Houses/HouseOfChiefs";

	protected DatabaseManager dbManager;
	protected WindowManager windowManager;
	protected TribalManager tribalManager;

	/// <summary>
	/// The finished house once the construction missions are all done, otherwise the building site.
	/// </summary>
	public static HouseOfChiefs createAt(Vector3 position)
	{
		DatabaseManager dbm = DatabaseManager.getRuntime();
		bool built = dbm.missionCenter.isHOCconstructionCompleted();
		string path = built ? prefabPath : HOCconstruction.prefabPath;
		Transform instance = Instantiate(Resources.Load<Transform>(path), position, Quaternion.identity);
		HouseOfChiefs hoc = built ? instance.GetComponent<HouseOfChiefs>() : instance.GetComponent<HOCconstruction>();
		if (hoc == null)
			hoc = built ? instance.gameObject.AddComponent<HouseOfChiefs>() : instance.gameObject.AddComponent<HOCconstruction>();
		return hoc;
	}

	public virtual void initialize(TribalManager tribalManager)
	{
		this.tribalManager = tribalManager;
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		UIGeneralHouse house = GetComponent<UIGeneralHouse>();
		if (house != null)
			house.initialize(onTap);
	}

	protected virtual void onTap()
	{
		windowManager.open("menuDialogs", MenuDialogs.MenuDialogEntry.houseOfChiefs);
	}
}
