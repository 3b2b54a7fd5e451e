/// <summary>
/// Holds the leaderboard id as a constant for score submissions.
/// </summary>
public static class Leaderboards
{
    public const string Goals = "YOUR_LEADERBOARD_ID";
}
