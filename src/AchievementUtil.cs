/*
 * Decides which achievements the player has earned, and turns each achievement's condition into
 * text and a progress fraction for display. Every query finds the entry by id in Constant's active
 * achievement table and switches on its condition. Each condition reads one UserDataUtil counter:
 * crystal count, consecutive days, play count or best score. UpdateAchievement marks newly met
 * entries through CanClear and stamps a time that HasNew later compares with the shop-checked
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievement Utility.
/// </summary>
public class AchievementUtil : MonoBehaviour
{
    // Update Achievement.
    public static List<Constant.AchievementData> UpdateAchievement()
    {
        // Holds only the achievements that become cleared during this call, in the order of the
        // active data table.
        var achievementList = new List<Constant.AchievementData>();

        // Search new Achievements.
        foreach (var achievement in Constant.GetAchievementDataList())
        {
            var userAchievement = UserDataUtil.GetUserAchievement(achievement.id);
            // bClear is tested first, so an achievement already earned is never re-stamped or
            // returned again; CanClear then compares the current counter with param1.
            if (!userAchievement.bClear && CanClear(achievement.id))
            {
                userAchievement.bClear = true;
                userAchievement.clearedAt = UserDataUtil.UnixTimestamp();
                achievementList.Add(achievement);
            }
        }

        // The last-achievement time moves only when something new was cleared, so a call that
        // clears nothing leaves HasNew unchanged.
        if (achievementList.Count > 0)
        {
            UserDataUtil.UpdateLastAchievementAt();
        }

        return achievementList;
    }

    // Is cleared.
    public static bool IsCleared(int achievementId)
    {
        var userAchievement = UserDataUtil.GetUserAchievement(achievementId);
        return userAchievement.bClear;
    }

    // Is there a new Achievement?
    public static bool HasNew()
    {
        // Strictly greater: if both times are equal, the newest achievement counts as already
        // seen.
        return UserDataUtil.GetLastAchievementAt() > UserDataUtil.GetShopCheckedAt();
    }

    // Get description.
    public static string GetDescription(int achievementId)
    {
        var achievement = Constant.GetAchievementData(achievementId);
        // An unknown id gives an empty string rather than an error; GetProgress and
        // GetProgressRate follow the same rule.
        if(achievement == null)
        {
            return string.Empty;
        }

        switch(achievement.Value.condition)
        {
            case Constant.AchievementCondition.None:
                Debug.LogError("Invalid Achievement condition None.");
                return string.Empty;
            case Constant.AchievementCondition.PickupXGems:
                return string.Format("Pick up {0} gems", achievement.Value.param1);
            case Constant.AchievementCondition.PlayXDays:
                return string.Format("Play {0} days in a row", achievement.Value.param1);
            case Constant.AchievementCondition.PlayXGames:
                return string.Format("Play {0} games", achievement.Value.param1);
            case Constant.AchievementCondition.Score:
                return string.Format("Score {0}", achievement.Value.param1);
        }

        return string.Empty;
    }

    // Get progress.
    public static string GetProgress(int achievementId)
    {
        var achievement = Constant.GetAchievementData(achievementId);
        if (achievement == null)
        {
            return string.Empty;
        }

        switch (achievement.Value.condition)
        {
            case Constant.AchievementCondition.None:
                Debug.LogError("Invalid Achievement condition None.");
                return string.Empty;
            case Constant.AchievementCondition.PickupXGems:
                // Counter first, target second: 3 crystals against id 11's target of 5 gives
                // "3/5". The counter is not capped, so 7 crystals would show "7/5".
                return string.Format("{0}/{1}", UserDataUtil.GetCrystalNum(), achievement.Value.param1);
            case Constant.AchievementCondition.PlayXDays:
                return string.Format("{0}/{1}", UserDataUtil.GetConsecutiveDays(), achievement.Value.param1);
            case Constant.AchievementCondition.PlayXGames:
                return string.Format("{0}/{1}", UserDataUtil.GetPlayCount(), achievement.Value.param1);
            case Constant.AchievementCondition.Score:
                return string.Format("{0}/{1}", UserDataUtil.GetBestScore(), achievement.Value.param1);
        }

        return string.Empty;
    }

    // Get progress rate.
    public static float GetProgressRate(int achievementId)
    {
        var achievement = Constant.GetAchievementData(achievementId);
        if (achievement == null)
        {
            return 0.0f;
        }

        switch (achievement.Value.condition)
        {
            case Constant.AchievementCondition.None:
                Debug.LogError("Invalid Achievement condition None.");
                return 0.0f;
            case Constant.AchievementCondition.PickupXGems:
                // The float cast avoids integer division: 3 of 5 gives 0.6 instead of 0, and 7 of
                // 5 gives 1.4, clamped to 1. Entries with condition None carry param1 0 and return
                // above before any division.
                return Mathf.Clamp01((float)UserDataUtil.GetCrystalNum() / achievement.Value.param1);
            case Constant.AchievementCondition.PlayXDays:
                return Mathf.Clamp01((float)UserDataUtil.GetConsecutiveDays() / achievement.Value.param1);
            case Constant.AchievementCondition.PlayXGames:
                return Mathf.Clamp01((float)UserDataUtil.GetPlayCount() / achievement.Value.param1);
            case Constant.AchievementCondition.Score:
                return Mathf.Clamp01((float)UserDataUtil.GetBestScore() / achievement.Value.param1);
        }

        return 0.0f;
    }

    // Can clear the achievement?
    private static bool CanClear(int achievementId)
    {
        var achievement = Constant.GetAchievementData(achievementId);
        if (achievement == null)
        {
            return false;
        }

        switch (achievement.Value.condition)
        {
            case Constant.AchievementCondition.None:
                // While an entry with condition None stays uncleared, every UpdateAchievement call
                // reaches this branch and logs the error.
                Debug.LogError("Invalid Achievement condition None.");
                return false;
            case Constant.AchievementCondition.PickupXGems:
                // Uses >=, so reaching the target exactly clears it. Each case reads the same
                // counter as GetProgress and GetProgressRate, which keeps the text, the bar and
                // the clear test consistent.
                return UserDataUtil.GetCrystalNum() >= achievement.Value.param1;
            case Constant.AchievementCondition.PlayXDays:
                return UserDataUtil.GetConsecutiveDays() >= achievement.Value.param1;
            case Constant.AchievementCondition.PlayXGames:
                return UserDataUtil.GetPlayCount() >= achievement.Value.param1;
            case Constant.AchievementCondition.Score:
                return UserDataUtil.GetBestScore() >= achievement.Value.param1;
        }

        return false;
    }
}
