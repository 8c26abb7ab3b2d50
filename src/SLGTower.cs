using System.Collections;
using UnityEngine;

/// <summary>
/// The village-view layer over one Tower: the coin harvest bubble, the bar with the number of
/// people living there, the damage info, the new-space hint and the construction look. Coins grow
/// from profitStartTime at the speed the residents give (changeProfitSpeed banks them); tapping the bubble
/// harvests them, tapping the house opens its edit dialog.
/// </summary>
public class SLGTower : MonoBehaviour
{
	/// <summary>Coins per hour that one point of a resident's productivity yields.</summary>
	public const float coinsPerProductivityHour = 1f;
	/// <summary>The bubble shows once at least this many coins wait.</summary>
	public const int harvestBubbleThreshold = 1;

	private DatabaseManager dbManager;
	private WindowManager windowManager;

	public Transform harvestBubble;
	public TextMeshEx peopleNumberLabel;
	public Transform peopleNumberBar;
	public HealthBar damagedInfoBar;
	public Transform newSpaceHint;
	public Transform constructionLook;

	public Tower tower { get; private set; }

	private bool harvestUIShown = true;
	private bool harvesting;
	/// <summary>Set once the construction is being finished, so it is finished only once.</summary>
	private bool finishing;

	public void initialize(Tower tower)
	{
		this.tower = tower;
		dbManager = DatabaseManager.getRuntime();
		windowManager = WindowManager.getRuntime();
		transform.parent = tower.transform;

		if (harvestBubble == null) harvestBubble = transform.Find("HarvestCoinBubble");
		if (peopleNumberBar == null) peopleNumberBar = transform.Find("PeopleNumberBar");
		if (peopleNumberLabel == null && peopleNumberBar != null) peopleNumberLabel = peopleNumberBar.GetComponentInChildren<TextMeshEx>();
		if (damagedInfoBar == null)
		{
			Transform t = transform.Find("DamagedInfo");
			if (t != null) damagedInfoBar = t.GetComponent<HealthBar>();
		}
		if (newSpaceHint == null) newSpaceHint = transform.Find("NewSpaceHint");
		if (constructionLook == null) constructionLook = transform.Find("Construction");

		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null)
		{
			listener.OnTapDelegateList += openTowerEditDlg;
			listener.OnPressEndDelegateList += openTowerEditDlg;
		}
		if (harvestBubble != null)
		{
			UIEventListener bubble = harvestBubble.GetComponent<UIEventListener>();
			if (bubble != null)
			{
				bubble.OnTapDelegateList += onHarvestBubble;
				bubble.OnPressEndDelegateList += onHarvestBubble;
			}
		}
		if (damagedInfoBar != null)
			damagedInfoBar.initialize(Tower.getStatusDown(tower.dynamicData, dbManager));

		setActive(constructionLook, tower.isInConstruction);
		bool hint;
		setActive(newSpaceHint, dbManager.houseNewSpaceUnlockHint.TryGetValue(tower.id, out hint) && hint);
		updateHarvestUI();
		showPeopleNumberBar();
	}

	void Update()
	{
		if (tower != null && harvestUIShown)
			updateHarvestUI();
		// A house whose building time has run out is finished once.
		if (tower != null && tower.isInConstruction && !finishing && getConstructionTimeLeft() <= 0)
		{
			finishing = true;
			GameObject.Find("Managers").GetComponent<SLGHouseManager>().finishBuilding(this);
		}
	}

	/// <summary>Milliseconds until the house being built is done: from profitStartTime, its level's build time.</summary>
	public long getConstructionTimeLeft()
	{
		HouseStaticInfoObject s = tower.staticData;
		long buildTime = s != null ? s.buildTime : 0;
		return tower.profitStartTime + buildTime - DatabaseManager.now;
	}

	static void setActive(Transform t, bool active)
	{
		if (t != null) t.gameObject.SetActive(active);
	}

	// ---- profit ----------------------------------------------------------------------

	/// <summary>
	/// Banks what was made so far at the speed the residents give now. Callers call it before a
	/// resident leaves or the level changes; the speed itself is read from the residents each time.
	/// </summary>
	public void changeProfitSpeed()
	{
		tower.profit = Mathf.FloorToInt(getCurrentProfit());
		tower.profitStartTime = DatabaseManager.now;
	}

	/// <summary>Coins per second that the residents give; a house being built makes nothing.</summary>
	public float profitSpeed
	{
		get
		{
			float perHour = 0f;
			if (!tower.isInConstruction)
			{
				foreach (int id in tower.peopleInHouse)
				{
					People p = dbManager.tribeInfo.people.Find(x => x.id == id);
					if (p != null)
						perHour += p.productivity * coinsPerProductivityHour;
				}
			}
			return perHour / 3600f;
		}
	}

	/// <summary>Coins waiting: those banked plus those made since profitStartTime.</summary>
	public float getCurrentProfit()
	{
		if (tower.isInConstruction || tower.profitStartTime <= 0)
			return tower.profit;
		float seconds = Mathf.Max(0f, (DatabaseManager.now - tower.profitStartTime) / 1000f);
		return tower.profit + profitSpeed * seconds;
	}

	void onHarvestBubble(GameObject go)
	{
		if (!harvesting)
			StartCoroutine(harvest());
	}

	/// <summary>Sends the whole coins, adds them to the tribe when the server agrees and restarts the count.</summary>
	IEnumerator harvest()
	{
		int coins = Mathf.FloorToInt(getCurrentProfit());
		if (coins < harvestBubbleThreshold)
			yield break;
		harvesting = true;
		ResponseType result = null;
		yield return StartCoroutine(DBCharvestCoinExt.harvestCoin(dbManager, tower.id, coins, r => result = r));
		if (result != null && result.isSuccess)
		{
			dbManager.tribeInfo.coin += coins;
			tower.profit = 0;
			tower.profitStartTime = DatabaseManager.now;
			dbManager.updateMemberData();
		}
		harvesting = false;
		updateHarvestUI();
	}

	// ---- UI ------------------------------------------------------------------------

	/// <summary>A house being built offers to finish it with soul gems; otherwise its edit dialog opens.</summary>
	public void openTowerEditDlg(GameObject go)
	{
		if (tower.isInConstruction)
		{
			if (!finishing)
				StartCoroutine(askSpeedUp());
			return;
		}
		windowManager.open("houseDialogs", tower);
	}

	IEnumerator askSpeedUp()
	{
		SLGHouseManager slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
		int cost = slgHouseManager.getSpeedupBuildingCost(tower);
		if (dbManager.tribeInfo.soulGem < cost)
		{
			yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughSoulgem")));
			yield break;
		}
		int ok = -1;
		yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "tower", "speedUpConstruction"), cost, x => ok = x));
		if (ok != 1 || !tower.isInConstruction || finishing)
			yield break;
		finishing = true;
		yield return StartCoroutine(slgHouseManager.speedUpBuilding(this));
	}

	public void updateHarvestUI()
	{
		setActive(harvestBubble, harvestUIShown && !tower.isInConstruction && getCurrentProfit() >= harvestBubbleThreshold);
	}

	public void showHarvestUI()
	{
		harvestUIShown = true;
		updateHarvestUI();
	}

	public void hideHarvestUI()
	{
		harvestUIShown = false;
		setActive(harvestBubble, false);
	}

	public void showPeopleNumberBar()
	{
		if (tower.isInConstruction)
			return;
		if (peopleNumberLabel != null)
			peopleNumberLabel.setText(tower.peopleInHouse.Count + "/" + tower.maxCapacity);
		setActive(peopleNumberBar, true);
	}

	public void hidePeopleNumberBar()
	{
		setActive(peopleNumberBar, false);
	}

	/// <summary>Shown only while the tower is damaged.</summary>
	public void showDamagedInfoUI()
	{
		if (damagedInfoBar == null)
			return;
		bool damaged = Tower.getDamagedLevel(tower.dynamicData, dbManager) > 0;
		damagedInfoBar.gameObject.SetActive(damaged);
		if (damaged)
			damagedInfoBar.setHPimmed(Tower.getStatusDown(tower.dynamicData, dbManager));
	}

	public void hideDamagedInfoUI()
	{
		if (damagedInfoBar != null)
			damagedInfoBar.gameObject.SetActive(false);
	}

	public void showNewSpaceHint()
	{
		setActive(newSpaceHint, true);
	}

	public void hideNewSpaceHint()
	{
		setActive(newSpaceHint, false);
	}

	/// <summary>Takes the construction look away and shows the finished house's UI.</summary>
	public void finishConstructionAnim()
	{
		setActive(constructionLook, false);
		if (tower.avatar != null)
			tower.avatar.gameObject.SetActive(true);
		changeProfitSpeed();
		updateHarvestUI();
	}
}
