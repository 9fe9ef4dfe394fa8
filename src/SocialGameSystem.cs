using UnityEngine;

/// <summary>
/// The platform leaderboard of best scores.
/// </summary>
public static class SocialGameSystem
{
    private const string Leaderboard = "bestscore";

    public static void ReportScore(int p_score)
    {
        Social.ReportScore(p_score, Leaderboard, success => { });
    }

    public static void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
