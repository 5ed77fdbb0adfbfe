/*
 * Tests that progress survives a restart. The first test plays a full round on a save seeded with
 * 1000 money (selling, incubating, buying a lure, turning sound off) and then reads it all back.
 * The others work on GameSave directly, to check incubator capacity and clearing, and run Play
 * under two cultures to check saved dates.
 */
using System;
using System.Globalization;
using UltimateFishmaster;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void MoneyItemsCatchesIncubatorsTutorialAndSettingsAreKeptForTheNextRun()
        {
            Play play = new Play();
            // The first run quits, so SetSaved can write the money into the save file and a new
            // Play on the same folder starts from it.
            play.Host.Execute("quit");
            StartUpTests.SetSaved(play.SaveDir, "Money", "1000");
            play = new Play(play.SaveDir);
            StartUpTests.AfterSession(play, "id_0001", "id_0002");
            play.Do("click Sell", "wait 1", "click Incubate", "click IncubateButton", "wait 1", "click Results/BackButton", "wait 1",
                "click ShopButton", "click Lure2", "click Yes", "click Shop/BackButton", "wait 1",
                "click SettingsButton", "click SoundButton", "click Settings/BackButton", "wait 1",
                "click StartButton", "wait 1", "hold", "wait 0.1", "release", "wait 1");

            play = play.Restart();
            // From the seeded 1000, the sale and the Lure2 purchase leave 855.
            Assert.Contains("money: 855", play.Do());
            Assert.Contains("Lure2/InUse: in use", play.Do("click ShopButton"));
            Assert.Contains("Content/Time: 00h:00m:", play.Do("click Shop/BackButton", "wait 1", "click HatchersButton", "wait 1"));
            Assert.Contains("Fishes/Count: CAUGHT 2 OF", play.Do("click Hatchers/BackButton", "click FishesButton", "wait 1"));
            // The sound toggle is stored as "false" in the settings section.
            Assert.Equal("false", StartUpTests.Saved(play, "settings_data_save", "Sound"));
            // The welcome tutorial was passed: the next step follows at once.
            Assert.StartsWith("panels: TutorialPressed", play.Do("click Fishes/BackButton", "click StartButton", "wait 1"));
        }

        [Fact]
        public void IncubatorsFillTheSavedCountAndAClearedSaveKeepsNoOldFish()
        {
            // The Play sets up the game, while the GameSave created next is a separate object.
            new Play();
            GameSave save = new GameSave();
            save.AddIncubator("id_0001");
            save.AddIncubator("id_0002");
            save.AddIncubator("id_0003");
            // With no hatcher count set, all three boxes are kept.
            Assert.Equal(3, save.GetIncubators().Count);

            // A hatch that frees one of five bought incubators leaves five.
            save.CountHatchers = 5;
            save.AddIncubator("id_0004");
            save.AddIncubator("id_0005");
            save.RemoveIncubator("id_0001");
            save.AddIncubator("id_0006");
            // Adding two brings the count to five, removing one frees a place, and adding id_0006
            // fills it, back to five.
            Assert.Equal(5, save.GetIncubators().Count);

            save.AddHatchedFish("id_0007");
            // DeleteGameSave drops the hatched list and the incubators. A single new hatch is then
            // stored as its plain id, and only the new box remains.
            save.DeleteGameSave();
            save.AddHatchedFish("id_0008");
            save.AddIncubator("id_0009");
            Assert.Equal("id_0008", save.GameData.HatchedFishList);
            Assert.Equal("id_0009", Assert.Single(save.GetIncubators()).id);
        }

        [Fact]
        public void DatesSavedUnderOneLanguageAreReadUnderAnother()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The date is written while the German culture is current and read back under US
                // English, which formats dates differently.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Play play = new Play();
                DateTime time = UnbiasedTime.Instance.Now();
                Main.Instance.Save.GameData.DailyRewardShownTime = time;

                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                play = play.Restart();
                Assert.DoesNotContain("Exception", play.Log);
                // The "s" format compares to the second, without fractions.
                Assert.Equal(time.ToString("s"), Main.Instance.Save.GameData.DailyRewardShownTime.ToString("s"));
            }
            finally
            {
                // The culture is restored even when an assertion fails, so later tests run under
                // the old one.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
