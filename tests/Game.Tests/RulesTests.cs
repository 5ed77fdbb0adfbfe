/*
 * Tests game rules the screen flows don't reach, by running Play against edited copies of the
 * local balance sheets and by reading the singletons directly. Sheets copies every local table
 * into a fresh temp folder through an edit callback, and Play.Remote loads from that folder.
 * CountEnds hooks counters onto the two loading-finished events. Answer replays a getAllTables
 * reply through CloudConnectorCore's callback, so a test can see what a second or late reply sets
 * off. The remaining tests read levels, the session and day clocks, incubation cards and generated
 * fish from Main.Instance and GameBalance.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>
    /// The rules the jobs rest on, in the parts no job test reaches: loading the balance tables, levels, the session
    /// clocks, which fish a card offers to incubate, which species a lake generates.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// The folder of local sheets next to the test binaries. Sheets copies from it, and Answer
        /// can replay it.
        /// </summary>
        private static readonly string LocalSheets = Path.Combine(AppContext.BaseDirectory, "Sheets");

        [Fact]
        public void RemoteSheetsAreReadOnceWithoutCommentRowsAndTheFirstOfARepeatedKeyWins()
        {
            string sheets = Sheets((name, json) =>
            {
                if (name == "fishes")
                {
                    // Substring(1) drops the array's opening bracket, so the comment row becomes
                    // its first element. This relies on the file starting with '['.
                    return "[{\"id\":\"## lake 1\"}," + json.TrimStart().Substring(1);
                }
                // The closing bracket is trimmed so that a second Location_1 row can be appended
                // at the end.
                return name == "localize" ? json.TrimEnd().TrimEnd(']') + ",{\"id\":\"Location_1\",\"en\":\"Other\",\"ru\":\"\"}]" : json;
            });
            Play play = Play.Remote(sheets);

            Assert.StartsWith("panels: Pause", play.Do());
            // The comment row adds no fish, so the count stays at 18. The first Location_1 row
            // keeps its text, and an unknown key reads as an empty string.
            Assert.Equal(18, GameBalance.Instance.GetFishTable().Count);
            Assert.Equal("Quiet Pond", Main.Instance.Localization.Get("Location_1"));
            Assert.Equal(string.Empty, Main.Instance.Localization.Get("no_such_key"));

            // The answer was handled and its listener removed: another answer ends no loading again.
            int[] ends = CountEnds();
            Answer(sheets);
            Assert.Equal(new[] { 0, 0 }, ends);
        }

        [Fact]
        public void BrokenRemoteTableFallsBackToTheLocalSheetsAndALateAnswerEndsNothing()
        {
            // The fishes table is cut off mid-object, so parsing it fails.
            Play play = Play.Remote(Sheets((name, json) => name == "fishes" ? "[{\"id\":" : json));

            Assert.StartsWith("panels: Pause", play.Do());
            Assert.Contains("Exception", play.Log);
            // Loading runs until its timeout before the local sheets take over.
            Assert.True(UnityEngine.Time.realtimeSinceStartup >= Host.StartScene.MaxLoadingTimeOut);
            Assert.Equal(18, GameBalance.Instance.GetFishTable().Count);

            // The failed parse left the balance listening: a late answer ends its loading but not the data initializer's
            // again, and adds no second copy of the rows to the local tables in use.
            int[] ends = CountEnds();
            Answer(LocalSheets);
            // Only the balance's end fires, and the fish count stays at 18 and the locations at 3:
            // no rows are added twice.
            Assert.Equal(new[] { 1, 0 }, ends);
            Assert.Equal(18, GameBalance.Instance.GetFishTable().Count);
            Assert.Equal(3, GameBalance.Instance.GetLocationsTable().List.Count());
        }

        [Fact]
        public void LevelIsTheLastExperienceRowReached()
        {
            new Play();
            // Traced against the level rows: 0 and 29 give 1, 30 gives 2, 499 gives 5, 500 gives
            // 6, and 100000 stays at the last row, 6.
            int[] experience = { 0, 29, 30, 499, 500, 100000 };
            Assert.Equal(new[] { 1, 1, 2, 5, 6, 6 }, experience.Select(GameBalance.Instance.GetLevelByExperience));
        }

        [Fact]
        public void SessionLabelCountsMinutesAndTheDayClockFollowsPlayedTimeNotBonusSeconds()
        {
            Play play = new Play();
            // Start a session, hold for 0.1 s to cast, release, and let two seconds pass.
            play.Do("click StartButton", "wait 1", "hold", "wait 0.1", "release", "wait 2");
            float played = Main.Instance.Timer.GetTime();
            // The day clock stands at 60 minus the seconds played, checked to three decimals.
            Assert.Equal(60f - played, Main.Instance.DayTimer.CurrentTime, 3);
            Assert.True(Main.Instance.DayTimer.IsDay);

            // Nine bonus seconds change the label to 1:05 but leave the day clock where it was.
            Main.Instance.Timer.AddTime(9f);
            string shown = play.Do("wait 1");
            Assert.Contains("GameUI/Timer: Time: 1:05", shown);
            Assert.Equal(60f - played, Main.Instance.DayTimer.CurrentTime, 3);
            // Ten seconds on, the label has counted down to 0:55 while the day clock has moved on.
            shown = play.Do("wait 10");
            Assert.Contains("GameUI/Timer: Time: 0:55", shown);
            float day = Main.Instance.DayTimer.CurrentTime;
            Assert.True(day > 60f - played);

            // Paused, the day clock is saved and the next run starts from it.
            play.Do("click MenuButton");
            play.Restart();
            Assert.Equal(day, Main.Instance.DayTimer.CurrentTime, 3);
        }

        [Fact]
        public void IncubationIsOfferedOnceForASpeciesThatUnlocksAnotherUnlessHatchedOrIncubating()
        {
            Play play = new Play();
            // The hatched fish and the running incubator are saved before the session's results
            // are set.
            Main.Instance.Save.AddHatchedFish("id_0003");
            Main.Instance.Save.AddIncubator("id_0005");
            Main.Instance.Save.SaveAll();
            StartUpTests.AfterSession(play, "id_0002", "id_0001", "id_0001", "id_0003", "id_0005");
            play.Do("wait 2");

            // Only Incubate buttons that are active give their card's Id and FishId.
            IEnumerable<string> offered = Object.FindObjectsOfType<Button>()
                .Where(b => b.name == "Incubate" && b.gameObject.activeInHierarchy)
                .Select(b => b.GetComponentInParent<FishIncubateButton>())
                .Select(c => c.Id + " " + c.FishId);
            // Among the catches, only one card is offered, with Id 1 and fish id_0001. The hatched
            // id_0003, the incubating id_0005 and id_0002 get none, and the second id_0001 adds no
            // second card.
            Assert.Equal(new[] { "1 id_0001" }, offered);
        }

        [Fact]
        public void GeneratedSpeciesFollowTheLakeAndTheHatchedUnlockers()
        {
            Play play = new Play();
            // A fixed seed makes the generated fish the same on every run.
            Random.InitState(3);
            play.Do("click StartButton", "wait 0.6");
            // On the first lake, only lake-0 species with no unlocker appear.
            Assert.All(Species(), f => Assert.True(f.avaliableAfterLake == 0 && string.IsNullOrEmpty(f.avaliableAfterUnlock), f.id));

            // The second lake with the first and third fish hatched.
            Main.Instance.Save.AddHatchedFish("id_0001");
            Main.Instance.Save.AddHatchedFish("id_0003");
            // The second lake is made active, and Restart applies it to the next run.
            Main.Instance.Save.GameData.ActiveLocation = "id_0002";
            play = play.Restart();
            // The seed is set again after Restart, so generation starts from the same seed.
            Random.InitState(3);
            play.Do("click StartButton", "wait 0.6");
            List<FishSettings> species = Species();
            // No species comes from beyond lake 1 or needs the unhatched id_0005. At least one
            // belongs to lake 1, and at least one needs a hatched unlocker.
            Assert.All(species, f => Assert.True(f.avaliableAfterLake <= 1 && f.avaliableAfterUnlock != "id_0005", f.id));
            Assert.Contains(species, f => f.avaliableAfterLake == 1);
            Assert.Contains(species, f => f.avaliableAfterUnlock == "id_0001" || f.avaliableAfterUnlock == "id_0003");
        }

        [Fact]
        public void SheetsMayHideAFishLeaveOutTheFirstRodRowAndListTheLakesInAnyOrder()
        {
            Play play = Play.Remote(Sheets((name, json) =>
            {
                // Each table is parsed so its rows can be edited and written back.
                JsonArray rows = JsonNode.Parse(json).AsArray();
                if (name == "fishes")
                {
                    // The second fish row, id_0002 by the checks below, is marked unavailable.
                    rows[1]["avalibale"] = false;
                }
                if (name == "rods")
                {
                    rows.RemoveAt(0);
                }
                if (name == "shop")
                {
                    // The shop's location rows are moved to the end in reverse order.
                    List<JsonNode> lakes = rows.Where(r => (string)r["type"] == "location").ToList();
                    lakes.ForEach(r => rows.Remove(r));
                    lakes.AsEnumerable().Reverse().ToList().ForEach(rows.Add);
                }
                return rows.ToJsonString();
            }));

            // Even so, the first lake keeps its name and a cast reaches the luring tutorial
            // without an exception.
            Assert.Contains("Gui/LocationName: Quiet Pond", play.Do("click StartButton", "wait 0.6", "hold", "wait 1"));
            Assert.Contains("panels: TutorialLuringFish", play.Do("release", "wait 3.5"));
            Assert.DoesNotContain("Exception", play.Log);
            Assert.False(GameBalance.Instance.GetFish("id_0002").avalibale);
            // The hidden fish keeps its row but is never generated.
            Assert.DoesNotContain(Species(), f => f.id == "id_0002");
        }

        #region Helpers

        private static List<FishSettings> Species()
        {
            // Distinct leaves one entry per species among the fish on the lake.
            return Main.Instance.Data.FishGenerator.FishesList.Select(f => f.Data.Settings).Distinct().ToList();
        }

        /// <summary>
        /// A copy of the local sheets, each table's JSON passed through edit(name, json).
        /// </summary>
        private static string Sheets(Func<string, string, string> edit)
        {
            // A new Guid gives each call its own folder, so edits from different tests never mix.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(LocalSheets))
            {
                // edit receives the table name without its extension, together with the file's
                // text.
                File.WriteAllText(Path.Combine(folder, Path.GetFileName(file)), edit(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file)));
            }
            return folder;
        }

        /// <summary>
        /// Counts, from now on, the balance's end of loading [0] and the data initializer's [1].
        /// </summary>
        private static int[] CountEnds()
        {
            int[] ends = new int[2];
            // The listeners count only the ends that fire after this call.
            GameBalance.Instance.OnEndLoadDataEventHandler.AddListener(() => ends[0]++);
            GamePreloader.Instance.DataInitializer.OnEndInitializeEventHandler.AddListener(() => ends[1]++);
            return ends;
        }

        /// <summary>
        /// The sheet connector answering with every table of the folder.
        /// </summary>
        private static void Answer(string folder)
        {
            // Files are sorted ordinally. Names and texts come from the same array, so they pair
            // up index by index.
            string[] files = Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal).ToArray();
            CloudConnectorCore.processedResponseCallback.Invoke(CloudConnectorCore.QueryType.getAllTables,
                files.Select(Path.GetFileNameWithoutExtension).ToList(), files.Select(File.ReadAllText).ToList());
        }

        #endregion
    }
}
