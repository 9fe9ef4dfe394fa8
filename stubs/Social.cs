// Stand-in for the engine's Social API (the platform's leaderboards): a score reported to a
// leaderboard goes to the host and the callback answers true; showing the board is reported too.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Host.Report("score: " + score + " on " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Host.Report("leaderboard"); }
    }
}
