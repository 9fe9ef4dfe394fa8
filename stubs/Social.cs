// Stand-in for the engine's Social API (the platform's leaderboards): a reported score is kept
// per leaderboard and the callback answers true; showing the board is reported to the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Host.Report("score: " + score + " on " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Host.Report("leaderboard"); }
    }
}
