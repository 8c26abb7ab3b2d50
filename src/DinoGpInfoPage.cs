/*
 * Breaks a dino's growth points into weighted parts: star level, level, soul level, rune levels
 * and the soul levels of equipped dinos. The total shown comes from the dynamic record's
 * getGrowthPoint, not from summing these rows. initialize must run first: it sets the localized
 * names, wires the close button and hides the panel. show stores the dino, looks up its static
 * settings, refreshes the labels and shows the panel.
 */
using UnityEngine;

public class DinoGpInfoPage : UIIcon
{
  private DatabaseManager dbManager;
  // components
  [Header("---- Components -----------------------------------")]
  public UIButton closeBtn;

  public TextMeshEx titleLabel;
  public TextMeshEx starLvNameLabel;
  public UILabel starLvLabel;
  public TextMeshEx levelNameLabel;
  public UILabel levelLabel;
  public TextMeshEx soulLvNameLabel;
  public UILabel soulLvLabel;
  public TextMeshEx runeLvNameLabel;
  public UILabel runeLvLabel;
  public TextMeshEx equipSoulLvNameLabel;
  public UILabel equipSoulLvLabel;
  public TextMeshEx totalNameLabel;
  public UILabel totalLabel;
  DinoDynamicInfoObject dynamicData;
  DinoStaticInfoObject staticData;
  // Use this for initialization
  public void initialize()
  {
    dbManager = DatabaseManager.getRuntime();

    titleLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","gpDetail","title"}));
    starLvNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","gpDetail","starLv"}));
    levelNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","gpDetail","level"}));
    soulLvNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","gpDetail","soulLv"}));
    runeLvNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","gpDetail","runeLv"}));
    equipSoulLvNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","gpDetail","equipSoulLv"}));
    totalNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","total"}));

    // Registers the listener's static block handlers for each gesture type on the panel's own
    // listener.
    UIEventListener _listener = GetComponent<UIEventListener>();
    _listener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
    _listener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
    _listener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
    _listener.OnTapDelegateList += UIEventListener.blockTapEvent;
    _listener.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
    _listener.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;

    _listener = closeBtn.GetComponent<UIEventListener>();
    // Tap and press-end both route to the hide(GameObject) adapter.
    _listener.OnTapDelegateList += hide;
    _listener.OnPressEndDelegateList += hide;

    hide();
  }
  public void show(DinoDynamicInfoObject dinoInfo)
  {
    dynamicData = dinoInfo;
    staticData = dbManager.dinoSettings[dinoInfo.staticDataID];
    updateInfo();
    base.show();
  }
  void updateInfo()
  {
    // Each row is the stat times its weight from the database manager. For example, 4 stars with a
    // weight of 100 show 400.
    starLvLabel.text = (staticData.starLevel * dbManager.dinoGrowthValueStarLevelWeight).ToString();
    levelLabel.text = (dynamicData.level * dbManager.dinoGrowthValueDinoLevelWeight).ToString();
    soulLvLabel.text = (dynamicData.soulLevel * dbManager.dinoGrowthValueSoulLevelWeight).ToString();
    var runeGrowthPoint = 0;
    for (int i = 0; i < dynamicData.runeID.Count; i++)
    {
      // Only positive rune IDs count, so an ID of 0 or below adds nothing and is never looked up.
      if (dynamicData.runeID[i] > 0)
        runeGrowthPoint += dbManager.itemSettings[dynamicData.runeID[i]].level
                            * dbManager.dinoGrowthValueRuneLevelWeight;
    }
    runeLvLabel.text = runeGrowthPoint.ToString();
    var growthPointFromEquipingDinoPoint = 0;
    for (int i = 0; i < dynamicData.equipDinoIds.Count; i++)
    {
      if (dynamicData.equipDinoIds[i] > 0)
      {
        // Equipped dinos are found by ID in the tribe list, and any not found are skipped. For
        // example, soul levels 2 and 3 with a weight of 10 give 50.
        var equipedDino = dbManager.tribeInfo.dinos.Find(x => x.id == dynamicData.equipDinoIds[i]);
        if (equipedDino != null)
          growthPointFromEquipingDinoPoint += equipedDino.soulLevel
                                              * dbManager.dinoGrowthValueEquipSoulLevelWeight;
      }
    }
    equipSoulLvLabel.text = growthPointFromEquipingDinoPoint.ToString();

    // The total is taken from getGrowthPoint with the tribe info.
    totalLabel.text = dynamicData.getGrowthPoint(dbManager.tribeInfo).ToString();
  }

  /// <summary>
  /// Adapter whose signature matches the event listener delegate; it ignores the sender.
  /// </summary>
  public void hide(GameObject go)
  {
    hide();
  }
}
