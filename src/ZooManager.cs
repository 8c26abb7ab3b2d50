/*
 * Lays out the tribe's dino zoos and their neighbouring buildings along one horizontal row at
 * ground height, with X positions taken from getPositionX by slot number. initialize spawns a zoo
 * for each saved record, then places the lab left of slot 1 and a build sign at the next free slot
 * while more zoos are allowed. It then chains the arena, backdoor and war tower to the right of
 * the last zoo. startBuilding adds one zoo at the next slot and charges its cost. The zoos list is
 * shared state that both the slot numbering and the expansion limit read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ZooManager : MonoBehaviour
{
    public const float totemWidth = 51f;
    public const float landWidth = 11.8f;

    public List<Zoo> zoos = new List<Zoo>();
    public float ground { get; private set; }
    public float layer { get; private set; }

    private DatabaseManager dbManager;
    private TribalManager tribalManager;

    private Transform zooLayer;
    public Zoo ArenaZoo;
    public DinoLab dinoLab;
    public BuildZooSign buildZooSign;
    public Backdoor backdoor;
    public NationWarTower warTower;
    public Transform zooPrefab;

    public IEnumerator initialize(TribalManager tribalManager)
    {
        dbManager = DatabaseManager.getRuntime();
        this.tribalManager = tribalManager;
        zooLayer = GameObject.Find("HouseLayer").transform;

        ground = tribalManager.ground;
        zooPrefab = Resources.Load<Transform>("DinoZoos/DinoZoo");

        //Instantiate dino zoos.
        foreach (DinoZooInfoObject zi in tribalManager.tribe.dinoZoos)
        {
            yield return StartCoroutine(instantiateZoo(zi, null));
        }

        //Instantiate dino lab.
        Transform dinoLabPrefab = Resources.Load<Transform>("DinoZoos/DinoLab");
        dinoLab = Instantiate(dinoLabPrefab, getPosition(1) + Vector3.left * 7.5f, Quaternion.identity).GetComponent<DinoLab>();

        if (isExpandable())
        {
            Transform signPrefab = Resources.Load<Transform>("Houses/Enter/BuildZooSign");
            buildZooSign = Instantiate(signPrefab, getPosition(zoos.Count + 1) + Vector3.left, Quaternion.identity).GetComponent<BuildZooSign>();
            buildZooSign.initialize(tribalManager);
        }

        // The arena sits 19 units past the last zoo when a build sign occupies the gap, and 12.2
        // units past it otherwise.
        Transform arenaZooPrebab = Instantiate(zooPrefab, zoos[zoos.Count - 1].transform.position + Vector3.right * (isExpandable() ? 19 : 12.2f), Quaternion.identity);
        arenaZooPrebab.name = "Arena";
        ArenaZoo = arenaZooPrebab.GetComponent<Zoo>();
        ArenaZoo.type = Zoo.Type.arena;
        // The arena's record carries only the tribe's arena attacker dino id; its other numeric
        // fields are -1.
        DinoZooInfoObject dinoZooInfoObject = new DinoZooInfoObject(-1, -1, dbManager.tribeInfo.arenaAttackerDinoId, -1, false);
        yield return StartCoroutine(ArenaZoo.initialize(tribalManager, dinoZooInfoObject));
        Transform backdoorPrefab = Resources.Load<Transform>("DinoZoos/Backdoor");
        backdoor = Instantiate(backdoorPrefab, arenaZooPrebab.transform.position + Vector3.right * 7, Quaternion.identity).GetComponent<Backdoor>();

        Transform warTowerPrefab = Resources.Load<Transform>("NationWar/NationWarTower");
        warTower = Instantiate(warTowerPrefab, backdoor.transform.position + Vector3.right * 7, Quaternion.identity).GetComponent<NationWarTower>();
        warTower.initialize();
    }

    public IEnumerator instantiateZoo(DinoZooInfoObject zi, Action<Zoo> setZoo)
    {
        Transform newPlot = Instantiate(zooPrefab, getPosition(zi.positionID), zooPrefab.localRotation);
        Zoo newZoo = newPlot.GetComponent<Zoo>();
        // The zoo is added to the list and handed to setZoo only after its own initialize
        // finishes.
        yield return StartCoroutine(newZoo.initialize(tribalManager, zi));

        //Add to zoo list.
        zoos.Add(newZoo);
        if (setZoo != null)
            setZoo(newZoo);
    }

    public void destroy()
    {
        foreach (Zoo z in zoos)
            z.destroy();

        if (dinoLab != null)
            Destroy(dinoLab.gameObject);
        if (buildZooSign != null)
            Destroy(buildZooSign.gameObject);
        if (backdoor != null)
            Destroy(backdoor.gameObject);
        if (warTower != null)
            Destroy(warTower.gameObject);
        if (ArenaZoo != null)
            Destroy(ArenaZoo.gameObject);

        // Only this component is destroyed; the GameObject it sits on stays.
        Destroy(this);
    }

    public IEnumerator startBuilding()
    {
        DinoZooInfoObject zi = new DinoZooInfoObject();
        // Slots are numbered from 1, so with three zoos the new one takes slot 4.
        zi.positionID = tribalManager.zooManager.zoos.Count + 1;
        zi.profitStartTime = DatabaseManager.now;
        tribalManager.tribe.dinoZoos.Add(zi);
        Zoo target = null;
        yield return StartCoroutine(tribalManager.zooManager.instantiateZoo(zi, (newZoo) => {
            target = newZoo;
        }));

        // The database call runs as its own coroutine and is not waited for. The wood and stone
        // below are deducted at once, using the level-1 zoo costs.
        StartCoroutine(dbManager.createDinoZoo(zi));

        int wood = dbManager.houseSettings[(int)HouseType.dinoZoo][1].requiredWood;
        int stone = dbManager.houseSettings[(int)HouseType.dinoZoo][1].requiredStone;
        dbManager.tribeInfo.wood -= wood;
        dbManager.tribeInfo.stone -= stone;

        tribalManager.expandZoo();
        tribalManager.gainExp(DatabaseManager.EventType.createZoo);
        dbManager.missionCenter.updateMissionProgress();

        // This flag is read by getNewConstructedZoo, which returns the first zoo carrying it.
        target.newConstructed = true;
    }

    public Vector3 getPosition(int positionID)
    {
        return new Vector3(getPositionX(positionID), ground, zooLayer.position.z);
    }

    public static float getPositionX(float positionID)
    {
        // Slot 0 is at x = 0. Slot 1 is at 51 + 11.8 − 5.9 = 56.9, and each further slot adds
        // 11.8, so slot 2 is at 68.7.
        if (positionID == 0)
            return 0f;
        return totemWidth + landWidth * positionID - 5.9f;
    }

    public bool isExpandable()
    {
        return zoos.Count < tribalManager.dbManager.buildLimit[tribalManager.dbManager.buildLimit.Count].dinoZoo;
    }

    public Zoo getNewConstructedZoo()
    {
        foreach (Zoo z in zoos)
        {
            if (z.newConstructed)
                return z;
        }
        return null;
    }
}
