// Stand-in for the engine's games-service front (UnityEngine.Social and its namespaces): signs the
// local player in and keeps each achievement's progress and each leaderboard's best score.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements.TryGetValue(achievementID, out double old);
            if (progress > old)
            {
                achievements[achievementID] = progress;
                if (progress >= 100 && old < 100)
                {
                    Console.WriteLine("[games] achievement unlocked: " + achievementID);
                }
            }
            // The callback always gets true here, even when nothing changed, while real platforms
            // can report failure.
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long best) || score > best)
            {
                scores[board] = score;
                Console.WriteLine("[games] new best on " + board + ": " + score);
            }
            callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds here and calls back true at once, while the real platform
            // can fail or answer later.
            authenticated = true;
            Console.WriteLine("[games] player signed in");
            callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// PlayerEvents imports this namespace and uses nothing from it.
    /// </summary>
    internal static class GameCenterPlatform
    {
    }
}
