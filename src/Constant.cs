/*
 * Holds the game's fixed tables and lookup helpers: achievement definitions, trophy thresholds per
 * level and difficulty, screen and timing constants, and a color for each material name.
 * GetAchievementDataList picks one of two achievement tables from the ABTest.IsNewSkin result on
 * every call. GetAchievementData and GetEnvironmentDataList read through it, so every achievement
 * query follows the same choice. GetLevelId and GetTrophyRecord combine a level number with a
 * Difficulty value. GetColor resolves names through a switch and keeps each result in a static
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Constant : MonoBehaviour
{
    // Play mode.
    public enum PlayMode
    {
        Swipe,
        Gyro,
        UNCHECKED,
    }

    // Achievement reward type.
    public enum AchievementRewardType
    {
        /// <summary>
        /// Tells which kind of item itemId refers to; GetEnvironmentDataList filters on
        /// Environment.
        /// </summary>
        Player,
        Environment,
    }

    // Achievement condition.
    public enum AchievementCondition
    {
        /// <summary>
        /// Entries with None (ids 1 and 41) have param1 0. AchievementUtil logs an error for None
        /// and never clears such an entry, giving empty text and zero progress instead.
        /// </summary>
        None,

        // param1 : Gem number.
        PickupXGems,

        // param1 : Play number.
        PlayXGames,

        // param1 : Play number.
        PlayXDays,

        // param1 : Score value.
        Score,
    }

    // Achievement data.
    public struct AchievementData
    {
        /// <summary>
        /// Looked up through GetAchievementData, which returns the first match, so a repeated id in
        /// one table would hide the later entry.
        /// </summary>
        public int id;
        public AchievementRewardType rewardType;
        /// <summary>
        /// The meaning of itemId depends on rewardType; the same number can appear under both
        /// types, as itemId 1 does for id 1 (Player) and id 41 (Environment).
        /// </summary>
        public int itemId;
        public AchievementCondition condition;
        /// <summary>
        /// AchievementUtil compares this target with &gt;= against the counter that the condition
        /// selects.
        /// </summary>
        public int param1;

        /// <summary>
        /// The tables below build entries with object initializers on the parameterless struct
        /// form, setting the public fields directly rather than calling this constructor.
        /// </summary>
        private AchievementData(int id, AchievementRewardType rewardType, int itemId, AchievementCondition condition, int param1)
        {
            this.id = id;
            this.rewardType = rewardType;
            this.itemId = itemId;
            this.condition = condition;
            this.param1 = param1;
        }
    }

    // Trophy record.
    public struct TrophyRecord
    {
        /// <summary>
        /// Read by GetTrophyRecord. In every row of TROPHY_TIME_DICT, normal is greater than hard,
        /// and hard is greater than expert.
        /// </summary>
        public int normal;
        public int hard;
        public int expert;
    }

    // Constants.
    public const int FIX_WIDTH = 640;
    public const int FIX_HEIGHT = 1136;
    public const int MIN_LEVEL = 1;
    /// <summary>
    /// Keeps levels below 1000, the step GetLevelId uses per difficulty.
    /// </summary>
    public const int MAX_LEVEL = 999;
    public const int MAX_LEVEL_MAP = 250;
    public const int INITIAL_BALL_NUM = 15;
    public const int RECOVERY_SECONDS = 120;       // 2 minutes = 120 sec.
    public const int UNLOCK_SECONDS = 600;         // 10 minutes = 600 sec.
    public const int RESET_BALL_SECONDS = 7200;    // 2 * 60 * 60 = 7200 sec.
    /// <summary>
    /// 1 × 24 × 1 × 60 × 60 = 86400 seconds, one day.
    /// </summary>
    public const int NOTIFICATION_SECONDS = 1 * 24 * 1 * 60 * 60;
    public const int MAX_ELAPSED_TIME = 99999;

    /// <summary>
    /// Equals the itemId of achievement 41, the Environment entry whose condition None keeps
    /// AchievementUtil from ever clearing it.
    /// </summary>
    public const int DEFAULT_ENVIRONMENT_ID = 1;


    // Troll ball default position.
    public static readonly Vector3 INIT_PLAYER_POS = new Vector3(0.0f, 0.4f, 0.0f);

    // List of AchievementData.
    private static readonly List<AchievementData> ACHIEVEMENT_DATA_LIST = new List<AchievementData>()
    {
        new AchievementData { id =  1, rewardType = AchievementRewardType.Player, itemId =   1, condition = AchievementCondition.None,        param1 =    0 },
        new AchievementData { id = 21, rewardType = AchievementRewardType.Player, itemId = 111, condition = AchievementCondition.PlayXGames,  param1 =    3 },
        new AchievementData { id = 11, rewardType = AchievementRewardType.Player, itemId = 113, condition = AchievementCondition.PickupXGems, param1 =    5 },
        new AchievementData { id = 22, rewardType = AchievementRewardType.Player, itemId = 112, condition = AchievementCondition.PlayXGames,  param1 =   15 },
        new AchievementData { id = 23, rewardType = AchievementRewardType.Player, itemId = 115, condition = AchievementCondition.PlayXGames,  param1 =   25 },
        new AchievementData { id = 12, rewardType = AchievementRewardType.Player, itemId = 116, condition = AchievementCondition.PickupXGems, param1 =   15 },
        new AchievementData { id = 31, rewardType = AchievementRewardType.Player, itemId = 212, condition = AchievementCondition.PlayXDays,   param1 =    2 },
        new AchievementData { id = 32, rewardType = AchievementRewardType.Player, itemId = 213, condition = AchievementCondition.PlayXDays,   param1 =    3 },
        new AchievementData { id = 33, rewardType = AchievementRewardType.Player, itemId = 215, condition = AchievementCondition.PlayXDays,   param1 =    7 },
        new AchievementData { id = 13, rewardType = AchievementRewardType.Player, itemId = 114, condition = AchievementCondition.PickupXGems, param1 =   30 },
        new AchievementData { id = 14, rewardType = AchievementRewardType.Player, itemId = 126, condition = AchievementCondition.PickupXGems, param1 =   50 },
        new AchievementData { id = 15, rewardType = AchievementRewardType.Player, itemId = 125, condition = AchievementCondition.PickupXGems, param1 =  100 },
        new AchievementData { id = 16, rewardType = AchievementRewardType.Player, itemId = 124, condition = AchievementCondition.PickupXGems, param1 =  200 },
        new AchievementData { id = 24, rewardType = AchievementRewardType.Player, itemId = 401, condition = AchievementCondition.PlayXGames,  param1 =  100 },
        new AchievementData { id = 17, rewardType = AchievementRewardType.Player, itemId = 301, condition = AchievementCondition.PickupXGems, param1 =  300 },
        new AchievementData { id = 25, rewardType = AchievementRewardType.Player, itemId = 127, condition = AchievementCondition.PlayXGames,  param1 =  500 },
        new AchievementData { id = 18, rewardType = AchievementRewardType.Player, itemId = 211, condition = AchievementCondition.PickupXGems, param1 =  500 },
        new AchievementData { id = 26, rewardType = AchievementRewardType.Player, itemId = 214, condition = AchievementCondition.PlayXGames,  param1 = 1000 },
    };

    // List of AchievementData.
    private static readonly List<AchievementData> ACHIEVEMENT_DATA_LIST2 = new List<AchievementData>()
    {
        // Player skins.
        new AchievementData { id =  1, rewardType = AchievementRewardType.Player, itemId =   1, condition = AchievementCondition.None,        param1 =    0 },
        new AchievementData { id = 21, rewardType = AchievementRewardType.Player, itemId = 111, condition = AchievementCondition.PlayXGames,  param1 =    3 },
        new AchievementData { id = 11, rewardType = AchievementRewardType.Player, itemId = 113, condition = AchievementCondition.PickupXGems, param1 =    5 },
        new AchievementData { id = 22, rewardType = AchievementRewardType.Player, itemId = 112, condition = AchievementCondition.PlayXGames,  param1 =   15 },
        new AchievementData { id = 23, rewardType = AchievementRewardType.Player, itemId = 115, condition = AchievementCondition.PlayXGames,  param1 =   25 },
        new AchievementData { id = 12, rewardType = AchievementRewardType.Player, itemId = 116, condition = AchievementCondition.PickupXGems, param1 =   15 },
        new AchievementData { id = 31, rewardType = AchievementRewardType.Player, itemId = 212, condition = AchievementCondition.PlayXDays,   param1 =    2 },
        new AchievementData { id = 32, rewardType = AchievementRewardType.Player, itemId = 213, condition = AchievementCondition.PlayXDays,   param1 =    3 },
        new AchievementData { id = 33, rewardType = AchievementRewardType.Player, itemId = 215, condition = AchievementCondition.PlayXDays,   param1 =    7 },
        new AchievementData { id = 13, rewardType = AchievementRewardType.Player, itemId = 114, condition = AchievementCondition.PickupXGems, param1 =   30 },
        new AchievementData { id = 14, rewardType = AchievementRewardType.Player, itemId = 126, condition = AchievementCondition.PickupXGems, param1 =   50 },
        new AchievementData { id = 15, rewardType = AchievementRewardType.Player, itemId = 125, condition = AchievementCondition.PickupXGems, param1 =  100 },
        new AchievementData { id = 16, rewardType = AchievementRewardType.Player, itemId = 124, condition = AchievementCondition.PickupXGems, param1 =  200 },
        new AchievementData { id = 24, rewardType = AchievementRewardType.Player, itemId = 401, condition = AchievementCondition.PlayXGames,  param1 =  100 },
        new AchievementData { id = 17, rewardType = AchievementRewardType.Player, itemId = 301, condition = AchievementCondition.PickupXGems, param1 =  300 },
        new AchievementData { id = 25, rewardType = AchievementRewardType.Player, itemId = 127, condition = AchievementCondition.PlayXGames,  param1 =  500 },
        new AchievementData { id = 18, rewardType = AchievementRewardType.Player, itemId = 211, condition = AchievementCondition.PickupXGems, param1 =  500 },
        new AchievementData { id = 26, rewardType = AchievementRewardType.Player, itemId = 214, condition = AchievementCondition.PlayXGames,  param1 = 1000 },

        // Environments.
        new AchievementData { id = 41, rewardType = AchievementRewardType.Environment, itemId = 1, condition = AchievementCondition.None,        param1 =   0 },
        new AchievementData { id = 42, rewardType = AchievementRewardType.Environment, itemId = 3, condition = AchievementCondition.Score,       param1 =  50 },
        new AchievementData { id = 43, rewardType = AchievementRewardType.Environment, itemId = 2, condition = AchievementCondition.Score,       param1 = 100 },
        new AchievementData { id = 44, rewardType = AchievementRewardType.Environment, itemId = 4, condition = AchievementCondition.PickupXGems, param1 = 150 },
        new AchievementData { id = 45, rewardType = AchievementRewardType.Environment, itemId = 5, condition = AchievementCondition.PlayXGames,  param1 = 150 },
        new AchievementData { id = 46, rewardType = AchievementRewardType.Environment, itemId = 6, condition = AchievementCondition.PlayXDays,   param1 =   5 },
    };

    // Normal Trophy time.
    // If it doesn't have user best data, it will be set to '10000'.
    public static readonly Dictionary<int, TrophyRecord> TROPHY_TIME_DICT = new Dictionary<int, TrophyRecord>()
    {
        {  1, new TrophyRecord {  normal= 1500, hard= 1100, expert= 1000 } },

        {  2, new TrophyRecord {  normal= 3800, hard= 2900, expert= 2700 } },
        {  3, new TrophyRecord {  normal= 3400, hard= 2100, expert= 1900 } },
        {  4, new TrophyRecord {  normal= 3500, hard= 2900, expert= 2700 } },
        {  5, new TrophyRecord {  normal= 6500, hard= 4500, expert= 4100 } },
        {  6, new TrophyRecord {  normal= 5300, hard= 4200, expert= 3800 } },
        {  7, new TrophyRecord {  normal= 3700, hard= 3100, expert= 2900 } },
        {  8, new TrophyRecord {  normal= 3500, hard= 2500, expert= 2300 } },
        {  9, new TrophyRecord {  normal= 6000, hard= 5100, expert= 4700 } },
        { 10, new TrophyRecord {  normal=22600, hard=14800, expert=13500 } },
        { 11, new TrophyRecord {  normal= 5400, hard= 4200, expert= 3800 } },

        { 12, new TrophyRecord {  normal= 8400, hard= 6800, expert= 6100 } },
        { 13, new TrophyRecord {  normal= 7400, hard= 4900, expert= 4400 } },
        { 14, new TrophyRecord {  normal=14800, hard=12500, expert=11400 } },
        { 15, new TrophyRecord {  normal= 1800, hard= 1400, expert= 1300 } },
        { 16, new TrophyRecord {  normal= 2300, hard= 1800, expert= 1700 } },
        { 17, new TrophyRecord {  normal= 2900, hard= 2500, expert= 2300 } },
        { 18, new TrophyRecord {  normal= 6200, hard= 4100, expert= 3700 } },
        { 19, new TrophyRecord {  normal= 5900, hard= 5000, expert= 4500 } },
        { 20, new TrophyRecord {  normal=15500, hard=10900, expert= 9900 } },

        { 21, new TrophyRecord {  normal= 2500, hard= 2100, expert= 1900 } },
        { 22, new TrophyRecord {  normal= 4300, hard= 3600, expert= 3300 } },
        { 23, new TrophyRecord {  normal= 6900, hard= 5800, expert= 5300 } },
        { 24, new TrophyRecord {  normal= 5900, hard= 4900, expert= 4500 } },
        { 25, new TrophyRecord {  normal=11400, hard= 8200, expert= 7400 } },
        { 26, new TrophyRecord {  normal= 3000, hard= 2500, expert= 2300 } },
        { 27, new TrophyRecord {  normal= 2500, hard= 2100, expert= 1900 } },
        { 28, new TrophyRecord {  normal= 4700, hard= 3900, expert= 3600 } },
        { 29, new TrophyRecord {  normal= 7800, hard= 5600, expert= 5100 } },
        { 30, new TrophyRecord {  normal=11800, hard=10000, expert= 9100 } },
    };



    // Dictonary of color code.
    private static Dictionary<string, Color> COLOR_MAP = new Dictionary<string, Color>();

    // Get AchievementData list.
    public static List<AchievementData> GetAchievementDataList()
    {
        // Both tables hold the same 18 Player entries in the same order, and
        // ACHIEVEMENT_DATA_LIST2 adds six Environment entries, ids 41 to 46. Table order, not id
        // order, sets the order in which AchievementUtil.UpdateAchievement reports newly cleared
        // entries. Because IsNewSkin is asked on every lookup, a change in its result switches
        // tables for all later calls.
        if( ABTest.IsNewSkin())
        {
            return ACHIEVEMENT_DATA_LIST2;
        }

        return ACHIEVEMENT_DATA_LIST;
    }

    // Get EnvironmentData list.
    public static List<AchievementData> GetEnvironmentDataList()
    {
        // A new list is built on each call. With ACHIEVEMENT_DATA_LIST the result is empty, since
        // all its entries are Player rewards; with ACHIEVEMENT_DATA_LIST2 it holds ids 41 to 46 in
        // table order.
        return Constant.GetAchievementDataList().Where(m => (m.rewardType == AchievementRewardType.Environment)).ToList();
    }


    // Get AchievementData.
    public static AchievementData? GetAchievementData(int id)
    {
        // Linear search where the first match wins. An id missing from the active table gives
        // null; id 41 does when the first table is active. AchievementUtil turns null into empty
        // text, zero progress or false.
        foreach (var achiveData in GetAchievementDataList())
        {
            if (achiveData.id == id)
            {
                return achiveData;
            }
        }
        return null;
    }




    // Returns the level ID of the level & difficulty.
    public static int GetLevelId(int level, Difficulty difficulty)
    {
        // Packs level and difficulty into one int: level 5 with a difficulty whose int value is 2
        // gives 2005. While level stays within MIN_LEVEL..MAX_LEVEL (1..999), ids for different
        // difficulties never overlap.
        return level + ((int)difficulty * 1000);
    }

    // Returns the difficulty name.
    public static string GetDifficultyName(Difficulty difficulty)
    {
        // Normal, and any value without its own case, falls through to "NORMAL".
        switch (difficulty)
        {
            case Difficulty.Hard: return "EXPERT";
            case Difficulty.Expert: return "EXPERT45°";
            case Difficulty.Normal:
            default: return "NORMAL";
        }
    }

    // Get trophy record.
    public static int GetTrophyRecord(int level, Difficulty difficulty)
    {
        // TROPHY_TIME_DICT has keys 1 to 30 only; any other level gets 10000 for every difficulty.
        // Some real entries exceed 10000, such as level 10 on normal at 22600, so the fallback is
        // not the largest possible value.
        if (!TROPHY_TIME_DICT.ContainsKey(level))
        {
            return 10000;
        }

        var record = TROPHY_TIME_DICT[level];
        // Level 10 on Hard returns 14800 and on Expert 13500. A Difficulty value without a case
        // uses the normal field.
        switch (difficulty)
        {
            case Difficulty.Hard: return record.hard;
            case Difficulty.Expert: return record.expert;
            case Difficulty.Normal:
            default: return record.normal;
        }
    }

    // Get color from material type.
    public static Color GetColor(string materialType)
    {
        // After the first call for a name, COLOR_MAP serves the result, including names that fell
        // to the default. The map therefore gains one entry for each distinct name ever passed.
        if (COLOR_MAP.ContainsKey(materialType))
        {
            return COLOR_MAP[materialType]; 
        }

        Color c;
        // Names must match exactly and case-sensitively. The switch covers Pattern1 to Pattern30
        // and Environment2 to Environment6; any other name, Environment1 included, gets the
        // default branch.
        switch (materialType)
        {
            case "Pattern1": ColorUtility.TryParseHtmlString("#E7C562", out c); break;
            case "Pattern2": ColorUtility.TryParseHtmlString("#C3C3C3", out c); break;
            case "Pattern3": ColorUtility.TryParseHtmlString("#4C247F", out c); break;
            case "Pattern4": ColorUtility.TryParseHtmlString("#ED9E9A", out c); break;
            case "Pattern5": ColorUtility.TryParseHtmlString("#DD935E", out c); break;
            case "Pattern6": ColorUtility.TryParseHtmlString("#292929", out c); break;
            case "Pattern7": ColorUtility.TryParseHtmlString("#8DB49E", out c); break;
            case "Pattern8": ColorUtility.TryParseHtmlString("#264BC8", out c); break;
            case "Pattern9": ColorUtility.TryParseHtmlString("#009CCC", out c); break;
            case "Pattern10": ColorUtility.TryParseHtmlString("#32A48E", out c); break;
            case "Pattern11": ColorUtility.TryParseHtmlString("#6E139C", out c); break;
            case "Pattern12": ColorUtility.TryParseHtmlString("#7292AC", out c); break;
            case "Pattern13": ColorUtility.TryParseHtmlString("#006387", out c); break;
            case "Pattern14": ColorUtility.TryParseHtmlString("#A94352", out c); break;
            case "Pattern15": ColorUtility.TryParseHtmlString("#00A178", out c); break;
            case "Pattern16": ColorUtility.TryParseHtmlString("#90004A", out c); break;
            case "Pattern17": ColorUtility.TryParseHtmlString("#E7AB3A", out c); break;
            case "Pattern18": ColorUtility.TryParseHtmlString("#4F1EAB", out c); break;
            case "Pattern19": ColorUtility.TryParseHtmlString("#13A174", out c); break;
            case "Pattern20": ColorUtility.TryParseHtmlString("#E57851", out c); break;
            case "Pattern21": ColorUtility.TryParseHtmlString("#9C5ABD", out c); break;
            case "Pattern22": ColorUtility.TryParseHtmlString("#2FAFAC", out c); break;
            case "Pattern23": ColorUtility.TryParseHtmlString("#0092FF", out c); break;
            case "Pattern24": ColorUtility.TryParseHtmlString("#FFD200", out c); break;
            case "Pattern25": ColorUtility.TryParseHtmlString("#CCCCCC", out c); break;
            case "Pattern26": ColorUtility.TryParseHtmlString("#FF3D00", out c); break;
            case "Pattern27": ColorUtility.TryParseHtmlString("#C13FDA", out c); break;
            case "Pattern28": ColorUtility.TryParseHtmlString("#2677C1", out c); break;
            case "Pattern29": ColorUtility.TryParseHtmlString("#242424", out c); break;
            case "Pattern30": ColorUtility.TryParseHtmlString("#6669FF", out c); break;

            case "Environment2": ColorUtility.TryParseHtmlString("#00092B", out c); break;
            case "Environment3": ColorUtility.TryParseHtmlString("#4C84AB", out c); break;
            case "Environment4": ColorUtility.TryParseHtmlString("#77A2FF", out c); break;
            case "Environment5": ColorUtility.TryParseHtmlString("#184265", out c); break;
            case "Environment6": ColorUtility.TryParseHtmlString("#0D2D46", out c); break;

            default: ColorUtility.TryParseHtmlString("#3F646F", out c); break;
        }

        // Stored even for the default branch, so a later call with the same name skips the switch.
        // COLOR_MAP is static, so every caller shares these entries.
        COLOR_MAP[materialType] = c;
        return c;
    }
}
