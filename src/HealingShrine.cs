using UnityEngine;

/// <summary>
/// The healing shrine, where hurt villagers recover. Tapping it opens its dialog through
/// HouseDialogs, which tells the shrine apart by its type.
/// </summary>
public class HealingShrine : MonoBehaviour
{
	void Start()
	{
		UIGeneralHouse house = GetComponent<UIGeneralHouse>();
		if (house != null)
			house.initialize(open);
	}

	public void open()
	{
		WindowManager.getRuntime().open("houseDialogs", this);
	}
}
