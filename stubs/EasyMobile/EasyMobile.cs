// Stand-in for EasyMobile's StoreReview and GameServices: the local player signs in at once;
// leaderboard scores and achievements are kept and printed when shown; the store can be rated once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public static class StoreReview
    {
        private const string RatedKey = "EM_StoreReview_Rated";

        public static bool CanRequestRating()
        {
            return PlayerPrefs.GetInt(RatedKey, 0) == 0;
        }

        public static void RequestRating()
        {
            if (CanRequestRating())
            {
                PlayerPrefs.SetInt(RatedKey, 1);
                Debug.Log("StoreReview: rating requested");
            }
        }
    }

    public static class GameServices
    {
        private static bool _isInitialized;
        private static readonly Dictionary<string, long> _scores = new Dictionary<string, long>();
        private static readonly List<string> _achievements = new List<string>();

        /// <summary>
        /// Never raised in this stub, unlike EasyMobile, which raises it when the platform sign-in
        /// fails.
        /// </summary>
        public static event Action UserLoginFailed;

        public static void Init()
        {
            // Signs in at once with no platform login, unlike EasyMobile, which goes through the
            // platform's game service.
            _isInitialized = true;
            Debug.Log("GameServices: local player signed in");
        }

        public static bool IsInitialized()
        {
            return _isInitialized;
        }

        public static void ReportScore(long score, string leaderboardName)
        {
            long best;
            if (!_scores.TryGetValue(leaderboardName, out best) || score > best)
            {
                _scores[leaderboardName] = score;
            }
        }

        public static void UnlockAchievement(string achievementName)
        {
            if (!_achievements.Contains(achievementName))
            {
                _achievements.Add(achievementName);
            }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("GameServices: leaderboards");
            foreach (var score in _scores)
            {
                Debug.Log("Leaderboard " + score.Key + ": " + score.Value);
            }
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("GameServices: achievements");
            foreach (var achievement in _achievements)
            {
                Debug.Log("Achievement unlocked: " + achievement);
            }
        }
    }
}
