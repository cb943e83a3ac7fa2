public class LevelInfo
{
    public int level;
    public Difficulty difficulty;

    public LevelInfo(int level, Difficulty difficulty)
    {
        this.level = level;
        this.difficulty = difficulty;
    }

    /// <summary>
    /// The range is 1..999, with no wrap.
    /// </summary>
    public bool HasPrev()
    {
        return !(level <= 1);
    }

    /// <summary>
    /// The difficulty-changing branches below cannot run, because the HasNext and HasPrev guards
    /// return first at the same bounds.
    /// </summary>
    public bool HasNext()
    {
        return !(level >= 999);
    }

    public void Increment()
    {
        if (!HasNext())
        {
            return;
        }

        if (level >= 999)
        {
            level = 1;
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

        if (level <= 1)
        {
            level = 999;
            difficulty--;
        }
        else
        {
            level--;
        }
    }
}
