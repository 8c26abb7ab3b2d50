/*
 * Drives the left and right arrow buttons of the building dialogs, stepping through buildings
 * grouped into linked sections. NavibarManager builds the chain of sections, one per
 * NaviBuildingSectionID, and tracks the current section. Each NaviBuildingSection holds its
 * buildings by index along with the current index. Stepping past a section's end crosses to the
 * nearest building of the neighbouring section. Blocked sections are unlinked, and
 * refreshSectionQueue relinks the open sections along the fixed staticRightSection chain so the
 * arrows skip the blocked ones.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public class HouseNaviBar : MonoBehaviour
{
    /// <summary>
    /// The values double as chain positions. add finds the previous section by casting its counter
    /// minus one to this type, so values must run 0, 1, 2 … in the order sections are added.
    /// </summary>
    public enum NaviBuildingSectionID
    {
        Postoffice = 0,
        Tower = 1,
        Totem = 2,
        EvoWorkshop = 3,

        #region Farm Dialog
        GatheringCamp = 4,
        Farmhouse = 5,
        Apiary = 6,
        #endregion

        Barrack = 7,
        HealingShrine = 8,

        DinoLab = 9,
        Zoo = 10
    }

    private class NavibarManager
    {
        TribalManager tribalManager;
        /// <summary>
        /// Number of sections added so far, which is also the ID the next added section is expected
        /// to have.
        /// </summary>
        private int naviIndex;

        #region NaviBuildingSectionQueue
        public NavibarManager(TribalManager tribalManager)
        {
            this.tribalManager = tribalManager;
            this.naviBuildingSectionQueue = new Dictionary<NaviBuildingSectionID, NaviBuildingSection>();
        }

        public NaviBuildingSection curNaviBuildingSection { get; private set; }

        /// <summary>
        /// Sections looked up by ID; the links between them are stored in the sections, not in this
        /// dictionary.
        /// </summary>
        Dictionary<NaviBuildingSectionID, NaviBuildingSection> naviBuildingSectionQueue;

        #region Comparison
        /// <summary>
        /// Each section starts with a one-element array, so a call without a building holds a
        /// single null entry until updateTowersQueue or updateZoosQueue replaces it. The new
        /// section is linked after the previously added one as both its live and static right
        /// neighbour. A repeated ID makes Dictionary.Add throw.
        /// </summary>
        public void add(NaviBuildingSectionID positionID, object building = null)
        {
            NaviBuildingSection newSection = new NaviBuildingSection(positionID, new System.Object[] { building });

            if (naviIndex == 0)
            {
                naviBuildingSectionQueue.Add(positionID, newSection);
            }
            else
            {
                int key = naviIndex - 1;
                NaviBuildingSection anteriorSection = naviBuildingSectionQueue[(NaviBuildingSectionID)key];
                anteriorSection.rightSection = newSection;
                anteriorSection.staticRightSection = newSection;
                newSection.leftSection = anteriorSection;
                naviBuildingSectionQueue.Add(positionID, newSection);
            }

            naviIndex++;
        }

        public void updateTowersQueue()
        {
            // Towers are copied and sorted by positionID from high to low, e.g. 3, 2, 1.
            List<Tower> newTowerList = new List<Tower>(tribalManager.houseManager.towers);
            newTowerList.Sort(delegate(Tower x, Tower y) { return y.positionID.CompareTo(x.positionID); });
            this.naviBuildingSectionQueue[NaviBuildingSectionID.Tower].updateBuildings(newTowerList.ToArray());
        }

        public void updateZoosQueue()
        {
            List<Zoo> newZooList = new List<Zoo>();

            // Only zoos holding a dino can be navigated to. They are ordered by positionID from
            // low to high, and the arena zoo is appended last when its type is arena.
            foreach (Zoo zoo in tribalManager.zooManager.zoos)
            {
                if (zoo.dino != null)
                {
                    newZooList.Add(zoo);
                }
            }

            newZooList.Sort(delegate(Zoo x, Zoo y) { return x.positionID.CompareTo(y.positionID); });

            if (tribalManager.zooManager.ArenaZoo.type == Zoo.Type.arena)
            {
                newZooList.Add(tribalManager.zooManager.ArenaZoo);
            }

            this.naviBuildingSectionQueue[NaviBuildingSectionID.Zoo].updateBuildings(newZooList.ToArray());
        }
        #endregion


        /// <summary>
        /// Both lists are rebuilt first, so the target is searched among the current towers and
        /// zoos.
        /// </summary>
        public NaviBuildingSection setCurNaviSection(NaviBuildingSectionID sectionID, object target)
        {
            updateTowersQueue();
            updateZoosQueue();

            this.curNaviBuildingSection = this.naviBuildingSectionQueue[sectionID];
            this.curNaviBuildingSection.findCurBuilding(target);
            return this.curNaviBuildingSection;
        }

        public void setSectionBlock(NaviBuildingSectionID sectionID)
        {
            if (naviBuildingSectionQueue.ContainsKey(sectionID))
            {
                 naviBuildingSectionQueue[sectionID].setBlock();
            }
            else
            {
                Debug.Log("SectionID is not found");
            }
        }

        public void setSectionUnblock(NaviBuildingSectionID sectionID)
        {
            if (naviBuildingSectionQueue.ContainsKey(sectionID))
            {
                naviBuildingSectionQueue[sectionID].setUnblock();
            }
            else
            {
                Debug.Log("SectionID is not found");
            }
        }

        /// <summary>
        /// For every open section, points rightSection at the nearest open section further along
        /// the static chain and sets that section's leftSection back, rebuilding the links that
        /// setBlock cut.
        /// </summary>
        public void refreshSectionQueue()
        {
            NaviBuildingSection nextSection = null;

            foreach (KeyValuePair<NaviBuildingSectionID, NaviBuildingSection> keyValuePair in naviBuildingSectionQueue)
            {
                if (!keyValuePair.Value.isBlocking())
                {
                    nextSection = findNextUnblockSection(keyValuePair.Value);
                    keyValuePair.Value.rightSection = nextSection;

                    if (nextSection != null)
                    {
                        nextSection.leftSection = keyValuePair.Value;
                    }
                } 
            }
        }

        /// <summary>
        /// Walks staticRightSection from the section itself and returns the first open section.
        /// Example with A, B, C where B is blocked: starting from A it passes B and returns C. If
        /// the walk reaches the end of the chain on a blocked section or on the start section, it
        /// returns null.
        /// </summary>
        private NaviBuildingSection findNextUnblockSection(NaviBuildingSection section)
        {
            NaviBuildingSection nextSection = naviBuildingSectionQueue[section.sectionID];

            while (true)
            {
                if (nextSection.staticRightSection == null)
                {
                    if (nextSection == section || nextSection.isBlocking())
                    {
                        nextSection = null;
                    }
                    break;
                }

                nextSection = nextSection.staticRightSection;

                if (!nextSection.isBlocking())
                {
                    break;
                }
            }

            return nextSection;
        }
        #endregion

        #region Get Target Building
        /// <summary>
        /// At the section's last building the step crosses into the right neighbour's first
        /// building; show only displays the right button when such a target exists.
        /// </summary>
        public object getRightBuilding()
        {
            if (this.curNaviBuildingSection.checkIsRightSectionEnd())
            {
                return this.curNaviBuildingSection.rightSection.getLeftmostBuilding();
            }
            else
            {
                return this.curNaviBuildingSection.getRightBuilding();
            }
        }
        
        /// <summary>
        /// Mirror of getRightBuilding: at the first building it takes the left neighbour's last
        /// building.
        /// </summary>
        public object getLeftBuilding()
        {
            if (this.curNaviBuildingSection.checkIsLeftSectionEnd())
            {
                return this.curNaviBuildingSection.leftSection.getRightmostBuilding();
            }
            else
            {
                return this.curNaviBuildingSection.getLeftBuilding();
            }
        }
        #endregion
    }

    /// <summary>
    /// staticRightSection keeps the order set by add and is never cleared; leftSection and
    /// rightSection are the live links that skip blocked sections.
    /// </summary>
    private class NaviBuildingSection
    {
        public NaviBuildingSection leftSection, rightSection, staticRightSection;

        /// <summary>
        /// Stays -1 until findCurBuilding finds a match.
        /// </summary>
        private int curBuildingIndex = -1;
        private object curBuilding;
        private bool block;
        /// <summary>
        /// Buildings keyed 0 to n-1 in navigation order.
        /// </summary>
        private Dictionary<int, object> subBuildings = new Dictionary<int, object>();

        #region Constructor
        public NaviBuildingSection(NaviBuildingSectionID sectionID, System.Object[] buildings = null)
        {
            this.sectionID = sectionID;
            this.updateBuildings(buildings);
        }
        #endregion

        public NaviBuildingSectionID sectionID { get; private set; }

        #region Order building methods
        #region Check order queue state
        public bool isBlocking()
        {
            return this.block;
        }
        #endregion

        /// <summary>
        /// Matches by reference; if nothing matches, the previous index is kept.
        /// </summary>
        public void findCurBuilding(object curBuilding)
        {
            foreach (KeyValuePair<int,object> keyValuePair in subBuildings)
            {
                if (keyValuePair.Value == curBuilding)
                {
                    this.curBuildingIndex = keyValuePair.Key;
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces all entries and keys them by array position; add always passes an array.
        /// </summary>
        public void updateBuildings(System.Object[] buildings)
        {
            subBuildings.Clear();
            for (int index = 0; index < buildings.Length; index++)
            {
                subBuildings.Add(index, buildings[index]);
            }
        }

        /// <summary>
        /// Cuts this section out of the live links on both sides. staticRightSection is left as it
        /// is, so refreshSectionQueue can route around the blocked section.
        /// </summary>
        public void setBlock()
        {
            if (rightSection != null)
            {
                rightSection.leftSection = null;
            }
           

            if (leftSection != null)
            {
                leftSection.rightSection = null;
            }
            

            leftSection = null;
            rightSection = null;
            this.block = true;
        }

        /// <summary>
        /// Only clears the flag; the links come back on the next refreshSectionQueue.
        /// </summary>
        public void setUnblock()
        {
            this.block = false;
        }

        /// <summary>
        /// True at index 0 or below.
        /// </summary>
        public bool checkIsLeftSectionEnd()
        {
            return this.curBuildingIndex - 1 < 0;
        }

        /// <summary>
        /// True at the last index or beyond. With 3 buildings, index 2 gives 3 &gt; 2; an empty
        /// section counts as ended at its start index of -1.
        /// </summary>
        public bool checkIsRightSectionEnd()
        {
            return this.curBuildingIndex + 1 > this.subBuildings.Count - 1;
        }

        public int getbuildingsAmount()
        {
            return this.subBuildings.Count;
        }
        #endregion

        #region Building methods
        /// <summary>
        /// Reads the last key; on an empty section that key is -1 and the lookup throws.
        /// </summary>
        public object getRightmostBuilding()
        {
            return this.subBuildings[this.subBuildings.Count - 1];
        }

        public object getLeftmostBuilding()
        {
            return this.subBuildings[0];
        }

        /// <summary>
        /// No bounds check here; callers test checkIsLeftSectionEnd or checkIsRightSectionEnd
        /// first.
        /// </summary>
        public object getLeftBuilding()
        {
            int nextIndex = curBuildingIndex - 1;
            return subBuildings[nextIndex];
        }

        public object getRightBuilding()
        {
            int nextIndex = curBuildingIndex + 1;
            return subBuildings[nextIndex];
        }
        #endregion
    }

    private WindowManager windowManager;
    private HouseDialogs houseDialogs;

    public UIScreenButton leftBtn;
    public UIScreenButton rightBtn;

    private NavibarManager naviBarManager;
    private NaviBuildingSection curNaviSection;

    #region Instance Construct
    /// <summary>
    /// Sections are added in ID order, which add depends on. Tower and Zoo get their real buildings
    /// later, in setCurNaviSection.
    /// </summary>
    public void initialize(TribalManager tribalManager, WindowManager windowManager)
    {
        this.windowManager = windowManager;
        this.houseDialogs = this.transform.parent.GetComponent<HouseDialogs>();
        this.naviBarManager = new NavibarManager(tribalManager);
        this.naviBarManager.add(NaviBuildingSectionID.Postoffice, tribalManager.houseManager.postoffice);
        this.naviBarManager.add(NaviBuildingSectionID.Tower);

        this.naviBarManager.add(NaviBuildingSectionID.Totem, tribalManager.houseManager.totem);
        this.naviBarManager.add(NaviBuildingSectionID.EvoWorkshop, tribalManager.houseManager.evoWorkshop);
        this.naviBarManager.add(NaviBuildingSectionID.GatheringCamp, tribalManager.houseManager.gatheringCamp);
        this.naviBarManager.add(NaviBuildingSectionID.Farmhouse, tribalManager.houseManager.farmhouse);
        this.naviBarManager.add(NaviBuildingSectionID.Apiary, tribalManager.houseManager.apiary);
        this.naviBarManager.add(NaviBuildingSectionID.Barrack, tribalManager.houseManager.barrack);
        this.naviBarManager.add(NaviBuildingSectionID.HealingShrine, tribalManager.houseManager.healingShrine);

        this.naviBarManager.add(NaviBuildingSectionID.DinoLab, tribalManager.zooManager.dinoLab);
        this.naviBarManager.add(NaviBuildingSectionID.Zoo);

        // Each button sits one unit below the window manager's left or right anchor, offset -2 on
        // z, and calls moveToLeft or moveToRight by name.
        this.leftBtn.transform.position = windowManager.left.position + new Vector3(0, -1,-2);
        this.leftBtn.target = this.transform;
        this.leftBtn.methodName = "moveToLeft";
        this.leftBtn.parameter = 1f;

        this.rightBtn.transform.position = windowManager.right.position + new Vector3(0, -1,-2);
        this.rightBtn.target = this.transform;
        this.rightBtn.methodName = "moveToRight";
        this.rightBtn.parameter = 0f;

        this.hide();
    }
    #endregion

    public void setCurNaviSection(NaviBuildingSectionID sectionID, object target)
    {
        this.curNaviSection = this.naviBarManager.setCurNaviSection(sectionID, target);
    }

    #region NaviButton Events
    public void moveToLeft()
    {
        // Opens the house dialog for the neighbouring building, then turns on the dialog's back
        // control.
        windowManager.insert("houseDialogs", new object[] { this.naviBarManager.getLeftBuilding() });
        houseDialogs.back.turnOn();
    }

    public void moveToRight ()
    {
        windowManager.insert("houseDialogs", new object[] { this.naviBarManager.getRightBuilding() });
        houseDialogs.back.turnOn();
    }
    #endregion

    /// <summary>
    /// Blocks all the given sections before a single relink pass, so a run of neighbouring blocked
    /// sections is skipped as a whole.
    /// </summary>
    public void setSectionsBlock(params NaviBuildingSectionID[] sectionIDs)
    {
        foreach (NaviBuildingSectionID sectionID in sectionIDs)
        {
            naviBarManager.setSectionBlock(sectionID);
        }

        naviBarManager.refreshSectionQueue();
    }

    #region Enable & Disable
    public void show()
    {
        // No section is set before the first setCurNaviSection, so both buttons stay hidden until
        // then.
        if (curNaviSection == null)
            return;

        // The left button shows when there is a building before the current one in this section,
        // or when a left section is linked.
        if(!this.curNaviSection.checkIsLeftSectionEnd() || this.curNaviSection.leftSection != null)
            this.leftBtn.show();

        // The right button also needs the linked right section to hold a building, so an empty Zoo
        // section to the right leaves it hidden.
        if (!this.curNaviSection.checkIsRightSectionEnd() || (this.curNaviSection.rightSection != null && this.curNaviSection.rightSection.getbuildingsAmount() > 0))
            this.rightBtn.show();
    }

    public void hide()
    {
        this.leftBtn.hide();
        this.rightBtn.hide();
    }
    #endregion
}
