// Stand-in for Google Play Games (the sign-in service): signing in always succeeds; it keeps the
// scores and achievements reported while signed in, and its leaderboard and achievements screens print them.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    // One reported score or achievement
    public class Report
    {
        public string Id;
        public double Value;
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private bool authenticated;
        public readonly List<Report> Scores = new List<Report>();
        public readonly List<Report> Achievements = new List<Report>();

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        // Social's screens become this platform's
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Keep(Scores, board, score);
            callback(authenticated);
        }

        public void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            Keep(Achievements, achievement, progress);
            callback(authenticated);
        }

        private void Keep(List<Report> reports, string id, double value)
        {
            if (authenticated)
            {
                // Keeps only the last value per id, so a lower score replaces a higher one, unlike
                // a Play Games leaderboard, which keeps the player's best.
                reports.RemoveAll(r => r.Id == id);
                reports.Add(new Report { Id = id, Value = value });
            }
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard " + Print(Scores));
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("achievements " + Print(Achievements));
        }

        private static string Print(List<Report> reports)
        {
            return reports.Count == 0 ? "none" : string.Join(", ", reports.Select(r => r.Id + " " + r.Value));
        }

        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
        }
    }
}
