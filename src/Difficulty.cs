/// <summary>
/// Difficulty of a level; the value is the thousands digit of Constant.GetLevelId.
/// </summary>
public enum Difficulty
{
    Normal,
    Hard,
    Expert,
}
