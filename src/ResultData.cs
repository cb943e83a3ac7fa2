/*
 * Carries the outcome of one played stage, with time, best, clear, record, trophy and achievement
 * results, for a stage id and difficulty.
 */
using System.Collections.Generic;

public class ResultData
{
    public int stageId;
    public Difficulty difficulty;
    public int time;
    public int best;
    public bool isCleared;
    public bool isNewRecord;
    public bool gotTrophy;
    public List<UserDataUtil.UserAchievement> achievements;

    /// <summary>
    /// Starts with zero times and every flag false; achievements stays null until filled.
    /// </summary>
    public ResultData(int _stageId, Difficulty _difficulty)
    {
        stageId = _stageId;
        difficulty = _difficulty;
        time = 0;
        best = 0;
        isCleared = false;
        isNewRecord = false;
        gotTrophy = false;
    }
}
