// Stand-in for the games-service plug-in (namespaces GooglePlayGames and GooglePlayGames.BasicApi).
// The games service is not rebuilt: its screens print what UnityEngine.Social has recorded.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Makes this the platform behind Social, the only one there is here.
        /// </summary>
        public static void Activate()
        {
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[games] achievements: " + string.Join(", ", Social.achievements.Keys));
        }

        public void ShowLeaderboardUI()
        {
            foreach (var pair in Social.scores)
            {
                Console.WriteLine("[games] leaderboard " + pair.Key + ": " + pair.Value);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
