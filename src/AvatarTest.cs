/*
 * Sets up a standalone scene that builds the people database at startup and lets the user pick
 * country, gender, profession and avatar parts through dropdowns and paired slider and text
 * controls. On OK it spawns the chosen look twice: once as a village Villager and once as a UI
 * worker. updatePanels picks which slider panel is visible and loads each slider's range from the
 * gender's atlas settings, so it has to run after the database components exist in Start. Both
 * spawned figures have their skeleton animations advanced by hand every frame in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AvatarTest : MonoBehaviour
{
    [Serializable]
    public class SliderControl
    {
        public InputField txt;
        public Slider sld;
        PeopleAtlasDatabase.Interval inv;

        public void init()
        {
            txt.onEndEdit.AddListener(onValueChangedByTextField);
            sld.onValueChanged.AddListener(onValueChangedBySlider);
        }

        public void setInterval(PeopleAtlasDatabase.Interval inv)
        {
            this.inv = inv;
            sld.minValue = inv.start;
            sld.maxValue = inv.end;
            // Re-applies the current slider value so it is clamped to the new range and the text
            // field shows it.
            onValueChangedBySlider(sld.value);
        }

        public void onValueChangedBySlider(float f)
        {
            updateValue(Mathf.FloorToInt(f));
        }

        public void onValueChangedByTextField(string s)
        {
            // Text that is not an integer falls back to the slider's current value.
            int v;
            updateValue(int.TryParse(s, out v) ? v : getValue());
        }

        void updateValue(int input)
        {
            input = inv.clamp(input);
            // Writing the slider can fire its own listener, which feeds the same integer back
            // through here, so the two controls settle on one value.
            sld.value = input;
            txt.text = input.ToString();
        }

        public int getValue()
        {
            // Fractional slider positions are floored, so 4.9 reads as 4.
            return Mathf.FloorToInt(sld.value);
        }
    }

    [Header("---- Components -----------------------------------")]
    public Transform villagerAnchor;
    public Transform workerAnchor;
    Villager villager;
    UIWorker worker;
    PeopleAtlasManager pam;

    [Header("---- General UI -----------------------------------")]
    public Dropdown countryDpl;
    public Dropdown genderDpl;
    public Dropdown professionDpl;
    public Toggle specialChk;
    public Button okBtn;

    [Header("---- Normal Setting Panel -------------------------")]
    public GameObject normalPnl;
    public SliderControl colorSC;
    public SliderControl hairSC;
    public SliderControl headSC;
    public SliderControl bodySC;

    [Header("---- Special Setting Panel -------------------------")]
    public GameObject specialPnl;
    public SliderControl specialSC;

    void Start()
    {
        GameObject databaseGO = new GameObject();
        databaseGO.name = "Database";
        DatabaseManager dbManager = databaseGO.AddComponent<DatabaseManager>();
        dbManager.initialize();

        //need to hack because i am too lazy to fill in the filters in the database manager.
        dbManager.professionSettings.Add(People.Profession.hunter, new People.Setting(People.Profession.hunter, People.Type.worker, HouseType.farmhouse, 0f, 0, 0, 0, 0, 0, 0, 0, 0));
        dbManager.professionSettings.Add(People.Profession.farmer, new People.Setting(People.Profession.farmer, People.Type.worker, HouseType.farmhouse, 0f, 0, 0, 0, 0, 0, 0, 0, 0));
        dbManager.professionSettings.Add(People.Profession.fisherman, new People.Setting(People.Profession.fisherman, People.Type.worker, HouseType.farmhouse, 0f, 0, 0, 0, 0, 0, 0, 0, 0));
        dbManager.professionSettings.Add(People.Profession.clamFarmer, new People.Setting(People.Profession.clamFarmer, People.Type.worker, HouseType.farmhouse, 0f, 0, 0, 0, 0, 0, 0, 0, 0));
        dbManager.professionSettings.Add(People.Profession.lumberjack, new People.Setting(People.Profession.lumberjack, People.Type.worker, HouseType.gatheringCamp, 0f, 0, 0, 0, 0, 0, 0, 0, 0));
        dbManager.professionSettings.Add(People.Profession.miner, new People.Setting(People.Profession.miner, People.Type.worker, HouseType.gatheringCamp, 0f, 0, 0, 0, 0, 0, 0, 0, 0));
        dbManager.professionSettings.Add(People.Profession.beekeeper, new People.Setting(People.Profession.beekeeper, People.Type.worker, HouseType.apiary, 0f, 0, 0, 0, 0, 0, 0, 0, 0));

        databaseGO.AddComponent<NPCatlasManager>().initialize();

        pam = databaseGO.AddComponent<PeopleAtlasManager>();
        pam.initialize();

        //initialize the controls' event listem.
        colorSC.init();
        hairSC.init();
        headSC.init();
        bodySC.init();
        specialSC.init();

        updatePanels();
    }

    void Update()
    {

        // The skeleton animations are stepped here with the frame time, so the figures only move
        // while this component updates.
        if (villager != null)
            villager.sAnim.Update(Time.deltaTime);

        if (worker != null)
            worker.villager.sAnim.Update(Time.deltaTime);
    }

    public void updatePanels()
    {
        // Dropdown indices start at zero while the gender values used here start at one, so the
        // first option maps to gender 1.
        People.Gender gender = (People.Gender) (genderDpl.value + 1);
        if (specialChk.isOn)
        {
            normalPnl.SetActive(false);
            specialPnl.SetActive(true);

            // The special panel has a single slider whose range is the gender's theme interval.
            specialSC.setInterval(PeopleAtlasDatabase.getSpecialSetting(gender).theme);
        }
        else
        {
            normalPnl.SetActive(true);
            specialPnl.SetActive(false);

            var normalSet = PeopleAtlasDatabase.getNormalSetting(gender);
            colorSC.setInterval(normalSet.color);
            hairSC.setInterval(normalSet.hair);
            headSC.setInterval(normalSet.head);
            bodySC.setInterval(normalSet.body);
        }
    }

    public void onOkBtn()
    {
        //collect info.
        People.Gender gender = (People.Gender) (genderDpl.value + 1);
        // Profession options are listed from hunter onward: index 0 gives hunter, and each next
        // index gives the next profession value.
        People.Profession job = (People.Profession) (professionDpl.value + (int)People.Profession.hunter);
        int country = countryDpl.value + 1;

        People.Data.Avatar newAvatar;

        if (specialChk.isOn) {
            newAvatar = PeopleAtlasDatabase.createAvatarByID(gender, specialSC.getValue());
        } else {
            // The colour choice is packed into the hundreds of the hair and head IDs. For colour
            // 3, hair 5 and head 2 the avatar gets 305 and 302, while the body ID stays unpacked.
            int cc = colorSC.getValue() * 100;
            newAvatar = new People.Data.Avatar(cc + hairSC.getValue(), cc + headSC.getValue(), bodySC.getValue());
        }

        //creating villager.
        if (villager != null)
            Destroy(villager.gameObject);

        // A throwaway People record with placeholder stats carries the avatar, and both the
        // villager and the worker are built from this same object.
        People npc = new People(new People.Data(0, gender, "dummy", job, 1, 1, -1, Element.none, 1f, 1f, 1f, 1f, 1, new int[3], newAvatar), (TribalInfoObject)null, (DinoDynamicInfoObject)null, (GuildSummaryInfoObject)null);
        Transform villagerPrefab = Resources.Load<Transform>("People/People");
        villager = Instantiate(villagerPrefab, villagerAnchor.position, Quaternion.identity).GetComponent<Villager>();
        villager.initialize(npc, country, true);
        villager.sAnim.state.SetAnimation(0, "idle_village", true);
        // Stepping by zero applies the idle pose at once instead of waiting for the next Update.
        villager.sAnim.Update(0f);
        villager.transform.parent = villagerAnchor;
        // After parenting, the local scale is reset to one so the figure takes the anchor's scale.
        villager.transform.localScale = Vector3.one;

        //creating worker.
        if (worker != null)
            Destroy(worker.gameObject);

        worker = UIWorker.create(npc, country);
        worker.setCutoff(true, new Vector4(-1000, -1000, 2000, 2000));
        worker.villager.sAnim.state.SetAnimation(0, "idle", true);
        worker.transform.parent = workerAnchor;
        // The worker is placed at the anchor's origin, while the villager keeps the world position
        // it was spawned at.
        worker.transform.localPosition = Vector3.zero;
        worker.transform.localScale = Vector3.one;
    }
}
