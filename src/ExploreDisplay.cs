using System.Collections;
using UnityEngine;

/// <summary>
/// One exploration zone in the watchtower dialog: its name and level, and either the explore
/// button (or, once the zone has its level's exp, the level-up button) or the dino out exploring
/// with the time left, its speed-up button, and its end button once the time is up. In observe
/// mode (looking at the zones only) the buttons are hidden.
/// </summary>
public class ExploreDisplay : UIIcon
{
	public TextMeshEx nameText;
	public TextMeshEx levelText;
	public TextMeshEx timeText;
	public UIButton exploreBtn;
	public UIButton endBtn;
	public UIButton speedUpBtn;
	public UIButton levelUpBtn;
	public Transform dinoAnchor;
	public bool isObserved;
	public Discovery discovery { get; private set; }
	WatchtowerDialog watchtowerDialog;
	ZooManager zooManager;
	DatabaseManager dbManager;
	GameObject dinoObj;
	int shownDinoID = -1;

	public void initialize(WatchtowerDialog watchtowerDialog, Discovery discovery, ZooManager zooManager)
	{
		this.watchtowerDialog = watchtowerDialog;
		this.discovery = discovery;
		this.zooManager = zooManager;
		dbManager = DatabaseManager.getRuntime();
		if (exploreBtn != null)
		{
			UIEventListener listener = exploreBtn.GetComponent<UIEventListener>();
			if (listener != null)
				listener.OnTapDelegateList += onExploreBtnPressed;
		}
		HouseDialogs houseDialogs = WindowManager.getRuntime().houseDialogs;
		wire(endBtn, houseDialogs.endExplore);
		wire(speedUpBtn, houseDialogs.speedUpExplore);
		wire(levelUpBtn, houseDialogs.upDiscoveryLv);
	}

	/// <summary>A tap on the button makes this the dialog's zone and turns the trigger on.</summary>
	void wire(UIButton button, CoroutineUtility.Trigger trigger)
	{
		button.GetComponent<UIEventListener>().OnTapDelegateList += go => {
			if (isObserved)
				return;
			watchtowerDialog.curExploreDisplay = this;
			trigger.turnOn();
		};
	}

	void onExploreBtnPressed(GameObject go)
	{
		if (isObserved || discovery.isExploring)
			return;
		StartCoroutine(watchtowerDialog.exploreBtnPressed(this));
	}

	public long exploreEndTime
	{
		get
		{
			DiscoveryStaticInfoObject setting = getSetting();
			return setting == null ? discovery.startTime : discovery.startTime + setting.exploreTime;
		}
	}

	public DiscoveryStaticInfoObject getSetting()
	{
		System.Collections.Generic.Dictionary<int, DiscoveryStaticInfoObject> levels;
		DiscoveryStaticInfoObject setting;
		if (dbManager.discoverStaticInfoObject.TryGetValue(discovery.id, out levels) && levels.TryGetValue(discovery.level, out setting))
			return setting;
		return null;
	}

	public void updateInfo()
	{
		if (nameText != null)
			nameText.setText(dbManager.localeString("dialogs", "watchTower", "zone" + discovery.id));
		if (levelText != null)
			levelText.setText("LV" + discovery.level);
		DiscoveryStaticInfoObject setting = getSetting();
		bool full = setting != null && discovery.exp >= setting.exp && dbManager.discoverStaticInfoObject[discovery.id].ContainsKey(discovery.level + 1);
		exploreBtn.showIf(!isObserved && !discovery.isExploring && !full);
		levelUpBtn.showIf(!isObserved && !discovery.isExploring && full);
		updateTime();
	}

	void updateTime()
	{
		long left = exploreEndTime - DatabaseManager.now;
		speedUpBtn.showIf(!isObserved && discovery.isExploring && left > 0);
		endBtn.showIf(!isObserved && discovery.isExploring && left <= 0);
		if (!discovery.isExploring)
		{
			timeText.setText(string.Empty);
			return;
		}
		timeText.setText(left > 0 ? UILabel.getTimeCostString(left, "HMS") : dbManager.localeString("dialogs", "watchTower", "done"));
	}

	/// <summary>Shows the dino out exploring the zone (removes the old one when it changed).</summary>
	public IEnumerator instantiateDino()
	{
		if (shownDinoID == discovery.dinoID && (dinoObj != null || discovery.dinoID < 0))
			yield break;
		if (dinoObj != null)
			Destroy(dinoObj);
		dinoObj = null;
		shownDinoID = discovery.dinoID;
		if (!discovery.isExploring)
			yield break;
		DinoDynamicInfoObject dino = dbManager.tribeInfo.dinos.Find(x => x.id == discovery.dinoID);
		if (dino == null)
			yield break;
		Transform anchor = dinoAnchor != null ? dinoAnchor : transform;
		yield return StartCoroutine(AssetBundleResources.createDinoObject(dino.curSkin.ToString("00000"), anchor.position, Quaternion.identity, x => dinoObj = x));
		if (dinoObj != null)
			dinoObj.transform.parent = anchor;
	}

	/// <summary>Showing the zone shows its button too; updateInfo hides it again while a dino is out.</summary>
	public override void show()
	{
		base.show();
		if (discovery != null)
			updateInfo();
	}

	void Update()
	{
		if (discovery != null && !isHiding())
			updateTime();
	}
}
