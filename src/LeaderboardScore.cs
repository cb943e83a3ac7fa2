/// <summary>
/// Holds one leaderboard row's rank, score, name and bPlayer flag as public fields.
/// </summary>
public class LeaderboardScore
{
    public int rank;
    public int score;
    public string name;
    public bool bPlayer;
}
