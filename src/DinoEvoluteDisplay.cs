/*
 * One card in the evolution scroll, comparing a dino before (B fields) and after (A fields) one
 * evolution step. initialize looks up child components by path and must run before setInfo; the
 * confirm button triggers DinoDialogs.confirmEvolute. setInfo fills both columns from the same
 * dynamic record with different static data. It then checks the relic requirements for the after
 * stage against the tribe backpack and lists the evo items. Confirm is enabled only when every
 * relic is sufficient and the card is the first page.
 */
using UnityEngine;

public class DinoEvoluteDisplay : UIIcon
{
  private DatabaseManager dbManager;

  private TextMeshEx dinoNameA;
  private TextMeshEx dinoNameB;
  private UILabel lvA;
  private UILabel lvB;
  private UILabel hpA;
  private UILabel hpB;
  private UILabel dpsA;
  private UILabel dpsB;
  private TextMeshEx soulLevelA;
  private TextMeshEx soulLevelB;
  private SpriteRenderer dinoIconA;
  private SpriteRenderer dinoIconB;
  private StarDisplay starsA;
  private StarDisplay starsB;
  private DinoAbilityDesc dinoAbilityA;
  private DinoAbilityDesc dinoAbilityB;
  /// <summary>
  /// Five fixed slots, matching the Require1–5, Own1–5 and Indicator1–5 children and the five relic
  /// types.
  /// </summary>
  private UILabel[] requirementLabels = new UILabel[5];
  private UILabel[] ownedLabels = new UILabel[5];
  private SpriteRenderer[] indicators = new SpriteRenderer[5];
  private Sprite indicatorYes;
  private Sprite indicatorNo;
  /// <summary>
  /// Public and not looked up in initialize, so its elements must be set before initialize runs.
  /// Its length drives both item loops.
  /// </summary>
  public ItemDisplay[] evoItems = new ItemDisplay[5];
  private UIButton confirmBtn;

  public void initialize(DinoDialogs dinoDialogs)
  {
    dbManager = DatabaseManager.getRuntime();

    dinoNameA = transform.Find("EvoInfo(After)/Name").GetComponent<TextMeshEx>();
    dinoNameB = transform.Find("EvoInfo(Before)/Name").GetComponent<TextMeshEx>();
    lvA = transform.Find("EvoInfo(After)/Level").GetComponent<UILabel>();
    lvB = transform.Find("EvoInfo(Before)/Level").GetComponent<UILabel>();
    hpA = transform.Find("EvoInfo(After)/HP").GetComponent<UILabel>();
    hpB = transform.Find("EvoInfo(Before)/HP").GetComponent<UILabel>();
    dpsA = transform.Find("EvoInfo(After)/DPS").GetComponent<UILabel>();
    dpsB = transform.Find("EvoInfo(Before)/DPS").GetComponent<UILabel>();
    soulLevelA = transform.Find("EvoInfo(After)/SoulLevel").GetComponent<TextMeshEx>();
    soulLevelB = transform.Find("EvoInfo(Before)/SoulLevel").GetComponent<TextMeshEx>();
    dinoIconA = transform.Find("EvoInfo(After)/DinoInfoIcon").GetComponent<SpriteRenderer>();
    dinoIconB = transform.Find("EvoInfo(Before)/DinoInfoIcon").GetComponent<SpriteRenderer>();
    dinoAbilityA = transform.Find("EvoInfo(After)/DinoSkillBoard").GetComponent<DinoAbilityDesc>();
    dinoAbilityA.initialize(false);
    dinoAbilityB = transform.Find("EvoInfo(Before)/DinoSkillBoard").GetComponent<DinoAbilityDesc>();
    dinoAbilityB.initialize(false);
    starsA = transform.Find("EvoInfo(After)/StarDisplay").GetComponent<StarDisplay>();
    starsB = transform.Find("EvoInfo(Before)/StarDisplay").GetComponent<StarDisplay>();

    for (int i = 0; i < 5; i++)
    {
      requirementLabels[i] = transform.Find("DinoEvoReq_BG/Require" + (i + 1).ToString()).GetComponent<UILabel>();
      ownedLabels[i] = transform.Find("DinoEvoReq_BG/Own" + (i + 1).ToString()).GetComponent<UILabel>();
      indicators[i] = transform.Find("DinoEvoReq_BG/Indicator" + (i + 1).ToString()).GetComponent<SpriteRenderer>();
    }
    // The yes and no sprites are taken from Indicator1 and Indicator2 as laid out before the first
    // setInfo, which later overwrites the indicator sprites.
    indicatorYes = indicators[0].sprite;
    indicatorNo = indicators[1].sprite;

    for (int i = 0; i < evoItems.Length; i++)
    {
      evoItems[i].initialize(true, false);
    }

    confirmBtn = transform.Find("Confirm").GetComponent<UIButton>();
    confirmBtn.transform.Find("Label").GetComponent<TextMeshEx>()
              .setText(dbManager.localeString(new object[]{"dialogs","evolute"}));
    var _listener = confirmBtn.GetComponent<UIEventListener>();
    _listener.OnTapDelegateList += dinoDialogs.confirmEvolute.turnOn;
    _listener.OnPressEndDelegateList += dinoDialogs.confirmEvolute.turnOn;
  }

  public void setInfo(DinoDynamicInfoObject dynamicData,
                      DinoStaticInfoObject beforeEvoluteDinoStaticData,
                      DinoStaticInfoObject afterEvoluteDinoStaticData,
                      bool firstpage)
  {
    // The check uses the default skin of the dino's current stage. If that skin is in use, each
    // column shows its own stage's default skin; otherwise both columns show the chosen skin.
    var useDefaultSkin =  dynamicData.curSkin == dbManager.dinoSettings[dynamicData.staticDataID].defaultSkinId;
    var skinId = useDefaultSkin ? beforeEvoluteDinoStaticData.defaultSkinId : dynamicData.curSkin;

    // The skin ID is zero-padded to five digits, so skin 42 loads "Dino/Icons/DinoInfo_No00042".
    dinoIconB.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + skinId.ToString("00000"));
    dinoNameB.setText(dbManager.localeString(new object[]{"dinos", beforeEvoluteDinoStaticData.id, "name"}));
    // The level carries over unchanged; the MAX suffix depends on each stage's own maxLevel.
    lvB.text = "LV:" + dynamicData.level + (dynamicData.level >= beforeEvoluteDinoStaticData.maxLevel? "(MAX)" : string.Empty);
    hpB.text = "HP:" + Dino.getMaxHP(dynamicData
      , beforeEvoluteDinoStaticData
      , dbManager
      , dbManager.tribeInfo
      , dbManager.guildSummary).ToString();
    // "0.#" keeps at most one decimal and drops a trailing zero, so 12.0 shows "12" and 12.34
    // shows "12.3".
    dpsB.text = "DPS:" + Dino.getAtk(dynamicData
      , beforeEvoluteDinoStaticData
      , dbManager
      , dbManager.tribeInfo
      , dbManager.guildSummary).ToString("0.#");
    // MAX is appended from soul level 6 upward.
    soulLevelB.setText(dbManager.localeString(new object[]{"dialogs", "soulLevel"}) 
      + ":" + dynamicData.soulLevel
      + (dynamicData.soulLevel >= 6? "MAX" : string.Empty));
    dinoAbilityB.setDino(beforeEvoluteDinoStaticData);
    // Shows the stage's stars and, as the second argument, how many more stars remain up to the
    // maximum star level.
    starsB.show(beforeEvoluteDinoStaticData.starLevel, Dino.getMaxStarLevel(beforeEvoluteDinoStaticData.id,
                                                                            dbManager)
                                                        - beforeEvoluteDinoStaticData.starLevel);

    skinId = useDefaultSkin ? afterEvoluteDinoStaticData.defaultSkinId : dynamicData.curSkin;

    dinoIconA.sprite = Resources.Load<Sprite>("Dino/Icons/DinoInfo_No" + skinId.ToString("00000"));
    dinoNameA.setText(dbManager.localeString(new object[]{"dinos", afterEvoluteDinoStaticData.id, "name"}));
    lvA.text = "LV:" + dynamicData.level + (dynamicData.level >= afterEvoluteDinoStaticData.maxLevel? "(MAX)" : string.Empty);
    hpA.text = "HP:" + Dino.getMaxHP(dynamicData
      , afterEvoluteDinoStaticData
      , dbManager
      , dbManager.tribeInfo
      , dbManager.guildSummary).ToString();
    dpsA.text = "DPS:" + Dino.getAtk(dynamicData
      , afterEvoluteDinoStaticData
      , dbManager
      , dbManager.tribeInfo
      , dbManager.guildSummary).ToString("0.#");
    soulLevelA.setText(dbManager.localeString(new object[]{"dialogs", "soulLevel"}) 
      + ":" + dynamicData.soulLevel
      + (dynamicData.soulLevel >= 6? "MAX" : string.Empty));
    dinoAbilityA.setDino(afterEvoluteDinoStaticData);
    starsA.show(afterEvoluteDinoStaticData.starLevel, Dino.getMaxStarLevel(afterEvoluteDinoStaticData.id,
                                                                           dbManager)
                                                       - afterEvoluteDinoStaticData.starLevel);

    // The requirement row is chosen by the after stage's star level.
    var dinoEvoluteRequirement = dbManager.dinoEvoluteRequirements[afterEvoluteDinoStaticData.starLevel];
    var enough = true;
    for (int i = 0; i < 5; i++)
    {
      // Relic slot i matches item type Relic_1 + i, taking the first backpack entry found. A
      // missing entry counts as 0 owned.
      var item = dbManager.tribeInfo.backpack.Find(x => x.type == i + (int)EquipmentType.Relic_1);
      var have = item != null ? item.amount : 0;
      var targetValue = dinoEvoluteRequirement.relics[i];
      // A zero requirement greys out both numbers, clears the indicator and never affects enough.
      // For example, needing 3 with 1 owned shows the no indicator and sets enough to false.
      if (targetValue == 0)
      {
        requirementLabels[i].text = "<color=#808080ff>" + targetValue.ToString() + "</color>";
        ownedLabels[i].text = "<color=#808080ff>" + have.ToString() + "</color>";
        indicators[i].sprite = null;
      }
      else if (have < targetValue)
      {
        requirementLabels[i].text = targetValue.ToString();
        ownedLabels[i].text = "<color=#808080ff>" + have.ToString() + "</color>";
        indicators[i].sprite = indicatorNo;
        enough = false;
      } else {
        requirementLabels[i].text = targetValue.ToString();
        ownedLabels[i].text = have.ToString();
        indicators[i].sprite = indicatorYes;
      }
    }

    for (int i = 0; i < evoItems.Length; i++)
    {
      // Production info is indexed by i offset from SoulHotSpring, so the items follow consecutive
      // EvoItemKind values starting there.
      var id = dbManager.tribeInfo.evoItemProductionInfos[i+(int)EvoItemKind.SoulHotSpring].id;
      var itemData = dbManager.evoItemSettings[id];
      evoItems[i].setItem(new ItemInfoObject(id,
                                             itemData.amountPerProduction,
                                             1.0f));
    }

    // Only the first card, which the scroll adder marks with firstpage, can confirm. Later cards
    // preview further steps in the chain.
    if (enough && firstpage)
    {
      // The UIButton component is toggled and the label turns white or 50% grey to match.
      confirmBtn.enabled = true;
      confirmBtn.transform.Find("Label").GetComponent<UILabel>().color
        = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    } else {
      confirmBtn.enabled = false;
      confirmBtn.transform.Find("Label").GetComponent<UILabel>().color
        = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    }
  }

  public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
  {
    // The star displays get the cutoff themselves before the base call.
    starsA.setCutoff(_cutoff, _cutoffArea);
    starsB.setCutoff(_cutoff, _cutoffArea);
    base.setCutoff(_cutoff, _cutoffArea);
  }
  public override void hide()
  {
    // The star displays are hidden together with the card.
    starsA.hide();
    starsB.hide();
    base.hide();
  }
}
