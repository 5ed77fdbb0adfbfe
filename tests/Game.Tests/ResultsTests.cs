/*
 * Tests the end-of-session results screen by scripted input. Each test seeds the save, fakes a
 * finished session with chosen catches, reloads the game scene, and then clicks and waits through
 * Play. It asserts on the screen listing Play.Do returns, on the log, and on the save after a
 * restart. The tests cover selling under daily, weekly and double bonuses, incubating catches into
 * hatchers, hatches that fall due while the app is away, and the fish collection panel with its
 * coin reward. A false result from Host.Execute is how the tests check that a button cannot be
 * pressed.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ResultsTests
    {
        /// <summary>
        /// A run whose session ended with these fish caught: the save set up first, the results kept as the session
        /// end keeps them (GameSave.ResultData, YourLastResult), then the game scene reloaded as at the session end.
        /// </summary>
        private static Play AfterSession(Action<GameSave> setUp, params string[] fishIds)
        {
            // Created first, so that Main.Instance and GameBalance.Instance exist for the lines
            // below.
            Play play = new Play();
            GameSave save = Main.Instance.Save;
            // setUp may be null, as in the plain incubation test. Its edits are made before
            // SaveAll, so the reloaded scene reads them from the save.
            setUp?.Invoke(save);
            save.SaveAll();
            foreach (string id in fishIds)
            {
                FishSettings settings = GameBalance.Instance.GetFish(id);
                // Each catch weighs its species' maxWeight, so the shown weight and the sale
                // amounts are the same on every run.
                GameSave.ResultData.Add(new FishData { Settings = settings, Weight = settings.maxWeight });
            }
            // The count and the summed weight sit in static fields beside ResultData. For example,
            // two id_0001 and one id_0002 give the asserted Count 3 and 1.40 kg.
            GameSave.YourLastCountResult = fishIds.Length;
            GameSave.YourLastResult = GameSave.ResultData.Sum(f => f.Weight);
            // The scene is reloaded only after the results are set, the way a session end leaves
            // them.
            SceneManager.LoadScene("game");
            play.Do("wait 1");
            return play;
        }

        private static int Count(string text, string part)
        {
            // Regex.Escape makes part match literally. Without it, the "?" in "Fish/Name: ?" would
            // make the space optional. Matches are counted without overlap.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void ResultsSellWithDayBonusAndComboThenDoubleTheRestThroughVideo()
        {
            // OneDayBonus set two days back makes the daily bonus due for this session.
            Play play = AfterSession(s => s.GameData.OneDayBonus = DateTime.Now.AddDays(-2), "id_0001", "id_0001", "id_0002");

            string shown = play.Do("wait 2");
            Assert.Contains("panels: Results", shown);
            Assert.Contains("Results/Count: 3", shown);
            Assert.Contains("Results/Weight: 1.40 kg", shown);
            Assert.Contains("Results/BonusMoney: Daily bonus: first fish x5", shown);
            Assert.Contains("SellAll/Num: 18", shown);
            // Before anything is sold, the back button on Results cannot be pressed.
            Assert.False(play.Host.Execute("click Results/BackButton"));

            // The first Sell brings money to 25 and shows the next item's cost, 7, which the
            // second Sell adds to reach 32.
            shown = play.Do("click Sell", "wait 1");
            Assert.Contains("money: 25", shown);
            Assert.Contains("Sell/Cost: 7", shown);
            Assert.Contains("money: 32", play.Do("click Sell", "wait 1"));
            // SellDouble sells what is left at double through a video: money goes from 32 to 48, a
            // gain of 16. After that no SellAll line remains.
            Assert.Contains("money: 48", play.Do("click SellDouble", "wait 1"));
            Assert.DoesNotContain("SellAll/Num", play.Do());

            // Right after a rewarded video the back button asks for no interstitial.
            Assert.Contains("panels: Pause", play.Do("click Results/BackButton", "wait 1"));
            Assert.DoesNotContain("interstitial shown", play.Log);
            // After a restart the 48 earned in this session is still there, so the sales were
            // saved.
            Assert.Contains("money: 48", play.Restart().Do("show"));
        }

        [Fact]
        public void WeekBonusPaysTwentyTimesForTheFirstSaleOnlyAndAdBonusDoubles()
        {
            Play play = AfterSession(s =>
            {
                s.GameData.OneDayBonus = DateTime.Now.AddDays(-2);
                // The week bonus is due as well, set six days back.
                s.GameData.OneWeekBonus = DateTime.Now.AddDays(-6);
            }, "id_0002", "id_0003");
            Assert.Contains("x20", play.Do("wait 2"));
            // The first sale pays 160 under the x20 week bonus, and the second adds only 10: the
            // multiplier covers the first sale alone.
            Assert.Contains("money: 160", play.Do("click Sell", "wait 1"));
            Assert.Contains("money: 170", play.Do("click Sell", "wait 1"));
            Assert.Contains("panels: Pause", play.Do("click Results/BackButton", "wait 1"));
            // With no rewarded video just before, leaving Results does show an interstitial,
            // unlike the first test.
            Assert.Contains("IronSource: interstitial shown", play.Log);

            // A second session starts with the double bonus running since ten minutes ago.
            play = AfterSession(s => s.GameData.DoubleBonus = DateTime.Now.AddMinutes(-10), "id_0002");
            Assert.Contains("SellAll/Num: 16", play.Do("wait 2"));
            // SellAll pays exactly the 16 its button showed.
            Assert.Contains("money: 16", play.Do("click SellAll", "wait 1"));
        }

        [Fact]
        public void IncubatedFishHatchesOnTheHatchersPanelAndPays()
        {
            Play play = AfterSession(null, "id_0001");
            string shown = play.Do("wait 2", "click Incubate");
            Assert.Contains("panels: Incubate", shown);
            Assert.Contains("Incubate/FishName: Sun Minnow", shown);
            // The incubation takes 30 seconds for this species, and the panel shows x3 as its
            // count.
            Assert.Contains("Incubate/Time: Time: 00h:00m:30s", shown);
            Assert.Contains("Incubate/Count: x3", shown);

            // Incubating the fish still leaves it to be sold. After Results closes, the hatchers
            // button shows one new box.
            shown = play.Do("click IncubateButton", "click Sell", "wait 1", "click Results/BackButton");
            Assert.Contains("NewHatched/Count: 1", shown);
            shown = play.Do("click HatchersButton", "wait 2");
            // Two seconds into the 30, the box's countdown reads 00h:00m:2x.
            Assert.Contains("Content/Time: 00h:00m:2", shown);
            Assert.Contains("SpeedUp/Text: <color=#0087EF>Speed up</color>", shown);

            // Once the 30 seconds pass, the EndIncubate panel names the hatched fish and the
            // species it unlocks, and money reaches 105.
            shown = play.Do("wait 30");
            Assert.Contains("EndIncubate", shown);
            Assert.Contains("Content/HatchedName: Sun Minnow", shown);
            Assert.Contains("Content/UnlockedName: Amber Perch", shown);
            Assert.Contains("money: 105", shown);

            // After a restart the save holds the hatched id, no running incubators, and a hatcher
            // count of 2.
            play.Restart();
            Assert.Equal(new[] { "id_0001" }, Main.Instance.Save.GetHatchedList());
            Assert.Empty(Main.Instance.Save.GetIncubators());
            Assert.Equal(2, Main.Instance.Save.CountHatchers);
        }

        [Fact]
        public void NoFreeIncubatorOffersOneThroughVideoAndSpeedUpHalvesTheTime()
        {
            // Two hatchers and three catches: the first two incubations fill both hatchers.
            Play play = AfterSession(s => s.CountHatchers = 2, "id_0003", "id_0005", "id_0001");
            play.Do("wait 2", "click Incubate", "click IncubateButton", "wait 1", "click Incubate", "click IncubateButton", "wait 1");

            // On the third opening the count is x0 and the no-incubators message shows, so
            // IncubateButton can't be pressed.
            string shown = play.Do("click Incubate", "wait 1");
            Assert.Contains("Incubate/Count: x0", shown);
            Assert.Contains("Incubate/NoIncubators", shown);
            Assert.False(play.Host.Execute("click IncubateButton"));
            // AddIncubator, through a video, raises the count to x1 and then can't be pressed
            // again.
            Assert.Contains("Incubate/Count: x1", play.Do("click AddIncubator", "wait 1"));
            Assert.False(play.Host.Execute("click AddIncubator"));
            // Incubating returns to Results, and the save now holds three incubators.
            Assert.Contains("panels: Results", play.Do("click IncubateButton", "wait 1"));
            Assert.Equal(3, Main.Instance.Save.GetIncubators().Count);

            shown = play.Do("click SellAll", "wait 1", "click Results/BackButton", "click HatchersButton", "wait 1");
            // The third box counts down from 00h:01m:5x, and after SpeedUp it reads 00h:00m:5x.
            Assert.Contains("Content/Time: 00h:01m:5", shown);
            Assert.Contains("Content/Time: 00h:00m:5", play.Do("click SpeedUp", "wait 1"));
        }

        [Fact]
        public void NoFreeIncubatorShowsItsMessageOnTheFirstOpening()
        {
            Play play = AfterSession(s =>
            {
                // One box is already busy and there is only one hatcher, so the very first opening
                // must already show the message.
                s.AddIncubator("id_0002");
                s.CountHatchers = 1;
            }, "id_0001");
            string shown = play.Do("wait 2", "click Incubate");
            Assert.Contains("Incubate/Count: x0", shown);
            Assert.Contains("Incubate/NoIncubators", shown);
        }

        [Fact]
        public void SpeedUpOnABoxWhoseEggHatchedWhileAwayChangesNothing()
        {
            // The only box holds id_0003 from setUp; none of this session's catches is incubated.
            Play play = AfterSession(s => s.AddIncubator("id_0003"), "id_0001");
            play.Do("wait 2", "click SellAll", "wait 1", "click Results/BackButton", "click HatchersButton", "wait 1", "click SpeedUp", "wait 1");
            // Focus goes off for 200 seconds, so the sped-up egg falls due while the app is away,
            // and EndIncubate appears after focus returns.
            Assert.Contains("EndIncubate", play.Do("focus off", "wait 200", "focus on", "wait 4"));
            // A second SpeedUp on that same box after its hatch must throw nothing and bring back
            // no incubator.
            play.Do("click EndIncubate/BackButton", "wait 1", "click SpeedUp", "wait 1");
            Assert.DoesNotContain("Exception", play.Log);
            Assert.Empty(Main.Instance.Save.GetIncubators());
        }

        [Fact]
        public void IncubatorDueWhileAwayHatchesThroughTheTimerButNotOverResults()
        {
            Play play = AfterSession(s =>
            {
                s.AddIncubator("id_0005");
                // The box's start is an hour back, so it is already due when the scene loads.
                s.SetIncubatorTime("id_0005", DateTime.Now.AddHours(-1));
            }, "id_0002");
            // Over the Results panel the due hatch stays hidden.
            Assert.DoesNotContain("EndIncubate", play.Do("wait 4"));

            // Once Results is closed, the timer opens EndIncubate over Pause, and the hatch pays,
            // bringing money to 108.
            string shown = play.Do("click Sell", "wait 1", "click Results/BackButton", "wait 4");
            Assert.Contains("panels: Pause, EndIncubate", shown);
            Assert.Contains("Content/UnlockedName: ", shown);
            Assert.Contains("money: 108", shown);
        }

        [Fact]
        public void EachHatchShowsWhatItsOwnFishUnlocks()
        {
            Play play = AfterSession(s =>
            {
                // All three start times count from the same now: id_0002 an hour back, id_0004 540
                // seconds back, id_0001 now.
                DateTime now = UnbiasedTime.Instance.Now();
                s.CountHatchers = 3;
                s.AddIncubator("id_0002");
                s.AddIncubator("id_0001");
                s.AddIncubator("id_0004");
                s.SetIncubatorTime("id_0002", now.AddHours(-1));
                s.SetIncubatorTime("id_0004", now.AddSeconds(-540));
            }, "id_0003");
            // Each BackButton below closes one hatch panel before waiting for the next box to fall
            // due.
            Assert.Contains("HatchedName: Silver Dart", play.Do("wait 2", "click SellAll", "wait 1", "click Results/BackButton", "wait 4"));
            Assert.Contains("UnlockedFish/Name: Amber Perch", play.Do("click EndIncubate/BackButton", "wait 30"));
            string shown = play.Do("click EndIncubate/BackButton", "wait 28");
            Assert.Contains("HatchedName: Sand Bream", shown);
            // The third panel must not carry over the unlock shown for an earlier hatch.
            Assert.DoesNotContain("Amber Perch", shown);
        }

        [Fact]
        public void FishPanelListsEverySpeciesUnderItsLake()
        {
            Play play = new Play();
            // The dev window unlocks every fish before the Fishes panel opens, so every species is
            // listed by name.
            string shown = play.Do("click SettingsButton", "click DevButton", "click UnlockFishes", "click DevBack", "click Settings/BackButton", "click FishesButton");
            Localization text = Main.Instance.Localization;
            // Table rows with an empty id are not species and are left out of the count.
            FishSettings[] species = GameBalance.Instance.GetFishTable().List.Where(f => !string.IsNullOrEmpty(f.id)).ToArray();
            string lake = null;
            int listed = 0;
            foreach (string line in shown.Split('\n'))
            {
                // Each line is split at the first ": " into a key and a value.
                string[] parts = line.Trim().Split(new[] { ": " }, 2, StringSplitOptions.None);
                // A key ending in /name is a lake heading. It holds for every fish line that
                // follows, until the next heading.
                if (parts[0].EndsWith("/name"))
                {
                    lake = parts[1];
                }
                else if (parts[0] == "Fish/Name")
                {
                    // Single requires exactly one species whose localized name is shown; none or
                    // several throws.
                    FishSettings fish = species.Single(f => text.Get("Fish_" + f.id) == parts[1]);
                    // avaliableAfterLake counts from 0 while Location_ keys count from 1. A fish
                    // with 0 expects the after_lake text plus Location_1, as in "Lake: Quiet
                    // Pond".
                    Assert.Equal(text.Get("after_lake") + " " + text.Get("Location_" + (fish.avaliableAfterLake + 1)), lake);
                    listed++;
                }
            }
            // Every species must appear once under its lake.
            Assert.Equal(species.Length, listed);
        }

        [Fact]
        public void FishPanelListsSpeciesByLakeAndPaysFishCoinsOnce()
        {
            // The fish coins bonus is due, set three hours back, and two different species are
            // caught.
            Play play = AfterSession(s => s.GameData.FishCoinsBonusTime = DateTime.Now.AddHours(-3), "id_0001", "id_0009");
            string shown = play.Do("wait 2", "click SellAll", "wait 1", "click Results/BackButton");
            Assert.Contains("NewFishes/Count: 2", shown);
            Assert.Contains("FishCoins/Count: 9", shown);

            shown = play.Do("click FishesButton", "wait 1");
            // Of 18 species, 2 are caught, so 18 − 2 = 16 names show as "?".
            Assert.Contains("Fishes/Count: CAUGHT 2 OF 18", shown);
            Assert.Contains("name: Lake: Quiet Pond", shown);
            Assert.Contains("name: Lake: Willow River", shown);
            Assert.Contains("Fish/Name: Sun Minnow", shown);
            Assert.Equal(16, Count(shown, "Fish/Name: ?"));
            Assert.Equal(2, Count(shown, "/New: new"));

            // Collecting the coins raises money to 28, and the button then can't be pressed again.
            Assert.Contains("money: 28", play.Do("click CollectCoins", "wait 1"));
            Assert.False(play.Host.Execute("click CollectCoins"));
            shown = play.Do("click Fishes/BackButton", "click FishesButton");
            // Reopening the panel clears both "new" marks.
            Assert.DoesNotContain("/New: new", shown);

            // After a restart the coins are neither lost nor offered again.
            play = play.Restart();
            Assert.Contains("money: 28", play.Do("click FishesButton"));
            Assert.False(play.Host.Execute("click CollectCoins"));
        }
    }
}
