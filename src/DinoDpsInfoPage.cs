/*
 * Builds a breakdown of one dino's attack value and shows it on a panel. The base value is
 * interpolated between the static base and max attack by level. Soul-level, rune and skin amounts
 * are then added to it. Blessing and band bonuses are each applied as a multiplier on that same
 * subtotal. initialize must run first: it fetches the database manager, sets the localized row
 * names, wires the close button and hides the panel. show stores the dino's dynamic record, looks
 * up its static settings, recomputes every label and then shows the panel.
 */
using UnityEngine;

public class DinoDpsInfoPage : UIIcon
{
  private DatabaseManager dbManager;
  // components
  [Header("---- Components -----------------------------------")]
  public UIButton closeBtn;

  public TextMeshEx titleLabel;
  public TextMeshEx baseDpsNameLabel;
  public UILabel baseDpsLabel;
  public TextMeshEx soulLvNameLabel;
  public UILabel soulLvLabel;
  public TextMeshEx runeNameLabel;
  public UILabel runeLabel;
  public TextMeshEx skinNameLabel;
  public UILabel skinLabel;
  public TextMeshEx blessingNameLabel;
  public UILabel blessingLabel;
  public TextMeshEx bandNameLabel;
  public UILabel bandLabel;
  public TextMeshEx totalNameLabel;
  public UILabel totalLabel;
  DinoDynamicInfoObject dynamicData;
  DinoStaticInfoObject staticData;
  // Use this for initialization
  public void initialize()
  {
    dbManager = DatabaseManager.getRuntime();

    titleLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","dpsDetail","title"}));
    baseDpsNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","dpsDetail","base"}));
    soulLvNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","soulLv"}));
    runeNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","rune"}));
    skinNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","skin"}));
    blessingNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","blessings"}));
    bandNameLabel.setText(dbManager.localeString(new object[]{"dialogs","dinoInfo","band"}));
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
    // Tap and press-end both route to the hide(GameObject) overload, which matches the delegate
    // signature and calls the parameterless hide.
    _listener.OnTapDelegateList += hide;
    _listener.OnPressEndDelegateList += hide;

    // The panel starts hidden until show is called with a dino.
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
    // Linear interpolation by level: it gives baseATK at level 1 and maxATK at maxLevel. For
    // example, baseATK 100, maxATK 500, maxLevel 11 and level 6 give 100 + 400 * (5 / 10) = 300.
    var baseDps = staticData.baseATK + (staticData.maxATK - staticData.baseATK)
      * ((dynamicData.level - 1.0f) / (staticData.maxLevel - 1.0f));
    baseDpsLabel.text = baseDps.ToString("0");
    // soul level
    var soulLvDps = baseDps * Dino.soulLevelBonusRate * dynamicData.soulLevel;
    soulLvLabel.text = '+' + soulLvDps.ToString("0");
    // rune
    var runeDps = 0.0f;
    for (int i = 0; i < dynamicData.runeID.Count; ++i)
    {
      // Negative rune IDs are skipped and never looked up in itemSettings.
      if (dynamicData.runeID[i] < 0) continue;
      var itemType = dbManager.itemSettings[dynamicData.runeID[i]].type;
      // Only runes of type DinoAtk add their parameter, as a flat amount. Other rune types
      // contribute nothing to this row.
      if (itemType == (int)EquipmentType.DinoAtk)
        runeDps += dbManager.itemSettings[dynamicData.runeID[i]].parameter;
    }
    runeLabel.text = '+' + runeDps.ToString("0");
    // skin
    var skinDps = DinoSkinStaticInfoObject.getSkillsEffect(dynamicData, dbManager, 0, DinoSkinSkillType.ATK);
    skinLabel.text = '+' + skinDps.ToString("0");
    // total
    var totalBeforeBlessings = baseDps + soulLvDps + runeDps + skinDps;
    // blessings
    var blessingParam = TribalInfoObject.getBlessingParameter(dbManager.tribeInfo,
                                                              dbManager,
                                                              DatabaseManager.BlessingEffect.dinoAtk,
                                                              0, 0.0f);
    // Blessing and band both multiply the same pre-bonus subtotal, so they do not compound. For
    // example, subtotal 400 with blessing 0.1 and band 0.05 gives 40 + 20, for a total of 460.
    var blessingDps = blessingParam * totalBeforeBlessings;
    blessingLabel.text = '+' + blessingDps.ToString("0");
    // band
    var bandParam = GuildStaticSkillInfoObject.getGuildStaticSkillInfo(GuildSkillList.DinoAtk,
                                                                       dbManager,
                                                                       dbManager.guildSummary).effect;
    var bandDps = bandParam * totalBeforeBlessings;
    bandLabel.text = '+' + bandDps.ToString("0");
    // The variable is reused to hold the final total. The total is floored, while each row's "0"
    // format rounds to nearest, so the rows can differ from the total by rounding.
    totalBeforeBlessings = Mathf.Floor(totalBeforeBlessings + blessingDps + bandDps);
    totalLabel.text = totalBeforeBlessings.ToString("0");
  }

  /// <summary>
  /// Adapter whose signature matches the event listener delegate; it ignores the sender.
  /// </summary>
  public void hide(GameObject go)
  {
    hide();
  }
}
