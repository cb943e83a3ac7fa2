/// <summary>
/// Ids of the achievements that start cleared: the entries whose condition is None in Constant's
/// lists.
/// </summary>
public class AchievementDefine
{
    public enum Id
    {
        Achievement_Welcome = 1,
        AchievementAboveAll = 41,
    }
}
