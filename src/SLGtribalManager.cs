/*
 * Drives the tribe's ambient activity each frame: it removes exhausted villagers, spawns wandering
 * NPCs, issues random tribal events, and builds and later collects the ghost-fire scene left by
 * defence reports. Update runs three independent timers: a ghost-fire harvest countdown, an NPC
 * spawn countdown, and an event countdown. An event runs through a server call, then a pick among
 * the TribalEventUtility entries whose isBootable check passes, then completeEvent or giveUpEvent.
 * While an event is running, currentEventReward is non-null and the event countdown stops.
 * createGhostFire fills three lists of scene objects. harvestAllGhostfire sorts those lists, and
 * harvestAllGhostfireAnim empties them one step at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//Note: TribalManager acts as interface to excecute logic in this class.
//Note: SLGpeopleManager manages all SLGpeople objects.
//Note: SLGpeople used to moderate AIs to deal with NPC actions.
public class SLGtribalManager : MonoBehaviour
{
    DatabaseManager dbManager;
    WindowManager windowManager;
    TribalManager tribalManager;
    SLGHouseManager slgHouseManager;
    SLGpeopleManager slgPeopleManager;

    
    // enum for instantiate event should has the sequence as same as database column: tribalEvent_db.type
    public enum TribalEventType
    {
        beeAttack = 1,
        lostDog,
        lostCat,
        stopThief,
        stopFighting,
        cleanUp,
        lostTwins,
        firstAid,
        askForWater,
        lostBasket,
        breakTheRock,
        wolfAttack,
        hogAttack,
        stopSpy,
        travelingSales
    }
    /// <summary>
    /// Maps each of the 15 event types to its eligibility check and its starter, so every defined
    /// TribalEventType value has an entry and the lookups in the issue methods cannot miss.
    /// </summary>
    Dictionary<TribalEventType, TribalEventUtility> eventSettings = new Dictionary<TribalEventType, TribalEventUtility>
    {
        { TribalEventType.beeAttack, new TribalEventUtility(AIbeeAttack.isBootable, AIbeeAttack.startEvent) },
        { TribalEventType.lostDog, new TribalEventUtility(AIlostDog.isBootable, AIlostDog.startEvent) },
        { TribalEventType.lostCat, new TribalEventUtility(AIlostCat.isBootable, AIlostCat.startEvent) },
        { TribalEventType.stopThief, new TribalEventUtility(AIstopThief.isBootable, AIstopThief.startEvent) },
        { TribalEventType.askForWater, new TribalEventUtility(AIaskForWater.isBootable, AIaskForWater.startEvent) },
        { TribalEventType.stopFighting, new TribalEventUtility(AIstopFightA.isBootable, AIstopFightA.startEvent) },
        { TribalEventType.cleanUp, new TribalEventUtility(AIcleanUpA.isBootable, AIcleanUpA.startEvent) },
        { TribalEventType.lostTwins, new TribalEventUtility(AIlostTwinsA.isBootable, AIlostTwinsA.startEvent) },
        { TribalEventType.firstAid, new TribalEventUtility(AIfirstAid.isBootable, AIfirstAid.startEvent) },
        { TribalEventType.lostBasket, new TribalEventUtility(AIlostBasket.isBootable, AIlostBasket.startEvent) },
        { TribalEventType.breakTheRock, new TribalEventUtility(AIbreakTheRock.isBootable, AIbreakTheRock.startEvent) },
        { TribalEventType.wolfAttack, new TribalEventUtility(AIwolfAttack.isBootable, AIwolfAttack.startEvent) },
        { TribalEventType.hogAttack, new TribalEventUtility(AIhogAttack.isBootable, AIhogAttack.startEvent) },
        { TribalEventType.stopSpy, new TribalEventUtility(AIstopSpy.isBootable, AIstopSpy.startEvent) },
        { TribalEventType.travelingSales, new TribalEventUtility(AItravelingSales.isBootable, AItravelingSales.startEvent) },
    };
    
    #region NPCs
    //NPCs settings
    const float spawnTime = 20f; // second //spawn NPCs basic time
    /// <summary>
    /// Set to 5 so the first random spawn comes about five seconds after start. Later waits are
    /// drawn from 16 to 24 seconds.
    /// </summary>
    float spawnTimer = 5f;
    /// <summary>
    /// Set by hideNPCs and cleared by showNPCs, so NPCs are not spawned while the others are
    /// hidden.
    /// </summary>
    bool pauseSpawn;
    enum NPC
    {
        dog,
        cat,
        stone,
        sandwichman
    }
    Transform dogPrefab;
    Transform catPrefab1;
    Transform catPrefab2;
    Transform stonePrefab;
    Transform sandwichmanPrefab;
    /// <summary>
    /// Each of these holds the single live instance of its NPC. Null means that NPC can be spawned
    /// again.
    /// </summary>
    Dog dog;
    Cat cat;
    SLGpeople stone;
    Sandwichman sandwichman;

    //Show or hide NPC method
    bool isNPCshowing = true;

    //event settings
    const float eventTime = 50f;
    const float eventTimeVariant = 10f;
    /// <summary>
    /// The first event waits the full 50 seconds. After that, resetEventTimer draws each wait from
    /// 40 to 60 seconds.
    /// </summary>
    float eventTimer = eventTime;
    bool pauseEvent = false;
    /// <summary>
    /// Stays -1 when no event type has been chosen. Otherwise it holds the TribalEventType value as
    /// an int, which is passed to the server when the event ends.
    /// </summary>
    int currentEventType = -1;
    /// <summary>
    /// A non-null value means an event is in progress, and Update stops the event countdown until
    /// completeEvent or giveUpEvent clears it.
    /// </summary>
    public OneShotMerchant currentEventReward = null; // the reward of the event the NPC offered.
    public SLGpeople eventIssuer = null;

    // Ghost fire
    const float ghostfireExpire = 30f; //second
    /// <summary>
    /// Counts up, not down, and only while small ghost fires exist. harvestAllGhostfireAnim resets
    /// it to zero when a harvest finishes.
    /// </summary>
    float ghostfireTimer = 0f;
    bool harvestingGhostfire = false;
    bool pauseHarvestCountdown = false;
    public List<SLGghostfire> ghostfires = new List<SLGghostfire>();
    List<SLGBigGhostFire> bigGhostFires = new List<SLGBigGhostFire>();
    List<SLGfireAndDirt> dirtsAndFires = new List<SLGfireAndDirt>();
    #endregion
    /// <summary>
    /// Call order matters: the managers are taken from tribalManager's GameObject first, and
    /// loadNPCs must run before spawnSandwichman because that method instantiates
    /// sandwichmanPrefab.
    /// </summary>
    public void initialize(TribalManager tribalManager)
    {
        dbManager = DatabaseManager.getRuntime();
        windowManager = WindowManager.getRuntime();
        this.tribalManager = tribalManager;
        slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();
        slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
        
        loadNPCs();


		spawnSandwichman ();
        
    }

    void Update()
    {
        // Runs every frame before the timers, so villagers are removed as soon as they qualify.
        banishAllDeadVillagers();

        //harvest ghost fire logic
        if( !pauseHarvestCountdown && !harvestingGhostfire && ghostfires.Count > 0 )
        {
            ghostfireTimer += Time.deltaTime;
            if( ghostfireTimer > ghostfireExpire )
            {
                harvestAllGhostfire( Camera.main.transform.position.x );
            }
        }

        //spawn NPC logic
        if( !pauseSpawn ) 
        {
            spawnTimer -= Time.deltaTime;
            if( spawnTimer < 0f )
            {
                spawnNPCbyRandom();
                // Scaling 20 seconds by 0.8 to 1.2 gives a next wait between 16 and 24 seconds.
                spawnTimer = spawnTime * UnityEngine.Random.Range( 0.8f, 1.2f );
            }
        }
        
        //event timer
        if( !pauseEvent && currentEventReward == null )
        {
            
            eventTimer -= Time.deltaTime;
            if( eventTimer < 0f )
            {
                //to avoid crazy issue of tutorial window
                if(windowManager.isShowing())
                {
                    // When a window is open, the event is put off in 5-second steps until the
                    // window closes.
                    eventTimer += 5f;
                }
                else
                {
                    // StopCoroutine with a string only stops coroutines that were started with the
                    // same string, so stopping before starting keeps a single issuing coroutine
                    // alive.
                    StopCoroutine("issueTribalRandomEvent");
                    StartCoroutine("issueTribalRandomEvent");

                }
            }
       }    


    }
    //banish all dead villagers:
    public void banishAllDeadVillagers( )
    {
	    // Left null until a villager qualifies, so frames with no dead villagers allocate nothing.
	    List<int> deadPeople = null;
	    // banish all dead villager within tribal
	
	    foreach (People people in tribalManager.tribe.people) 
	    {

            // A villager is removed only when all three hold: stamina is at or below zero, more
            // time than the keep time has passed since the last stamina update, and the tribe is
            // not healing that villager.
            if (people.stamina <= 0 && DatabaseManager.now - people.staminaUpdateTime > dbManager.peopleStaminaExhaustedKeepTime && !dbManager.tribeInfo.isHealingSomeone(people.id)  )
            {
			    if( deadPeople == null) deadPeople = new List<int>();
			
			    deadPeople.Add(people.id);
		    }
	    }

	    if( deadPeople != null && deadPeople.Count > 0)
	    {
            // All collected IDs are sent in one delete request. The local removal that follows
            // does not wait for the request to finish.
            StartCoroutine( DBCdeleteStaminaExhaustedPeopleExt.deleteStaminaExhaustedPeople( dbManager, deadPeople.ToArray() ) );
		    for(int i=0; i < deadPeople.Count; i++)
		    {
			    //Note: refer from SLGpeopleManager:fireVillager
			    print("SLGtribalManager: remove dead villager with ID " + deadPeople[i]);
			
			    People thePeople = tribalManager.tribe.people.Find(x => x.id == deadPeople[i]);
			    // Moving the villager to a null house takes them out of housing before the leave
			    // message is shown.
			    slgHouseManager.movePeople(thePeople, null);
			    windowManager.naviBars.toastNaviBar.addPeopleLeaveMessage(thePeople);

                // Mission progress goes up by one for each removed villager.
                dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.abandonHealing, 1);
		    }
	    }
    }

    //NPCs methods:
    void loadNPCs()
    {
        dogPrefab = Resources.Load<Transform>("Tribe/Dog");
        catPrefab1 = Resources.Load<Transform>("Tribe/Cat_01");
        catPrefab2 = Resources.Load<Transform>("Tribe/Cat_02");
        stonePrefab = Resources.Load<Transform>("Tribe/NPC_Stone");
        sandwichmanPrefab = Resources.Load<Transform>("Tribe/Sandwichman");
    }
    void spawnNPCbyRandom()
    {
        // Candidates are only the stone and the sandwichman, each only while its instance is null.
        // When both exist, nothing spawns.
        List<NPC> list = new List<NPC>();
        if (stone == null)
             list.Add( NPC.stone );
        if (sandwichman == null)
            list.Add(NPC.sandwichman);
        if (list.Count == 0) return;

        int ran = UnityEngine.Random.Range(0, list.Count);
        switch (list[ran])
        {
        case NPC.dog:
            spawnDog();
            break;
        case NPC.cat:
            spawnCat();
            break;
        case NPC.stone:
            spawnStone();
            break;
        case NPC.sandwichman:
            spawnSandwichman();
            break;
        }
    }
    public Dog spawnDog()
    {
        if (dog == null)
        {
            // The x position is drawn from the tribal boundary's xMin plus 10 up to 0. It is then
            // moved to the nearest offscreen point, so the dog appears out of view.
            Vector3 pos = new Vector3(UnityEngine.Random.Range(tribalManager.tribalBoundary.xMin + eventTimeVariant, 0f),
                tribalManager.ground,
                slgPeopleManager.currentZlayer);
	        pos = CameraControl.nearestOffscreenPosition( pos, 1f );

			dog = Instantiate(dogPrefab, pos, Quaternion.identity).GetComponent<Dog>();
			dog.initialize ();

        }
        return dog;
    }
    public Cat spawnCat()
    {
        if (cat == null)
        {
            Vector3 pos = new Vector3(UnityEngine.Random.Range(tribalManager.tribalBoundary.xMin + eventTimeVariant, 0f),
                tribalManager.ground,
                slgPeopleManager.currentZlayer);
	        pos = CameraControl.nearestOffscreenPosition( pos, 1f );
                
			// The int overload of Random.Range excludes its upper bound and returns 0 or 1, so
			// each cat prefab has an even chance.
			cat = Instantiate(UnityEngine.Random.Range(0,2) == 0 ? catPrefab1: catPrefab2, pos, Quaternion.identity).GetComponent<Cat>();
		    cat.initialize ();

        }
        return cat;
    }
    public SLGpeople spawnStone()
    {
        if (stone == null)
        {
            // Places the stone within 3.5 units either side of the object named "Totem(Clone)".
            // GameObject.Find returns null when no such object exists, and reading its transform
            // then throws.
            Vector3 pos = new Vector3(UnityEngine.Random.Range(-3.5f, 3.5f) + GameObject.Find("Totem(Clone)").transform.position.x,
                tribalManager.ground,
                slgPeopleManager.currentZlayer);

            // The SLGpeople component sits on a child named "SLGPeople", and its Villager is on
            // the parent. For this reason hideNPCs and showNPCs move stone.villager instead of the
            // stone itself.
            stone = Instantiate(stonePrefab, pos, Quaternion.identity).Find("SLGPeople").GetComponent<SLGpeople>();
            stone.initialize(stone.transform.parent.GetComponent<Villager>(), tribalManager);



			// setAI is called first and the two addAI calls follow, so the fade-in, stone and
			// fade-out behaviours are given in that order.
			stone.aiCtrl.setAI("AIfadein", -1f);
			stone.aiCtrl.addAI ("AInpcStone", -1f);
			stone.aiCtrl.addAI ("AIfadeout", -1f);
            
        }
        return stone;
    }
    public Sandwichman spawnSandwichman()
    {
        if (sandwichman == null)
        {
            // The int overload is used here, so x is a whole number from -4 to 3. It is then moved
            // offscreen with a 1.6 margin.
            Vector3 pos = new Vector3(UnityEngine.Random.Range(-4,4),
                tribalManager.ground,
                slgPeopleManager.currentZlayer);
            pos = CameraControl.nearestOffscreenPosition(pos, 1.6f);

            sandwichman = Instantiate(sandwichmanPrefab, pos, Quaternion.identity).GetComponent<Sandwichman>();
            sandwichman.initialize();

        }
        return sandwichman;
    }
    public void showNPCs()
    {
        // The early return makes repeated calls do nothing, so the depth shifts never add up. Each
        // shown NPC moves +50 on z to undo hideNPCs' -50.
        if(isNPCshowing) return;
        isNPCshowing = !isNPCshowing;
        pauseSpawn = false;

        if (cat != null)
            cat.transform.position += Vector3.forward * eventTime;
        if (dog != null)
	         dog.transform.position += Vector3.forward * eventTime;
	    if(stone != null)
	         stone.villager.transform.position += Vector3.forward * eventTime;
	    if(sandwichman != null)
	         sandwichman.transform.position += Vector3.forward * eventTime;

    }
    public void hideNPCs()
    {
        // Pushes each NPC back 50 units on z instead of destroying it, and pauses spawning, so
        // showNPCs can bring back the same instances.
        if (!isNPCshowing) return;
        isNPCshowing = !isNPCshowing;
        pauseSpawn = true;
        if (cat != null)
            cat.transform.position += Vector3.back * eventTime;
        if (dog != null)
            dog.transform.position += Vector3.back * eventTime;
        if(stone != null)
            stone.villager.transform.position += Vector3.back * eventTime;
        if(sandwichman != null)
            sandwichman.transform.position += Vector3.back * eventTime;
    }

    //event methods
    IEnumerator issueTribalRandomEvent()
    {
        // The timer is reset before the server call. This keeps the countdown positive while the
        // call is pending, so Update does not restart this coroutine every frame.
        resetEventTimer();


        yield return StartCoroutine(DBCstartTribalEventExt.startTribalEvent(dbManager, delegate (OneShotMerchant reward) {

            currentEventReward = reward;
        }));

        // The pick happens after the server call, so eligibility is judged against the reward the
        // server returned.
        currentEventType = selectEventType(currentEventReward);
        if (currentEventType < 0)
        {
            // When no event is eligible, clearing the reward lets the countdown, already reset
            // above, run again.
            currentEventReward = null;
            yield break;
        }

        // The starter returns the NPC that offers the event, kept as eventIssuer.
        eventIssuer = eventSettings[(TribalEventType)currentEventType].startEvent(dbManager, this, slgPeopleManager, currentEventReward); // Issue event based on type
    }
    /// <summary>
    /// Starts the given type without the isBootable check that the random path applies. It still
    /// fetches a reward from the server first.
    /// </summary>
    public IEnumerator issueTribalEvent(TribalEventType type)
    {
        resetEventTimer();

        yield return StartCoroutine(DBCstartTribalEventExt.startTribalEvent(dbManager, delegate (OneShotMerchant reward) {

            currentEventReward = reward;
        }));

        currentEventType = (int)type;
	    eventIssuer = eventSettings[(TribalEventType)currentEventType].startEvent(dbManager, this, slgPeopleManager, currentEventReward); // Issue event based on type
    }
    /// <summary>
    /// Gathers every type whose check passes for this reward and picks one uniformly. For example,
    /// with three eligible types each has a one-in-three chance. Returns -1 when none pass.
    /// </summary>
    int selectEventType(OneShotMerchant reward)
    {
        List<TribalEventType> list = new List<TribalEventType>();
        foreach (KeyValuePair<TribalEventType, TribalEventUtility> p in eventSettings)
        {
            if (p.Value.isBootable(reward, slgPeopleManager, dbManager.socialHub))
                list.Add(p.Key);
        }

        if( list.Count <= 0 )
            return -1;

        return (int)list[UnityEngine.Random.Range(0, list.Count)];
    }
    void resetEventTimer()
    {
        // Waits are uniform between 40 and 60 seconds, which is eventTime plus or minus
        // eventTimeVariant.
        eventTimer = UnityEngine.Random.Range(40f, 60f);
    }
    /// <summary>
    /// currentEventReward is read below without a null check, so this must only be called while an
    /// event is in progress.
    /// </summary>
    public void completeEvent(int friendID, bool acceptBuying, int resourceType)
    {
        //Note: DatabaseManager has a queue to make sure one-shot event protocols (eg., end event only) will be excecuted in order when the tribalManager is offline.
        StartCoroutine(DBCendTribalEventExt.endTribalEvent(dbManager, friendID, currentEventType, acceptBuying, resourceType));
        dbManager.missionCenter.updateMissionProgress (MissionCenter.MissionGroup.dailyOrderExecutedHelpEvent, 1);
        

        //add friendlty points
        if( currentEventReward.itemID == 4 )
            dbManager.tribeInfo.addFriendlyPoint( currentEventReward.amount );
		
        currentEventReward = null;
        eventIssuer = null;
        resetEventTimer();

        SFXspeaker.play(gameObject, "randomevent_done", .5f);


    }
    /// <summary>
    /// Clears the event the same way completeEvent does, but sends nothing to the server and
    /// updates no mission.
    /// </summary>
    public void giveUpEvent()
    {
        currentEventReward = null;
        eventIssuer = null;
        resetEventTimer();
        
    }
    /// <summary>
    /// Stops only the event countdown. An event already in progress keeps its reward and issuer.
    /// </summary>
    public void pauseTribalEvent()
    {
        pauseEvent = true;
    }
    public void resumeTribalEvent()
    {
        pauseEvent = false;
    }

    
    //Ghost fire logic:
    public void createGhostFire()
    {
        Transform ghostfirePrefab = Resources.Load<Transform>("Tribe/Ghostfire");
        Transform bigGhostFirePrefab = Resources.Load<Transform>("Tribe/BigGhostfire");
        Transform[] dirtsPrefab = {
            Resources.Load<Transform>("Tribe/Dirt01"),
            Resources.Load<Transform>("Tribe/Dirt02"),
            Resources.Load<Transform>("Tribe/Dirt03"),
            Resources.Load<Transform>("Tribe/Dirt04"),
            Resources.Load<Transform>("Tribe/Shit")
        };
        Transform[] housefirePrefab = {
            Resources.Load<Transform>("Tribe/VillageFire01"),
            Resources.Load<Transform>("Tribe/VillageFire02"),
            Resources.Load<Transform>("Tribe/VillageFire03")
        };

        // The message of each defence report is converted to an int pvpID, which is looked up
        // first in the raid logs and then in the rank logs.
        for (int i = 0; i < dbManager.mailbox.defenceReports.Count; i++)
        {
            int pvpID = System.Convert.ToInt32(dbManager.mailbox.defenceReports[i].message);
            PvPlogSummaryInfoObject plog = dbManager.pvpDefenderRaidLogs.Find(x => x.pvpID == pvpID);
		    if(plog == null) plog = dbManager.pvpDefenderRankLogs.Find(x => x.pvpID == pvpID);
            if (plog != null && plog.ghostfires.Count > 0)
            {
                // The first stored x position of a log becomes one big ghost fire. Any remaining
                // positions become small ghost fires.
                float ghostfirePosX = plog.ghostfires[0];
                Transform theGhostfire = Instantiate(bigGhostFirePrefab, new Vector3(ghostfirePosX, tribalManager.ground, -3f), Quaternion.identity);
                SLGBigGhostFire bigFire = theGhostfire.GetComponent<SLGBigGhostFire>();
			    // A log result of 1 initializes the big fire with 1, and any other result
			    // initializes it with 2.
			    bigFire.initialize( plog.result == 1 ? 1 : 2);
                if (plog.opponentImage.Contains("https://"))//check if is fb image
                {
                    bigFire.setImageSizeHaveFBImage(true);
                    dbManager.socialHub.getFBimage(plog.opponentImage, x =>
                    {
                        bigFire.imageRenderer.sprite = x;
                    });
                }
                else
                {
                    bigFire.setImageSizeHaveFBImage(false);
				    // The dino skin ID is zero-padded to five digits, so skin 42 loads
				    // "Dino/Icons/DinoPick_No00042".
				    bigFire.setFBImage( Resources.Load<Sprite>( "Dino/Icons/DinoPick_No" + plog.dinoSkinID.ToString("00000")));

                }
                
                bigGhostFires.Add(bigFire);

                for (int j = 1; j < plog.ghostfires.Count; j++)
                {
                    float posX = plog.ghostfires[j];
                    theGhostfire = Instantiate(ghostfirePrefab, new Vector3(posX, tribalManager.ground, -3f), Quaternion.identity);
                    SLGghostfire littleGhostFire = theGhostfire.GetComponent<SLGghostfire>();
                    littleGhostFire.initialize();

                    ghostfires.Add(littleGhostFire);
                }
                // Emptying the positions means a later call creates no duplicate fires for the
                // same log.
                plog.ghostfires.Clear(); //ghostfire generated over one time.
            }
        }
        // Past this point bigGhostFires[0] is read, so the code below needs at least one big fire.
        if (ghostfires.Count + bigGhostFires.Count <= 0) return;

        //Note: should start big ghost fire from top, then the rest ghost fires from top.
        //Note: sort all ghost fires by x position
        ghostfires.Sort((x, y) => {
            Vector3 xpos = x.transform.position;
            Vector3 ypos = y.transform.position;

            return xpos.x.CompareTo(ypos.x);
        });
        bigGhostFires.Sort((x, y) => x.transform.position.x.CompareTo(y.transform.position.x));
        // Big fires within 0.1 units of the current anchor are spread left by 0.2 each. For
        // example, x values of 5.0, 5.05 and 5.08 end up at 5.0, 4.8 and 4.6. A fire further away
        // than 0.1 becomes the new anchor.
        float lastPosX = bigGhostFires[0].transform.position.x;
        int offsetIndex = 0;
        for (int i = 1; i < bigGhostFires.Count; i++)
        {
            SLGBigGhostFire bFire = bigGhostFires[i];
            Transform ghostfire = bFire.transform; //shortcut
            if (Mathf.Abs(lastPosX - ghostfire.position.x) > 0.1f)
            {
                lastPosX = ghostfire.position.x;
                offsetIndex = 0;
            }
            else
            {
                offsetIndex++;
                ghostfire.position = new Vector3(lastPosX - offsetIndex * 0.2f, ghostfire.position.y, ghostfire.position.z);
            }
            // Each later big fire gets z reduced by a further 0.02, so no two share the same
            // depth.
            ghostfire.position += new Vector3(0, 0f, -0.02f * i);
        }



        //create ground with some dirts and houses with some fires
        float beginX = HouseManager.getPositionX(dbManager.tribeInfo.houses.Count - 1.75f);
        // endX is the rightmost big fire, so the dirt row runs from beginX up to that fire.
        float endX = bigGhostFires[0].transform.position.x;
        foreach (SLGBigGhostFire bFire in bigGhostFires)
        {
            if (endX < bFire.transform.position.x)
                endX = bFire.transform.position.x;
        }
        //euqal to Tower.calcHouseHalfWidth();

        //bottom dirts generation
        for (float posX = beginX; posX < endX; posX += 3.4f)
        {
            // One random dirt piece is placed every 3.4 units while posX is below endX. For
            // example, beginX -10 and endX 0 give pieces at -10, -6.6 and -3.2. When beginX is at
            // or past endX, no dirt is placed.
            dirtsAndFires.Add(Instantiate(dirtsPrefab[UnityEngine.Random.Range(0, dirtsPrefab.Length)],
                new Vector3(posX, tribalManager.ground - 0.04f, -2.95f), Quaternion.identity).GetComponent< SLGfireAndDirt >());
        }

        //calculate ghostfire begin
        int firstHouseIndex = 1;

        // Advances the house index while that house's x lies right of endX, so fires start at the
        // first house at or left of the rightmost big fire.
        for (; HouseManager.getPositionX(firstHouseIndex) > endX; firstHouseIndex++) ;

        for (int houseIndex = firstHouseIndex; houseIndex < dbManager.tribeInfo.houses.Count-1; houseIndex++)
        {

            Tower theHouse = tribalManager.houseManager.getHouseByPositionID(houseIndex);
            if (theHouse == null) continue;
            Bounds houseBound;
            // For these four building types the bounds come from the child "building/pivot"
            // renderer. Other houses use the avatar's own renderer.
            if (theHouse.type == (int)HouseType.voodooTower || theHouse.type == (int)HouseType.wall || theHouse.type == (int)HouseType.arrowTower || theHouse.type == (int)HouseType.totem)
            {
                //for leader
                houseBound = theHouse.avatar.Find("building/pivot").GetComponent<Renderer>().bounds;
            }
            else
            {
                houseBound = theHouse.avatar.GetComponent<Renderer>().bounds;
            }
            Vector3 dirtPos;
            // The int overload gives 3, 4 or 5 fires per house. Each is placed inside the bounds,
            // inset by 0.1 and shifted 1 unit right, and sits 0.2 in front of the house layer.
            for (int i = UnityEngine.Random.Range(3, 6); i > 0; i--)
            {
                dirtPos = new Vector3(UnityEngine.Random.Range(houseBound.min.x + 0.1f, houseBound.max.x - 0.1f) + 1f,
                     UnityEngine.Random.Range(houseBound.min.y, houseBound.max.y * 0.8f),
                    tribalManager.houseManager.houseLayer.position.z - 0.2f);
                dirtsAndFires.Add(Instantiate(housefirePrefab[UnityEngine.Random.Range(0, housefirePrefab.Length)],
                    dirtPos, Quaternion.identity).GetComponent<SLGfireAndDirt>());
            }
        }

        //init sky color
       tribalManager.background.GetComponent<DayNight>().resetBloodySkyAnim();
    }
    public void harvestAllGhostfire( float startPosX )
    {
        // The flag blocks a second harvest until harvestAllGhostfireAnim clears it. Update checks
        // the same flag.
        if (!harvestingGhostfire)
        {
            harvestingGhostfire = true;
            //sort in order
            bigGhostFires.Sort((x, y) => {
                Vector3 xpos = x.transform.position;
                float distance = Mathf.Abs(xpos.x - startPosX);
                return distance.CompareTo( Mathf.Abs(y.transform.position.x - startPosX));
            });
            ghostfires.Sort((x, y) => {
                Vector3 xpos = x.transform.position;
                float distance = Mathf.Abs(xpos.x - startPosX);
                return distance.CompareTo( Mathf.Abs(y.transform.position.x - startPosX));
            });
            dirtsAndFires.Sort((x, y) => {
                Vector3 xpos = x.transform.position;
                float distance = Mathf.Abs(xpos.x - startPosX);
                return distance.CompareTo( Mathf.Abs(y.transform.position.x - startPosX));
            });

            StartCoroutine("harvestAllGhostfireAnim");

		    // The reward uses the small-fire count before the animation clears the lists. Integer
		    // division floors the count, so 25 small fires give 250 experience and 2 summon
		    // points. Big fires add to neither.
		    dbManager.tribeInfo.tribalExp += ghostfires.Count * 10;
		    dbManager.tribeInfo.summonPoint += Mathf.FloorToInt(ghostfires.Count/10);

            StartCoroutine(DBCreceiveGhostFiresExt.receiveGhostFires(dbManager));

        }
    }
    IEnumerator harvestAllGhostfireAnim()
    {
				
		tribalManager.background.GetComponent<DayNight> ().startBloodySkyAnim (); // big ghost fire will reset the sky anim.
        // The loop runs as many steps as the longest list, harvesting the i-th entry of each list
        // at step i, with 0.1 seconds between steps. For example, 2 big fires, 7 small fires and
        // 12 dirt pieces take 12 steps.
        int max = bigGhostFires.Count;
        max = max > ghostfires.Count ? max : ghostfires.Count;
        max = max > dirtsAndFires.Count ? max : dirtsAndFires.Count;
        for (int i = 0; i < max; i++)
        {
            if (bigGhostFires.Count > i)
            {
                bigGhostFires[i].harvest(gameObject);
            }
            if (ghostfires.Count > i)
            {
                ghostfires[i].harvest(gameObject);
            }
            if (dirtsAndFires.Count > i)
            {
                dirtsAndFires[i].harvest(gameObject);
            }
            yield return new WaitForSeconds(0.1f);
        }
        // The lists are cleared only after every entry has been harvested, and only then are the
        // timer and flag reset for the next round.
        bigGhostFires.Clear();
        ghostfires.Clear();
        dirtsAndFires.Clear();
        ghostfireTimer = 0f;
        harvestingGhostfire = false;
    }
    /// <summary>
    /// Stops only the automatic 30-second harvest in Update. A direct call to harvestAllGhostfire
    /// still works.
    /// </summary>
    public void pauseHarvestGhostfireCountdown()
    {
        pauseHarvestCountdown = true;
    }
    public void resumeHarvestGhostfireCountdown()
    {
        pauseHarvestCountdown = false;
    }

    //tribal event can issue event logic
    private class TribalEventUtility
    {
        /// <summary>
        /// Pairs an eligibility check with a starter. isBootable decides from the reward, the
        /// people manager and the social hub whether the type can run, and startEvent begins it and
        /// returns the issuing NPC.
        /// </summary>
        public TribalEventUtility(IsBootable isBootable, StartEvent startEvent)
        {
            this.isBootable = isBootable;
            this.startEvent = startEvent;
        }

        public IsBootable isBootable;
        public delegate bool IsBootable(OneShotMerchant reward, SLGpeopleManager slgPeopleManager, SocialHub socialHub);
        public StartEvent startEvent;
        public delegate SLGpeople StartEvent(DatabaseManager dbManager, SLGtribalManager slgTribalManager, SLGpeopleManager slgPeopleManager, OneShotMerchant reward);
    }
}
