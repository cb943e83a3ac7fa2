/// <summary>
/// Tracks a level number with its difficulty and steps it one level at a time between
/// Constant.MIN_LEVEL and Constant.MAX_LEVEL; HasPrev and HasNext report whether a step is
/// possible, and Increment and Decrement return unchanged at the matching bound.
/// </summary>
public class LevelInfo
{
    public int level;
    public Difficulty difficulty;

    public LevelInfo(int level, Difficulty difficulty)
    {
        this.level = level;
        this.difficulty = difficulty;
    }

    public bool HasPrev()
    {
        // Reports no previous level when level is at or below MIN_LEVEL, so a value below the
        // range also counts as the first level.
        return !(level <= Constant.MIN_LEVEL);
    }

    public bool HasNext()
    {
        return !(level >= Constant.MAX_LEVEL);
    }

    /// <summary>
    /// Raises level by one; at or beyond MAX_LEVEL the HasNext check returns first, so neither
    /// level nor difficulty changes.
    /// </summary>
    public void Increment()
    {
        if (!HasNext())
        {
            return;
        }

        if (level >= Constant.MAX_LEVEL)
        {
            level = Constant.MIN_LEVEL;
            difficulty++;
        }
        else
        {
            level++;
        }
    }

    public void Decrement()
    {
        if (!HasPrev())
        {
            return;
        }

        if (level <= Constant.MIN_LEVEL)
        {
            level = Constant.MAX_LEVEL;
            difficulty--;
        }
        else
        {
            level--;
        }
    }
}
