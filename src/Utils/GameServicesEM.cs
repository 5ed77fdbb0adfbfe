/*
 * Forwards the game's sign-in, leaderboard and achievement calls to EasyMobile's GameServices.
 * InitializeManaged subscribes to failed sign-ins before starting the services, while Initialize
 * only starts them. IsInit asks GameServices on every read. IsLoginFailed turns true on a failed
 * sign-in, and nothing here sets it back.
 */
using EasyMobile;
using UltimateFishmaster.Utils;
using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// Leaderboards and achievements over EasyMobile's game services. In UltimateFishmaster, not
    /// .Utils: EndIncubateScreen calls it without `using UltimateFishmaster.Utils`.
    /// </summary>
    public class GameServicesEM : Singleton<GameServicesEM>
    {
        private const string WeightLeaderboard = "weight";
        private const string AmountLeaderboard = "amount";

        public bool IsInit { get { return GameServices.IsInitialized(); } }
        public bool IsLoginFailed { get; private set; }

        public void InitializeManaged()
        {
            // Subscribed before Init so that a failure reported while Init runs is not missed;
            // each call adds one more subscription.
            GameServices.UserLoginFailed += OnLoginFailed;
            Initialize();
        }

        public void Initialize()
        {
            GameServices.Init();
        }

        private void OnLoginFailed()
        {
            IsLoginFailed = true;
        }

        #region Leaderboards
        // The weight board keeps hundredths of a kilogram: scores are whole numbers.
        public void ReportWeight(float weight)
        {
            // Hundredths of a kilogram, rounded: 3.456 kg becomes 345.6 and is reported as 346.
            GameServices.ReportScore(Mathf.RoundToInt(weight * 100), WeightLeaderboard);
        }

        public void ReportAmount(int amount)
        {
            GameServices.ReportScore(amount, AmountLeaderboard);
        }

        public void ShowLeaderboards()
        {
            GameServices.ShowLeaderboardUI();
        }
        #endregion

        #region Achievements
        public void ShowAchievements()
        {
            GameServices.ShowAchievementsUI();
        }

        /// <summary>
        /// Each method unlocks one achievement by its fixed id; calling it again sends the same id
        /// again.
        /// </summary>
        public void UnlockBigfisher() { GameServices.UnlockAchievement("Bigfisher"); }
        public void UnlockAllofthem() { GameServices.UnlockAchievement("Allofthem"); }
        public void UnlockUnifier() { GameServices.UnlockAchievement("Unifier"); }
        public void UnlockCollect() { GameServices.UnlockAchievement("Collect"); }
        public void UnlockFishHoarder() { GameServices.UnlockAchievement("FishHoarder"); }
        public void UnlockKiddy() { GameServices.UnlockAchievement("Kiddy"); }
        public void UnlockSurgeon() { GameServices.UnlockAchievement("Surgeon"); }
        #endregion
    }
}
