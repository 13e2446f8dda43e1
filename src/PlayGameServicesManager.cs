/// <summary>
/// Leaderboards through the Play Game Services plugin.
/// </summary>
sealed class PlayGameServicesManager
{
    const string leaderboardId = "YOUR_LEADERBOARD_ID";

	// Show the leaderboard; callers sign in first
    internal static void ShowLeaderboards()
    {
        PlayGameServices.showLeaderboard(leaderboardId);
    }

	// Submit a score to the leaderboard
    internal static void SubmitScore(int score)
    {
        PlayGameServices.submitScore(leaderboardId, score);
    }
}
