/*
 * Models a reward or inventory item as a numeric type code with an amount and a probability,
 * converts it to and from LitJson data, and applies it to a TribalInfoObject. addToTribe uses the
 * code's range to decide where the amount lands: a tribe counter, the dino skin list in the
 * DatabaseManager runtime, the tribe backpack, or nowhere. getMajorType maps a raw code to a broad
 * ItemType by numeric range. The nested SoulBoneInfo decodes six-digit soul bone codes digit by
 * digit into a name, a slot and a star range, and builds a rich text description from localized
 * strings.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class ItemInfoObject
{
    /// <summary>
    /// Set to 1 by default in the int constructor; the JSON constructor reads it from
    /// "probability".
    /// </summary>
    public float probability;
    /// <summary>
    /// Raw item code; its numeric range picks the category in getMajorType and the branch in
    /// addToTribe.
    /// </summary>
    public int type;
    public int amount;

    public ItemInfoObject()
    {
    }

    /// <summary>
    /// probability defaults to 1 when only type and amount are given.
    /// </summary>
    public ItemInfoObject(int type, int amount, float probability = 1)
    {
        init(type, amount, probability);
    }

    public ItemInfoObject(JsonData json)
    {
        // Passes -1 as the default for every key, so an entry without "probability" gets -1, not
        // the 1 used by the int constructor.
        init(JsonToValue.Int(json, "itemId", -1), JsonToValue.Int(json, "amount", -1), JsonToValue.Float(json, "probability", -1));
    }

    public ItemInfoObject(ItemInfoObject other)
    {
        // Copies all three fields; addToTribe uses this so a new backpack entry is a separate
        // object from the reward that created it.
        init(other.type, other.amount, other.probability);
    }

    private void init(int type, int amount, float probability)
    {
        this.type = type;
        this.amount = amount;
        this.probability = probability;
    }

    public JsonData ToObject()
    {
        // Writes the same keys the JSON constructor reads, so a round trip keeps all three fields.
        JsonData data = new JsonData();
        data["itemId"] = type;
        data["amount"] = amount;
        // LitJson's JsonData has no implicit float conversion, so the value is widened to double
        // before it is stored.
        data["probability"] = (double)probability;
        return data;
    }

    public void addToTribe(TribalInfoObject tribe)
    {
        // && binds tighter than ||, so this branch takes codes below 11 or from 16 to 99. Codes 11
        // to 15 and 100 upward go through the getMajorType checks below. A code here that matches
        // no case changes nothing.
        if (type < 11 || type > 15 && type < 100)
        { // 資源跟其他類型
            switch ((DatabaseManager.ItemType)type)
            {
                case DatabaseManager.ItemType.coin:
                    tribe.coin += amount;
                    break;

                case DatabaseManager.ItemType.soulGem:
                    tribe.soulGem += amount;
                    break;

                case DatabaseManager.ItemType.summonPoint:
                    tribe.summonPoint += amount;
                    break;

                case DatabaseManager.ItemType.friendlyPoint:
                    // Goes through addFriendlyPoint instead of adding to a field directly.
                    tribe.addFriendlyPoint(amount);
                    break;

                case DatabaseManager.ItemType.exp:
                    tribe.tribalExp += amount;
                    break;

                case DatabaseManager.ItemType.clover:
                    tribe.clover += amount;
                    break;
                
                case DatabaseManager.ItemType.bandPoint:
                    tribe.bandPoint += amount;
                    break;

                case DatabaseManager.ItemType.rank:
                    tribe.rank += amount;
                    break;

                case DatabaseManager.ItemType.freebieToken:
                    tribe.freebieToken += amount;
                    break;

                case DatabaseManager.ItemType.hocPoint:
                    tribe.hocPoint += amount;
                    break;

                case DatabaseManager.ItemType.meat:
                    // Gathered resources add the value returned by
                    // getAvailableResourceByProfession for the matching profession, not the raw
                    // amount.
                    tribe.meat += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.hunter, amount);
                    break;
                case DatabaseManager.ItemType.grass:
                    tribe.grass += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.farmer, amount);
                    break;
                case DatabaseManager.ItemType.fish:
                    tribe.fish += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.fisherman, amount);
                    break;
                case DatabaseManager.ItemType.shell:
                    tribe.shell += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.clamFarmer, amount);
                    break;
                case DatabaseManager.ItemType.wood:
                    tribe.wood += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.lumberjack, amount);
                    break;
                case DatabaseManager.ItemType.stone:
                    tribe.stone += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.miner, amount);
                    break;
                case DatabaseManager.ItemType.honey:
                    tribe.honey += DatabaseManager.getRuntime().getAvailableResourceByProfession(People.Profession.beekeeper, amount);
                    break;
                // 如果是競技場積分
                case DatabaseManager.ItemType.arenaPoint:
                    tribe.arenaPoint += amount;
                    break;

                //如果是競技場段位
                case DatabaseManager.ItemType.arenaRank:
                    tribe.arenaRank += amount;
                    break;

                case DatabaseManager.ItemType.nationWarScore:
                    // Recognized, but leaves the tribe unchanged.
                    break;
            }
        }
        else if (getMajorType(type) == DatabaseManager.ItemType.peopleCreate)
        { // 族人製作圖(不做儲存)
        }
        else if (getMajorType(type) == DatabaseManager.ItemType.dinoSkin)
        { // 恐龍膚色(記錄)
            // Dino skins are recorded as owned codes in the runtime list, not in the tribe. A code
            // that is already present is not added twice, and amount is ignored.
            DatabaseManager dbm = DatabaseManager.getRuntime();
            if (!dbm.possessDinoSkinsList.Contains(type))
            {
                dbm.possessDinoSkinsList.Add(type);            
            }
        }
        else if (getMajorType(type) == DatabaseManager.ItemType.soulBone)
        { // 魂骨
        }
        else
        {
            // 如果有找到背包內有相同的物品，那就數量相加，否則就加到背包內成為新物品	
            int idx = tribe.backpack.FindIndex(x => x.type == type);
            // Items are merged by type. An existing backpack entry only gains amount and keeps its
            // own probability; otherwise a copy of this item is appended.
            if (idx < 0)
                tribe.backpack.Add(new ItemInfoObject(this));
            else
                tribe.backpack[idx].amount += amount;
        }
    }

    public override string ToString()
    {
        // probability is not included in the text.
        return string.Format("[ItemInfoObject] type = {0}, amount = {1}", type, amount);
    }

    /// 魂骨物品的額外說明 <summary>
    /// （該section為魂骨相關程式碼，若不修改魂骨功能可參考使用）
    /// </summary>
    /// <returns></returns>
    public SoulBoneInfo ToSoulBoneInfo()
    {
        // Only type is decoded; amount and probability are not carried over.
        return new SoulBoneInfo(this);
    }

    /// <summary>
    /// Maps a raw code to its broad category by range. Codes up to 15 (negatives included), 21 to
    /// 27 and 91 to 99 are cast directly. Ranges such as 100 to 299 (rune) or 1001 to 1999
    /// (dinoEggShred) collapse into one category. Codes in the gaps, such as 16, 300, 10000 or
    /// 100000, stay none. Example: 2500 falls in 2001..2999 and returns dinoEgg.
    /// </summary>
    public static DatabaseManager.ItemType getMajorType(int type)
    {
        DatabaseManager.ItemType majorType = DatabaseManager.ItemType.none;
        try
        {
            if (type <= 15)
                majorType = (DatabaseManager.ItemType)type;
            else if (type >= 21 && type <= 27)
                majorType = (DatabaseManager.ItemType)type;
            else if (type > 90 && type < 100)
                majorType = (DatabaseManager.ItemType)type;
            else if (type >= 100 && type < 300)
                majorType = DatabaseManager.ItemType.rune;
            else if (type > 500 && type < 536)
                majorType = DatabaseManager.ItemType.growthItem;
            else if (type > 1000 && type <= 1999)
                majorType = DatabaseManager.ItemType.dinoEggShred;
            else if (type > 2000 && type <= 2999)
                majorType = DatabaseManager.ItemType.dinoEgg;
            else if (type > 3000 && type <= 3080)
                majorType = DatabaseManager.ItemType.battleItem;
            else if (type > 3500 && type <= 3580)
                majorType = DatabaseManager.ItemType.itemManualBook;
            else if (type > 4000 && type < 4354)
                majorType = DatabaseManager.ItemType.peopleEquipment;
            else if (type > 5000 && type <= 5999)
                majorType = DatabaseManager.ItemType.peopleCreate;
            else if (type > 10000 && type < 100000)
                majorType = DatabaseManager.ItemType.dinoSkin;
            else if (type > 100000)
                majorType = DatabaseManager.ItemType.soulBone;
        }
        catch
        {
            Debug.LogError("錯誤的兌換Item type : " + type);
            return DatabaseManager.ItemType.none;
        }
        return majorType;
    }

    /// <summary>
    /// Decoded soul bone attributes. star holds a single level only when the code gives one; for a
    /// range, star is -1 and minStar and maxStar carry the bounds.
    /// </summary>
    public class SoulBoneInfo
    {
        public SoulBoneName name = SoulBoneName.None; //魂骨名稱
        public SoulBonePosition slot; // 魂骨位置
        public int star = -1; // 魂骨在大於6星的時候是顯示 3 - 6星
        public int minStar = -1; // 魂骨物品中小於等於 6星的數量
        public int maxStar = -1; // 魂骨物品中大於 6星的數量

        //建構子
        public SoulBoneInfo()
        {
            name = SoulBoneName.None;
            slot = SoulBonePosition.None;
            star = -1;
            minStar = -1;
            maxStar = -1;
        }

        /// <summary>
        /// Builds from parts that are already split. The ints go through the converters, so
        /// out-of-range values become None with a warning, and all three star fields get the same
        /// value.
        /// </summary>
        public SoulBoneInfo(int soulBoneNameInt, int slotID, int star)
        {
            name = IntConvertToSoulBoneName(soulBoneNameInt);
            slot = IntConvertToSoulBonePosition(slotID);
            this.star = star;
            this.minStar = star;
            this.maxStar = star;
        }

        /// <summary>
        /// Takes name as it is from the SoulBoneInfoObject and converts only slotID.
        /// </summary>
        public SoulBoneInfo(SoulBoneInfoObject info)
        {
            name = info.name;
            slot = IntConvertToSoulBonePosition(info.slotID);
            star = info.star;
            minStar = info.star;
            maxStar = info.star;
        }


        /// <summary>
        /// Decodes a raw item code; init describes the digit layout.
        /// </summary>
        public SoulBoneInfo(int soulBoneID)
        {
            init(soulBoneID);
        }

        public SoulBoneInfo(ItemInfoObject infoObject)
        {
            init(infoObject.type);
        }

        /// <summary>
        /// Expects exactly six digits starting with 1: digits two and three give the name index (0
        /// to 8), digit four the slot (0 to 6), and digits five and six the star bounds. Example:
        /// 103245 gives name 3, slot 2, star -1, minStar 4 and maxStar 5, while 103244 gives star 4
        /// with both bounds 4. Any other shape, including a negative number whose string starts
        /// with '-', only logs a warning and leaves every field at its initial value.
        /// </summary>
        private void init(int soulBoneID)
        {
            string getSoulBoneIDString = soulBoneID.ToString();
            char[] getSoulBoneID = getSoulBoneIDString.ToCharArray();
            if (getSoulBoneID.Length == 6 && getSoulBoneID[0].ToString() == "1")
            {
                // 判定魂骨名稱：
                string soulBoneName = getSoulBoneID[1].ToString() + getSoulBoneID[2].ToString();
                int soulBoneNameInt = Convert.ToInt16(soulBoneName);//做出SoulBoneName enum 型別列表只用來看其value(int)
                // An out-of-range index such as 99 only logs, and name keeps its None initial
                // value.
                if (soulBoneNameInt > -1 && soulBoneNameInt < 9)
                {
                    name = IntConvertToSoulBoneName(soulBoneNameInt);
                }
                else
                {
                    Debug.LogWarning("ItemID : " + getSoulBoneIDString + " Use Error SoulBoneName ID < " + soulBoneNameInt + " > To Convert ");

                }
                // 判定魂骨Slot：
                int soulBoneSlotInt = Convert.ToInt16(getSoulBoneID[3].ToString());
                // Slot digits 7 to 9 only log, and slot keeps its default value.
                if (soulBoneSlotInt >= 0 && soulBoneSlotInt < 7)
                {
                    slot = IntConvertToSoulBonePosition(soulBoneSlotInt);
                }
                else
                {
                    Debug.LogWarning("ItemID : " + getSoulBoneIDString + " Use Error SoulBonePosition ID < " + soulBoneSlotInt + " > To Convert ");
                }
                // 判定魂骨星級：
                if (getSoulBoneID[4] == getSoulBoneID[5])
                {
                    star = Convert.ToInt16(getSoulBoneID[4].ToString());
                    minStar = star;
                    maxStar = star;

                }
                else
                {
                    star = -1;
                    minStar = Convert.ToInt16(getSoulBoneID[4].ToString());
                    maxStar = Convert.ToInt16(getSoulBoneID[5].ToString());
                }
            }
            else
            {
                Debug.LogWarning("ItemID : " + getSoulBoneIDString + " Use Error ID To Convert SoulBoneInfo");
            }
        }


        /// <summary>
        /// get soul bone information : name and slot id 
        /// </summary>
        /// <param name="soulBoneID">Item id</param>
        /// <returns>Item SoulBoneInfo class</returns>
        public static ItemInfoObject.SoulBoneInfo getSoulBoneInfo(int soulBoneID)
        {
            return new ItemInfoObject.SoulBoneInfo(soulBoneID);
        }


        /// <summary>
        /// 傳入魂骨種類Int 回傳魂骨種類名稱列舉
        /// </summary>
        /// <param name="id">判定數字</param>
        /// <returns> Item SoulBoneName</returns>
        public static SoulBoneName IntConvertToSoulBoneName(int id)
        {
            SoulBoneName name = SoulBoneName.None;
            // 0 is mapped to random explicitly, 1 to 8 are cast directly, and anything else logs
            // and returns None.
            if (id > -1 && id < 9)
            {
                if (id == 0)
                {
                    name = SoulBoneName.random;
                }
                else
                {
                    name = (SoulBoneName)id;
                }
            }
            else
            {
                Debug.LogWarning(" Use Error SoulBoneName ID < " + id + " > To Convert ");
            }

            return name;
        }

        /// <summary>
        /// 傳入魂骨位置Int 回傳魂骨種類名稱列舉
        /// </summary>
        /// <param name="id">判定數字</param>
        /// <returns>Item SoulBonePosition</returns>
        public static SoulBonePosition IntConvertToSoulBonePosition(int id)
        {
            SoulBonePosition column = SoulBonePosition.None;
            // Slots follow the same scheme: 0 becomes random, 1 to 6 are cast, and anything else
            // logs and returns None.
            if (id >= 0 && id < 7)
            {
                if (id == 0)
                {
                    column = SoulBonePosition.random;
                }
                else
                {
                    column = (SoulBonePosition)id;
                }
            }
            else
            {
                Debug.LogWarning(" Use Error SoulBonePosition ID < " + id + " > To Convert ");
            }

            return column;
        }

        /// <summary>
        /// 確認Item 是否符合 : 1 XX 0~7 0~6 0~6 的格式 。
        /// 這樣就是完整的Item ID，其中前兩碼會是魂骨名稱，第三個是Slot ，最後兩碼是星等。
        /// </summary>
        /// <param name="id">Item ID</param>
        /// <returns>true : ok ; false : error</returns>
        public static bool checkItemID(int id)
        {
            // Uses the same digit layout as init but with stricter checks. The slot digit must be
            // 1 to 6 and both star digits at most 6, and the first failure logs and returns false.
            // Example: 103245 passes, 103045 fails on the slot, and 103275 fails on the stars.
            string getSoulBoneIDString = id.ToString();
            char[] getSoulBoneID = getSoulBoneIDString.ToCharArray();
            if (getSoulBoneID.Length == 6 && getSoulBoneID[0].ToString() == "1")
            {
                // 判定魂骨名稱：
                string soulBoneName = getSoulBoneID[1].ToString() + getSoulBoneID[2].ToString();
                int soulBoneNameInt = Convert.ToInt16(soulBoneName);//做出SoulBoneName enum 型別列表只用來看其value(int)
                if (soulBoneNameInt > -1 && soulBoneNameInt < 9)
                {
                }
                else
                {
                    Debug.LogWarning("ItemID : " + getSoulBoneIDString + " Use Error SoulBoneName ID < " + soulBoneNameInt + " > To Convert ");
                    return false;
                }
                // 判定魂骨Slot：
                int soulBoneSlotInt = Convert.ToInt16(getSoulBoneID[3].ToString());
                if (soulBoneSlotInt > 0 && soulBoneSlotInt < 7)
                {
                }

                else
                {
                    Debug.LogWarning("ItemID : " + getSoulBoneIDString + " Use Error SoulBonePosition ID < " + soulBoneSlotInt + " > To Convert ");
                    return false;
                }
                // 判定魂骨星級：
                int star1 = Convert.ToInt16(getSoulBoneID[4].ToString());
                int star2 = Convert.ToInt16(getSoulBoneID[5].ToString());
                if (star1 > 6 || star2 > 6)
                {
                    Debug.LogWarning("star Number Error ");
                    return false;
                }
              
            }
            else
            {
                Debug.LogWarning("ItemID : " + getSoulBoneIDString + " Use Error ID To Convert SoulBoneInfo");
                return false;
            }

            return true;
        }


        /// <summary>
        ///  傳入魂骨道具ID 回傳名稱與相關資訊
        /// </summary>
        /// <param name="id">傳入魂骨道具ID</param>
        /// <returns>delivery param meanning </returns>
        public static string soulBoneItemName(int id)
        {
            string soulBoneString = string.Empty;

            // Four localized labels: captions for name, position and star, plus the text shown for
            // random values.
            string prefix = DatabaseManager.getRuntime().localeString("items", "soulBone", "type", "desc");
            string position = DatabaseManager.getRuntime().localeString("items", "soulBone", "position", "desc");
            string star = DatabaseManager.getRuntime().localeString("items", "soulBone", "star", "desc");
            string RandomText = DatabaseManager.getRuntime().localeString("items", "soulBone", "random", "desc");
            string positionName = string.Empty;
            string soulBoneName = string.Empty;
            string starLevel = string.Empty;

            // An invalid id still yields an object, holding the initial values that init left in
            // place.
            SoulBoneInfo item = new SoulBoneInfo(id);

            // The four branches cover every mix of random and fixed name and slot. A random part
            // shows the random text instead of a looked-up title.
            if (item.name == SoulBoneName.random && item.slot == SoulBonePosition.random)
            {
                soulBoneName += RandomText;
                positionName += RandomText;
            }
            else if (item.name == SoulBoneName.random && item.slot != SoulBonePosition.random)
            {
                soulBoneName += RandomText;
                positionName += SoulBoneInfoObject.getPostionName(item.slot);
            }
            else if (item.name != SoulBoneName.random && item.slot == SoulBonePosition.random)
            {
                soulBoneName += SoulBoneInfoObject.getSoulBoneTitleName(item.name);
                positionName += RandomText;
            }
            else if (item.name != SoulBoneName.random && item.slot != SoulBonePosition.random)
            {
                soulBoneName += SoulBoneInfoObject.getSoulBoneTitleName(item.name);
                positionName += SoulBoneInfoObject.getPostionName(item.slot);
            }

            // Example: 103245 has bounds 4 and 5, so starLevel becomes the random text followed by
            // " 4 ~ 5"; 103244 shows only 4.
            if (item.maxStar == item.minStar)
            {
                starLevel += item.maxStar;
            }
            else
            {
                starLevel += RandomText + " " + item.minStar + " ~ " + item.maxStar;
            }

            // A Unity rich text size tag wraps three caption and value pairs, joined by the
            // literal <p> marker.
            soulBoneString = "<size=30>" + prefix + soulBoneName + "<p>" + position + positionName +
                "<p>" + star + starLevel + "</size>";

            return soulBoneString;
        }
    }
}
