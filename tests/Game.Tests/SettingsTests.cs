/*
 * Tests the settings, developer, daily reward, double bonus, bonus time and no-ads flows through
 * Play. The tests check the screen listing, the log lines the services write, and the raw save
 * file. Saved reads one section of that file. PastTutorial prepares a second run with the tutorial
 * finished, so panels that wait for it can appear. UnityEngine.Random is seeded before the bonus
 * time tests, so the same fish reaches the hook.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The save file's entry under key ("settings_data_save", "game_data_save"), as last written.
        /// </summary>
        private static string Saved(Play play, string key)
        {
            // The file is a JSON object mapping each key to a string that holds that section's
            // JSON; GetString throws if the entry is not a string.
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(play.SaveText)[key].GetString();
        }

        /// <summary>
        /// A second run on a save whose tutorial is done, with a session played and today's daily reward
        /// seen; edit changes the save's game data before the first run quits.
        /// </summary>
        private static Play PastTutorial(Action<GameSave.GameSaveData> edit = null)
        {
            Play play = new Play();
            GameSave.GameSaveData data = Main.Instance.Save.GameData;
            // Tutorial done, one session played, and today's reward seen at 10:00, so no daily
            // reward panel opens unless edit changes this.
            data.TutorialStatus = (int)Tutorial.Status.EndFightFish;
            data.CountSessions = 1;
            data.DailyRewardShownTime = DateTime.Today.AddHours(10);
            if (edit != null)
            {
                // edit runs after these defaults, so it can override any of them.
                edit(data);
            }
            // Restart makes the second run load these values.
            return play.Restart();
        }

        [Fact]
        public void SettingsToggleSoundAndVibrationCallServicesAndBackSavesThem()
        {
            Play play = new Play();
            play.Do("click SettingsButton", "click SoundButton", "click VibroButton", "click Leaderboards",
                "click Achievements", "click Rate");

            // Turning sound off sets the volume to 0.
            Assert.Equal(0, AudioManager.Instance.Volume);
            Assert.Contains("GameServices: leaderboards", play.Log);
            Assert.Contains("Leaderboard amount: 0", play.Log);
            Assert.Contains("GameServices: achievements", play.Log);
            Assert.Contains("StoreReview: rating requested", play.Log);
            // Not a GDPR country: no privacy button.
            Assert.False(play.Host.Execute("click Privacy"));

            // Pausing writes the settings section, which then holds the toggled vibration and
            // sound values.
            play.Do("click Settings/BackButton", "pause on");
            Assert.Contains("\"Vibro\":true,\"Sound\":false", Saved(play, "settings_data_save"));

            play = play.Restart();
            // After a restart the volume is still 0.
            Assert.Equal(0, AudioManager.Instance.Volume);
        }

        [Fact]
        public void DevWindowAddsMoneyUnlocksFishesAndClearsTheSaves()
        {
            Play play = new Play();
            // AddMoney brings the balance to 28000.
            Assert.Contains("money: 28000", play.Do("click SettingsButton", "click DevButton", "click AddMoney"));
            play.Do("click UnlockFishes", "click DevBack");
            // DevBack closes the dev window, so its buttons can't be pressed.
            Assert.False(play.Host.Execute("click AddMoney"));

            int count = GameBalance.Instance.GetFishTable().Count;
            string shown = play.Do("click Settings/BackButton", "click FishesButton");
            // Once every fish is unlocked, the panel shows the whole table as caught.
            Assert.Contains(string.Format("CAUGHT {0} OF {0}", count), shown);

            // ClearSaves returns to Pause with 0 money and no fish caught.
            shown = play.Do("click Fishes/BackButton", "click SettingsButton", "click DevButton", "click ClearSaves", "wait 1");
            Assert.Contains("panels: Pause", shown);
            Assert.Contains("money: 0", shown);
            Assert.Contains("CAUGHT 0 OF", play.Do("click FishesButton"));
        }

        [Fact]
        public void DailyRewardCountsDownMarksTheWeekAndShowsOnceADay()
        {
            DateTime now = DateTime.Now;
            Play play = PastTutorial(data =>
            {
                // MinValue makes today's reward unseen, so the panel opens.
                data.DailyRewardShownTime = DateTime.MinValue;
                data.OneWeekBonus = now.AddHours(-50);
                data.OneDayBonus = now.AddHours(-20.5);
            });
            string shown = play.Do("wait 0.5");

            Assert.Contains("panels: DailyReward", shown);
            // The day bonus was taken 20.5 hours ago, leaving 24 − 20.5 = 3.5 hours. Minus the
            // seconds that passed, the countdown reads 03h:29m.
            Assert.Contains("DailyReward/Time: Next bonus in | 03h:29m:", shown);
            Assert.Contains("Day2/Taken: taken", shown);
            Assert.DoesNotContain("Day3/Taken", shown);
            Assert.DoesNotContain("Today", shown);

            // The next run opens straight on Pause: the panel is shown once a day.
            Assert.Contains("panels: Pause", play.Restart().Do("wait 0.5"));
        }

        [Fact]
        public void DueDailyBonusMarksTodayAndNoneBeforeTheTutorialEnds()
        {
            Play play = PastTutorial(data =>
            {
                data.DailyRewardShownTime = DateTime.MinValue;
                data.OneWeekBonus = DateTime.Now.AddHours(-75);
                // Thirty hours is more than a day, so the countdown is zero and Day3 is marked as
                // today.
                data.OneDayBonus = DateTime.Now.AddHours(-30);
            });
            string shown = play.Do("wait 1.5");

            Assert.Contains("Day3/Today: today", shown);
            Assert.Contains("Next bonus in | 00h:00m:00s", shown);

            // With the tutorial status reset to 0, the next run opens no daily reward panel even
            // though the reward was unseen.
            Main.Instance.Save.GameData.TutorialStatus = 0;
            Main.Instance.Save.GameData.DailyRewardShownTime = DateTime.MinValue;
            Assert.Contains("panels: Pause", play.Restart().Do("wait 0.5"));
        }

        [Fact]
        public void DoubleBonusVideoGivesTwoHoursShownOnTheButton()
        {
            Play play = new Play();
            Assert.Contains("panels: WatchVideo", play.Do("click DoubleBonusButton"));
            string shown = play.Do("click WatchButton", "wait 1");
            Assert.Contains("panels: Pause", shown);
            // The video grants two hours, so one second later the button reads 01:59:5x.
            Assert.Contains("DoubleBonusButton/Timer: 01:59:5", shown);
            // While it lasts the button opens nothing.
            Assert.Contains("panels: Pause", play.Do("click DoubleBonusButton"));

            // After a restart the timer keeps counting from the saved time.
            Assert.Contains("DoubleBonusButton/Timer: 01:59:", play.Restart().Do("wait 1"));
        }

        [Fact]
        public void BonusTimeOffersTenSecondsForANewFishOnTheHook()
        {
            Play play = PastTutorial();
            // The seed makes the same fish reach the hook after the 57-second wait.
            UnityEngine.Random.InitState(7);
            string shown = play.Do("click StartButton", "wait 1", "hold", "wait 1", "release", "wait 57");
            Assert.Contains("panels: BonusTime", shown);

            shown = play.Do("click BonusTime/WatchButton", "wait 0.5");
            // Watching the video sets the timer to 11.0, where declining leaves 1.0: ten seconds
            // are added.
            Assert.Contains("timer: 11.0", shown);
            Assert.DoesNotContain("BonusTime", shown);
        }

        [Fact]
        public void BonusTimeIsOfferedOncePerSessionAndBackAddsNothing()
        {
            Play play = PastTutorial();
            UnityEngine.Random.InitState(7);
            play.Do("click StartButton", "wait 1", "hold", "wait 1", "release", "wait 57", "click BonusTime/BackButton", "wait 0.5");
            Assert.Contains("timer: 1.0", play.Do());
            // Half a second later the panel has not come back.
            Assert.DoesNotContain("BonusTime", play.Do("wait 0.5"));
        }

        [Fact]
        public void NoAdsDeclinedKeepsTheAds()
        {
            Play play = new Play();
            play.Do("click NoAdsButton");

            // This purchase fails and is logged as PaymentDeclined, so the button, the banner and
            // the saved flag all stay as before.
            Assert.Contains("Purchaser: noads failed: PaymentDeclined", play.Log);
            Assert.True(play.Host.Execute("click NoAdsButton"));
            Assert.True(AdsMediationManager.Instance.IsBannerShow);
            Assert.Contains("\"NoAds\":false", Saved(play.Restart(), "game_data_save"));
        }

        [Fact]
        public void NoAdsPaidIsSavedAndHidesTheAds()
        {
            Play play = new Play();
            // From here the store answers every purchase as paid.
            StandInStore.AnswerPaid = true;
            play.Do("click NoAdsButton");

            Assert.Contains("IronSource: banner hidden", play.Log);
            Assert.False(AdsMediationManager.Instance.IsBannerShow);
            // After a paid purchase, the button can no longer be pressed.
            Assert.False(play.Host.Execute("click NoAdsButton"));

            play = play.Restart();
            Assert.Contains("\"NoAds\":true", Saved(play, "game_data_save"));
            // After a restart, the saved flag keeps the banner from being shown.
            Assert.DoesNotContain("banner shown", play.Log);
            Assert.False(play.Host.Execute("click NoAdsButton"));
        }
    }
}
