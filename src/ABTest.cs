/*
 * Static feature switches. Each Is… query returns a fixed true or false. The two setters write
 * into the single component instance that is registered when Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ABTest : MonoBehaviour {

    /// <summary>
    /// Assigned in Start. The static setters dereference it, so calling them before any ABTest has
    /// started throws a NullReferenceException.
    /// </summary>
    static ABTest instance;
    string debugSetting;
    bool bDebugOldLevel;
    public static void SetDebugSetting(string set)
    {
        instance.debugSetting = set;
    }

    public static void SetDebugOldLevel(bool bEnabled)
    {
        instance.bDebugOldLevel = bEnabled;
    }

    public static bool IsDebugOldLevel()
    {
        return false;
    }

    public static bool IsChangeEveryLevel()
    {
        return true;       
    }

    public static bool IsNewScoreLogic()
    {
        return false;
    }

    public static bool IsNewSkin()
    {
        return false;
    }

    public static bool IsMoreBgPatterns()
    {
        return false;
    }

    public static bool IsPositiveDeath()
    {
        return true;
    }

    public static bool IsMap2Enabled()
    {

        return true;
    }

    public static bool IsMapEnabled()
    {
        return false;
    }

    public static bool IsIntrAdsFreq1()
    {
        return false;
    }

    public static bool IsIntrAdsFreq2()
    {
        return false;
    }

    public static bool IsOverviewOfLevelEnabled()
    {
        return false;
    }

    public static bool IsFlagAndGoalShinyEnabled()
    {
        return false;
    }

    public static bool IsContinuousLevelEnabled()
    {
        return false;
    }

	// Use this for initialization
	void Start () {
        // If several ABTest components start, the last one whose Start runs becomes the instance
        // used by the setters.
        instance = this;
	}
}
