/*
 * Keeps the villagers walking in the tribe scene. Update spawns housed people into peopleInTribe
 * up to a cap, counts down to a move-in sequence in which the Maiasaura brings a new candidate,
 * and shows a drag pointer over that newcomer. initialize must be called first, because Update
 * waits for the people layer it looks up. Backpackers are built from mails at start-up and are
 * welcomed one at a time through the backdoor. The class also keeps People records in step between
 * peopleManager and the database, tracks the current speaker, finds free standing spots and hides
 * or shows everyone by shifting z.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SLGpeopleManager : MonoBehaviour {

  private DatabaseManager dbManager;
  private TribalManager tribalManager;

  private PeopleManager peopleManager;
  private HouseManager houseManager;
  private WindowManager windowManager;
  /// <summary>
  /// Holds spawned tribe members and backpackers, but not the newcomer in newPeople.
  /// </summary>
  public List<Villager> peopleInTribe = new List<Villager>();
  private const float peopleSpawnTime = 5f;
  /// <summary>
  /// The first spawn check runs one second after start; later ones run every peopleSpawnTime
  /// seconds.
  /// </summary>
  private float timer = 1f;
  private bool showPeople = true;

  private bool pauseSpawn;

  public float ground { get; private set; }
  public float layer { get; private set; }
  
  /// <summary>
  /// enterTimer counts down to the next move-in; a new value in the range enterTime ±
  /// enterTimeVariant is drawn after each attempt.
  /// </summary>
  private float enterTime, enterTimeVariant, enterTimer;
  public CoroutineUtility.Trigger moveInPeopleDone = new CoroutineUtility.Trigger();
  /// <summary>
  /// Move-in stays off until resumeMoveInPeople is called.
  /// </summary>
  private bool pauseMoveIn = true;
  private People.Profession specifyProfession;
  private Maiasaura maiasura;
  public Villager newPeople;
  public bool showNewPeopleNotification;
  private GameObject dragPointerD;
  private float dragTutorialTimer;

  private List<Villager> backpackers = new List<Villager>();
  private List<int> backpackerMailIDs = new List<int>();

  private const float speechTime = 2.5f;
  public SLGpeople lastSpeaker;

  private Transform peopleLayer;
  private const float peopleWidth = 0.6f;
  private const float peopleThickness = 0.1f;
  private int _currentZlayer;
  public float currentZlayer {
    get {
      // Each read returns a slot and advances the counter, so the getter has a side effect. With
      // the layer at z 0, reads give 0, -0.1, … -1.9, then wrap back to 0.
      float a = peopleLayer.position.z - _currentZlayer * peopleThickness;
      _currentZlayer = (_currentZlayer + 1) % 20;
      return a;
    }
  }
  
  /// <summary>
  /// Sorts with the highest key first.
  /// </summary>
  private static Comparison<int> descendingOrder = delegate(int x, int y) { 
    return y.CompareTo(x);
  };
  
  public void initialize(TribalManager tribalManager) {

    dbManager = DatabaseManager.getRuntime();
    this.tribalManager = tribalManager;

    peopleManager = tribalManager.peopleManager;
    houseManager = tribalManager.houseManager;
    windowManager = WindowManager.getRuntime();

    peopleLayer = GameObject.Find("PeopleLayer").transform;

    ground = tribalManager.ground;
    layer = peopleLayer.position.z;
    _currentZlayer = 0;

    maiasura = Instantiate(Resources.Load<Transform>("Dino/Maiasaura"), Vector3.forward * 25, Quaternion.identity).GetComponent<Maiasaura>();
    maiasura.initialize(tribalManager);

    resetMoveInPeopleParameters();

    instantiateBackpackers();
  }

  void Update() {
    if (peopleLayer == null) return;

    // When the tribe is full the timer still resets, so the next check comes another five seconds
    // later.
    if (!pauseSpawn) {
      timer -= Time.deltaTime;
      if (timer < 0) {
        if (peopleInTribe.Count < getMaxPeopleInTribe()) {
          spawnPeopleInTribe();
        }
        timer = peopleSpawnTime;
      }
    }

    if (!pauseMoveIn) {
      enterTimer -= Time.deltaTime;
      // Matches only the frame in which enterTimer crosses zero. While the coroutine runs the
      // timer stays negative, so no second move-in starts until the coroutine sets it again.
      if (enterTimer < 0 && enterTimer + Time.deltaTime > 0) StartCoroutine(moveInPeople());
    }

    if (lastSpeaker != null && !lastSpeaker.slgTalker.isGossiping()) {
      lastSpeaker = null;
    }

    bool hasTarget = false;
    // The drag hint needs all of the following: no window open, tribal level under 15, tutorial
    // finished, no mission tutorial running, a free matching house, and a dialog bubble on the
    // newcomer.
    if (showNewPeopleNotification && !windowManager.isShowing() && dbManager.tribeInfo.tribalLevel < 15 && dbManager.missionCenter.isTutorialFinished() && !dbManager.missionCenter.isAnyMissionTutorialExecuting() && newPeople != null && isHouseHasSpaceForVillager(newPeople) && newPeople.slgPeople.slgTalker.currentDialogBubble != null) {
      float left = CameraControl.getRuntime().left.position.x + 1f;
      float right = CameraControl.getRuntime().right.position.x - 1f;
      float villagerLeft = newPeople.transform.position.x - .8f;
      float villagerRight = newPeople.transform.position.x + .8f;
      // The newcomer, widened by 0.8 on each side, must fit inside the camera edges shrunk by one
      // unit.
      if (left < villagerLeft && right > villagerRight) {
        hasTarget = true;
        dragTutorialTimer += Time.deltaTime;
        // The pointer appears after five seconds of continuous eligibility, is created once and
        // then reused.
        if (dragTutorialTimer >= 5) {
          if (dragPointerD == null) {
            dragPointerD = Instantiate(Resources.Load("PvE/Tutorial/PointerDragD")) as GameObject; 
            dragPointerD.transform.SetParent(transform);
          }
          dragPointerD.SetActive(true);
          dragPointerD.transform.position = newPeople.transform.position + new Vector3(0, 0, -1);
        }
      }
    }

    // Any frame that fails the checks resets the five-second count and hides the pointer.
    if (!hasTarget) {
      dragTutorialTimer = 0;
      if (dragPointerD != null) dragPointerD.SetActive(false);
    }
  }

  private bool isHouseHasSpaceForVillager(Villager villager) {
    //look for a house that has space
    foreach (House house in houseManager.livingPlaces) {
      // A house qualifies only if it is not full, not under construction and of the type in the
      // villager's livesIn.
      if (house.peopleInHouse.Count >= house.maxCapacity || house.isInConstruction || (int)villager.data.livesIn != house.type)
        continue;  
      return true;
    }
    return false;
  }

  /// <summary>
  /// Coroutines stop first so a running move-in cannot touch objects destroyed below.
  /// </summary>
  public void destroy() {
    StopAllCoroutines();
    foreach (Villager villager in peopleInTribe) {
      villager.slgPeople.destroy();
      Destroy(villager.gameObject);
    }
    pauseMoveInPeople();
    if (maiasura != null) Destroy(maiasura.gameObject);
    if (newPeople != null) {
      newPeople.slgPeople.destroy();
      Destroy(newPeople.gameObject);
    }
    Destroy(this);
  }
  
  private void spawnPeopleInTribe() {
    // Returns every person not already walking in the tribe. Backpackers are in peopleInTribe too,
    // so their records are never spawned a second time.
    List<int> peopleIDsAvailable = getPeopleInHouses();
    if (peopleIDsAvailable.Count <= 0) return;
    int selectPeopleID = peopleIDsAvailable[UnityEngine.Random.Range(0, peopleIDsAvailable.Count)];
    instantiateTribePeople(selectPeopleID, houseManager.getHouseByPeople(selectPeopleID).getDoorPosition().x);
  }

  public List<int> getPeopleInHouses() {
    List<int> list = new List<int>();
    foreach (KeyValuePair<int, People> entry in peopleManager.people) {
      int peopleID = entry.Value.id;
      if (isNotInTribe(peopleID)) list.Add(peopleID);
    }
    return list; 
  }

  private bool isNotInTribe(int id) {
    foreach (Villager villager in peopleInTribe) {
      if (villager.data.id == id) return false;
    }
    return true;
  }

  private int getMaxPeopleInTribe() {
    // Integer division sets the cap, which is then clamped to the head count: 20 people gives 6 +
    // 2 = 8, while 4 people gives 4.
    int n = 6 + peopleManager.people.Count/8;
    if (n > peopleManager.people.Count) n = peopleManager.people.Count;
    return n;
  }
  
  public Villager instantiateTribePeople(int peopleID, float posX) {
    Villager villager = instantiateSLGPeople(peopleID, posX);
    peopleInTribe.Add(villager);
    AIcontroller aiCtrl = villager.slgPeople.aiCtrl;
    aiCtrl.setAI("AIfadein");
    return villager;
  }

  public Villager instantiateSLGPeople(int peopleID, float posX) {
    return instantiateSLGPeople(peopleManager.people[peopleID], posX, tribalManager.tribe.country);
  }

  public Villager instantiateSLGPeople(People pio, float posX, int country) {
    // Reading currentZlayer here gives each new villager its own depth slot.
    Vector3 pos = new Vector3(posX, ground, currentZlayer);
    Villager villager = Instantiate(Resources.Load<Transform>("People/People"), pos, Quaternion.identity).GetComponent<Villager>();
    villager.initialize(pio, country, false);
    // The SLGPeople prefab is a separate object created at the villager's position and initialized
    // with it.
    Transform slgPeople = Instantiate(Resources.Load<Transform>("People/SLGPeople"), villager.transform.position, Quaternion.identity);
    slgPeople.GetComponent<SLGpeople>().initialize(villager, tribalManager);
    return villager;
  }
  

  public void pauseSpawnPeople() {
    pauseSpawn = true;
  }

  public void resumeSpawnPeople() {
    pauseSpawn = false;
  }

  /// <summary>
  /// Builds backpackers from askForAccompanyPerson mails. It keeps at most min(head count, 5) of
  /// them, taking the highest IDs. It lends each one an existing People record for its body and
  /// places backpacker i at backdoor anchor i.
  /// </summary>
  private void instantiateBackpackers() {
    backpackers.Clear();
    backpackerMailIDs.Clear();
    foreach (KeyValuePair<int, Mail> entry in dbManager.mailbox.mails) {
      if (entry.Value.type == (int)Mail.Type.askForAccompanyPerson) {
        backpackerMailIDs.Add(entry.Key);
      } 
    }
    backpackerMailIDs.Sort(descendingOrder);
    // For example, 3 people and 7 such mails leave the 3 highest mail IDs.
    int max = peopleManager.people.Count < 5 ? peopleManager.people.Count : 5;
    if (backpackerMailIDs.Count > max) {
      backpackerMailIDs.RemoveRange(max, backpackerMailIDs.Count - max); //最舊的信會被移除
    }

    if (backpackerMailIDs.Count <= 0) return;
    List<int> peopleList = new List<int>();
    foreach (KeyValuePair<int, People> people in peopleManager.people) {
      // Bodies are the first People keys in dictionary enumeration order, one for each kept mail.
      if (peopleList.Count < backpackerMailIDs.Count) peopleList.Add(people.Key); else break;
    }
    
    Backdoor backdoor = GameObject.Find("Backdoor(Clone)").GetComponent<Backdoor>();
    for (int i = 0; i < backpackerMailIDs.Count; i++) {
      Villager backpacker = instantiateSLGPeople(peopleList[i], backdoor.anchors[i].position.x);
      Mail mail = dbManager.mailbox.mails[backpackerMailIDs[i]]; 
      // The mail message is parsed with Convert.ToInt32, so it must hold an integer string or a
      // FormatException is thrown.
      backpacker.slgPeople.aiCtrl.setAI("AIbackpacker", -1, new object[]{backdoor, i, mail.senderName, Convert.ToInt32(mail.message)});
      backpackers.Add(backpacker);
      peopleInTribe.Add(backpacker);
    }
    // Both a tap and a press release on the backdoor run the welcome.
    backdoor.eventListener.OnTapDelegateList += welcomeBckpacker;
    backdoor.eventListener.OnPressEndDelegateList += welcomeBckpacker;
  }

  public void resetBackpackerPosition() {
    Backdoor backdoor = GameObject.Find("Backdoor(Clone)").GetComponent<Backdoor>();
    for (int i = 0; i < backpackers.Count; i++) {
      // Index i always maps to anchor i, so after a welcome the remaining backpackers snap to
      // lower anchors.
      backpackers[i].transform.position = backdoor.anchors[i].position;
      backpackers[i].slgPeople.slgWalker.setTarget(backdoor.anchors[i].position.x);
    }
  }

  /// <summary>
  /// Does nothing while any backpacker is animating. Otherwise it releases the first one and drops
  /// it together with its mail ID, keeping the two lists parallel. Friend points are awarded and
  /// the mail deleted only if the mail still exists, and every remaining backpacker is then told to
  /// proceed.
  /// </summary>
  public void welcomeBckpacker(GameObject gameObject) {
    if (backpackers.Count == 0) return;
    foreach (Villager backpacker in backpackers) {
      if (((AIbackpacker)backpacker.slgPeople.aiCtrl.getCurrentAI()).isAnimating()) return;
    }
    ((AIbackpacker)backpackers[0].slgPeople.aiCtrl.getCurrentAI()).proceed();
    backpackers.RemoveAt(0);

    if (dbManager.mailbox.mails.ContainsKey(backpackerMailIDs[0])) {
      dbManager.tribeInfo.addFriendlyPoint(dbManager.friendFinishYourEventFriendPoint);
      dbManager.mailbox.deleteMail(backpackerMailIDs[0]);
    }
    backpackerMailIDs.RemoveAt(0);

    for (int i = 0; i < backpackers.Count; i++) {
      ((AIbackpacker)backpackers[i].slgPeople.aiCtrl.getCurrentAI()).proceed();
    }
  }

  public Villager getBackpacker() {
    if (backpackers.Count <= 0) return null;
    return backpackers[0];
  }

  public void removePeople(int peopleID) {
    // Unknown IDs are ignored.
    if (!peopleManager.people.ContainsKey(peopleID)) return;
    People people = peopleManager.people[peopleID];

    if (people.type == People.Type.attacker) {
      DinoDynamicInfoObject dino = tribalManager.getDinoByPeopleId(peopleID);
      if (dino != null) {
        // An attacker's slot in its dino's equip list is set to -1 instead of being removed, so
        // list positions do not shift.
        dino.equipPeopleIds[dino.equipPeopleIds.FindIndex(x => x == peopleID)] = -1;
      }
    }

    // The record is removed from both stores, but any villager already walking in peopleInTribe
    // stays.
    dbManager.tribeInfo.people.Remove(peopleManager.people[peopleID]);
    peopleManager.people.Remove(peopleID);
    dbManager.missionCenter.updateMissionProgress();
  }

  public void addPeople(People pio) {
    dbManager.tribeInfo.people.Add(pio);
    // Dictionary.Add throws on an ID that already exists, so each People id must be new.
    peopleManager.people.Add(pio.id, pio);
    dbManager.missionCenter.updateMissionProgress();
  }

  /// <summary>
  /// A specified profession is used once and then cleared; otherwise one is rolled. If no candidate
  /// comes back, the countdown restarts. On success, a named person with an avatar is spawned
  /// off-screen at x -500 and handed to the Maiasaura. The notification flag is set 3.2 seconds
  /// later, and the coroutine then waits until moveInPeopleDone is triggered elsewhere.
  /// </summary>
  private IEnumerator moveInPeople() {
    DBCreadPeopleCandidate.Result candidate = null;
    People.Profession profession = specifyProfession != People.Profession.valueHolder ? specifyProfession : rollAPerfectProfession();
    specifyProfession = People.Profession.valueHolder;
    yield return StartCoroutine(dbManager.readPeopleCandidate(profession, x => candidate = x));
    if (candidate == null || candidate.people == null) {
      // With the defaults of 15 and 5, the next attempt comes 10 to 20 seconds later.
      enterTimer = UnityEngine.Random.Range(enterTime - enterTimeVariant, enterTime + enterTimeVariant);
      yield break;
    }


    People pio = new People(candidate.people);
    pio.rollAName(pio.gender);
    pio.avatar = PeopleAtlasDatabase.createAvatarByID(pio.gender, candidate.avatarID);
    newPeople = instantiateSLGPeople(pio, -500, tribalManager.tribe.country);
    newPeople.slgPeople.aiCtrl.setAI("AIenterTribe", -1, new object[]{candidate.vipSequenceSize});
    // The trigger is reset before the wait below, so an earlier completion cannot end this move-in
    // at once.
    moveInPeopleDone.reset();

    maiasura.startMoveInPeopleAnim(newPeople);
    yield return new WaitForSeconds(2.5f + 0.7f);
    showNewPeopleNotification = true;

    yield return StartCoroutine(moveInPeopleDone.wait());
    newPeople = null;
    showNewPeopleNotification = false;
    enterTimer = UnityEngine.Random.Range(enterTime - enterTimeVariant, enterTime + enterTimeVariant);
  }

  public void pauseMoveInPeople() {
    // Both pause and resume return early when already in the requested state, so the Maiasaura
    // animation is never started or stopped twice.
    if (pauseMoveIn) return;
    maiasura.stopMoveInPeopleAnim();
    pauseMoveIn = true;
  }

  public void resumeMoveInPeople() {
    if (!pauseMoveIn) return;
    if (newPeople != null) maiasura.startMoveInPeopleAnim(newPeople);
    pauseMoveIn = false;
  }

  /// <summary>
  /// enterTimer sets the countdown to the next move-in directly; the other two values apply to the
  /// draws after it.
  /// </summary>
  public void setMoveInPeopleParameters(float enterTime, float variant, float enterTimer, People.Profession specifyProfession = People.Profession.valueHolder) {
    this.enterTime = enterTime;
    enterTimeVariant = variant;
    this.enterTimer = enterTimer;
    this.specifyProfession = specifyProfession;
  }

  public void resetMoveInPeopleParameters() {
    enterTime = 15;
    enterTimeVariant = 5;
    enterTimer = 3;
    specifyProfession = People.Profession.valueHolder;
  }

  public void expandSpace() {
    // The Maiasaura and the newcomer shift 3.4 units left. A newcomer still walking is sent to
    // 0.76 left of the stop sign; one that has already arrived is stopped.
    maiasura.transform.position += Vector3.left*3.4F;
    if (newPeople != null) {
      newPeople.transform.position += Vector3.left*3.4F;
      SLGwalker walker = newPeople.slgPeople.GetComponent<SLGwalker>();
      if (!walker.isReachTarget) {
        walker.setTarget(houseManager.stopSign.transform.position.x-0.76f);
      } else {
        walker.stop();
      }
    }
  }

  /// <summary>
  /// Weighted draw. The table's weights become running totals, and a random value picks the first
  /// entry whose total exceeds it: weights 2, 1 and 3 become 2, 3 and 6, and a draw of 2.5 picks
  /// the second profession.
  /// </summary>
  private People.Profession rollAPerfectProfession() {
    //find attackType, defenceType and productionType haven't filled up
    bool[] houseExistence = new bool[3];
    // Maps each house type to one of the three slots of houseExistence.
    var houseProfDict = new Dictionary<HouseType, int>()
    {
        { HouseType.voodooTower, 0 },
        { HouseType.arrowTower, 0 },
        { HouseType.eggTower, 0 },
        { HouseType.wall, 0 },
        { HouseType.barrack, 1 },
        { HouseType.farmhouse, 2 },
        { HouseType.gatheringCamp, 2 },
        { HouseType.apiary, 2 }
    };
    foreach (House house in houseManager.livingPlaces) {
      if (!houseProfDict.ContainsKey((HouseType)house.type)) continue;
      if (house.maxCapacity > house.peopleInHouse.Count) {
        houseExistence[houseProfDict[(HouseType)house.type]] = true;
      }
    }
    //table exclude profession that have no houses with capacity left
    DelegateList<Pair<People.Profession, float>> table = new DelegateList<Pair<People.Profession, float>>();
    foreach (People.Setting setting in dbManager.professionSettings.Values) {
      // Drops professions whose housing category has no house with room left.
      if (houseExistence[houseProfDict[setting.livesIn]]) {
        table.Add(new Pair<People.Profession, float>(setting.id, setting.weight));
      }
    }

    //no profession match, give them any profession
    if (table.Count == 0) {
      foreach (People.Setting setting in dbManager.professionSettings.Values) {
        table.Add(new Pair<People.Profession, float>(setting.id, setting.weight));
      }
    }

    //split table and rand profession
    for (int i = 1; i < table.Count; i++) {
      table[i].second += table[i-1].second;
    }

    float r = table[table.Count-1].second;
    float rand = UnityEngine.Random.Range(0, r);
    int k;
    for (k = 0; k < table.Count; k++) {
      if (table[k].second > rand) break;
    }
    return table[k].first;
  }

  public void startGossiping(SLGpeople who, string content) {
    // Speech is ignored while a window is open, and a different previous speaker is cleared first
    // so only one bubble shows.
    if (windowManager.isShowing()) return;
    if (lastSpeaker != null && lastSpeaker != who) lastSpeaker.slgTalker.clear();
    lastSpeaker = who;
    who.slgTalker.say("say:" + content, speechTime);
  }

  public void clearGossiping() {
    if (lastSpeaker != null) lastSpeaker.slgTalker.say(string.Empty, -1);
  }
  
  public float getNearestAvailablePosition(float targetX, float originX) {
    // Steps 0.6 back toward the origin until a spot is free. From 0 toward 3, with a villager
    // standing at 3, the next spot checked is 2.4.
    bool rightward = originX < targetX;
    while (!checkPeoplePosition(targetX)) {
      if (rightward) targetX -= peopleWidth;
      else targetX += peopleWidth;
    }
    return targetX;
  }

  private bool checkPeoplePosition(float targetX) {
    foreach (Villager v in peopleInTribe) {
      // A villager blocks the half-open span from x - 0.3 up to x + 0.3.
      if (v.transform.position.x - peopleWidth/2 < targetX && targetX <= v.transform.position.x + peopleWidth/2) return false;
    }
    return true;
  }

  public bool isAnyoneNeedToHeal() {
    foreach (People p in dbManager.tribeInfo.people) {
      // Counts only people whose stamina is used up, who were exhausted within the keep time and
      // who are not already being healed.
      if (p.stamina <= 0 
        && DatabaseManager.now - p.staminaUpdateTime <= dbManager.peopleStaminaExhaustedKeepTime 
        && !dbManager.tribeInfo.isHealingSomeone(p.id)) {
        return true;
      }
    }
    return false;
  }

  public bool isAnyoneHealedDone() {
    foreach (ProduceData producing in dbManager.tribeInfo.produceDataList.Values) {
      // True once any production in a healing shrine has passed its produce time.
      if (TribalInfoObject.isInHealingShrine(producing.produceID) && 
          producing.startProduceTime + dbManager.produceSetting[producing.produceID].produceTime < DatabaseManager.now)
        return true;
    }
    return false;
  }

  public void showPeopleInTribe() {
    if (showPeople) return;
    // The flag guard keeps the 50-unit z shift from being applied twice; show and hide move the
    // same objects by opposite amounts.
    showPeople = !showPeople;

    maiasura.transform.position += Vector3.forward * 50;
    if (newPeople != null) newPeople.transform.position += Vector3.forward * 50;
    foreach (Villager villager in peopleInTribe) {
      villager.transform.position += Vector3.forward * 50;
    }
    peopleLayer.position += Vector3.forward * 50;
  }

  public void hidePeopleInTribe() {
    if (!showPeople) return;
    showPeople = !showPeople;
    
    maiasura.transform.position += Vector3.back * 50;
    if (newPeople != null) newPeople.transform.position += Vector3.back * 50;
    foreach (Villager villager in peopleInTribe) {
      villager.transform.position += Vector3.back * 50;
    }
    peopleLayer.position += Vector3.back * 50;
  }
}
