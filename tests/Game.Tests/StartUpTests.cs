/*
 * Start-up is checked by driving Play runs and reading the panels, timer and money lines of their
 * text dumps, plus the run log and the saved JSON. Some tests carry a save across runs. They quit,
 * edit PlayerPrefs.json through SetSaved, and open a new Play on the same directory. Others point
 * Play.Remote at a folder of sheet files, or at a folder that does not exist, to cover the remote
 * tables and their timeout. The helpers at the end fake a finished session and read the saved
 * fields and the session timer.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void FreshSaveShowsThePausePanel()
        {
            Play play = new Play();
            string shown = play.Do("show");

            Assert.Contains("panels: Pause", shown);
            Assert.Contains("StartButton/Text: Start", shown);
            // The start-up steps in order (the services and ads steps run beside those before them).
            string[] steps = { "Data unit completed", "Telbetor unit completed", "gameServices unit completed", "banner shown" };
            // The sorted sequence holds all four steps, while the filtered one holds only the
            // steps the log contains. A missing step makes the lengths differ, so this only passes
            // when every step is logged and in this order.
            Assert.Equal(steps.OrderBy(s => play.Log.IndexOf(s)), steps.Where(s => play.Log.Contains(s)));
            Assert.Contains("Instances unit completed", play.Log);
            Assert.Contains("adsMeditaionUnit complete", play.Log);
        }

        [Fact]
        public void ResultsAfterASessionAndDailyRewardOnceAGameDayAfterTheTutorial()
        {
            Play play = new Play();
            // A recorded catch followed by a scene reload shows the results panel.
            Assert.StartsWith("panels: Results", AfterSession(play, "id_0001"));

            play.Host.Execute("quit");
            // With the tutorial marked done, the first run shows the daily reward, and a restart
            // on the same game day does not.
            SetSaved(play.SaveDir, "TutorialStatus", "6");
            play = new Play(play.SaveDir);
            Assert.StartsWith("panels: DailyReward", play.Do());
            Assert.StartsWith("panels: Pause", play.Restart().Do());
        }

        [Fact]
        public void RemoteTablesComeFromTheSheetConnectorWithTheDevRow()
        {
            // Each test gets a unique temp folder, using 32 hex digits from the Guid, so that
            // copied sheets never mix.
            string sheets = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sheets);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Sheets")))
            {
                // The shipped sheets are copied with the dev flag switched on. That row is
                // expected to set money and skip the tutorial.
                File.WriteAllText(Path.Combine(sheets, Path.GetFileName(file)), File.ReadAllText(file).Replace("\"isDevOn\":false", "\"isDevOn\":true"));
            }

            string shown = Play.Remote(sheets).Do();

            // The dev row: money set, tutorial skipped (so the daily reward comes first).
            Assert.StartsWith("panels: DailyReward", shown);
            Assert.Contains("money: 5000", shown);
        }

        [Fact]
        public void SilentSheetConnectorFallsBackToTheLocalSheetsAfterTheTimeout()
        {
            // The folder does not exist, so no tables arrive and the start scene has to give up
            // and use the local sheets.
            string shown = Play.Remote(Path.Combine(Path.GetTempPath(), "game-tests", "no-sheets")).Do();

            Assert.StartsWith("panels: Pause", shown);
            Assert.Contains("timer: 60.00", shown);
            // Real time since start-up at least equals the loading timeout, which shows the scene
            // waited the full timeout before falling back.
            Assert.True(UnityEngine.Time.realtimeSinceStartup >= Host.StartScene.MaxLoadingTimeOut);
        }

        [Fact]
        public void MenuButtonOrEscapePausesStartResumesEscapeOnPauseAsksToQuit()
        {
            Play play = new Play();
            // This starts a session, holds and releases, then opens the menu.
            string paused = play.Do("click StartButton", "wait 1", "hold", "wait 0.1", "release", "wait 1", "click MenuButton");
            Assert.StartsWith("panels: Pause", paused);
            Assert.Contains("StartButton/Text: Resume", paused);
            // The timer does not move over two seconds while paused.
            Assert.Equal(Timer(paused), Timer(play.Do("wait 2")));

            string resumed = play.Do("click StartButton", "wait 1");
            // The first dump line is the panels line, and after resuming it no longer names Pause.
            Assert.DoesNotContain("Pause", resumed.Split('\n')[0]);
            Assert.True(Timer(resumed) < Timer(paused));

            // Escape from play pauses, and a second escape on the pause panel asks to quit.
            Assert.StartsWith("panels: Pause", play.Do("key escape", "wait 0.1"));
            Assert.StartsWith("panels: Quit", play.Do("key escape", "wait 0.1"));
            Assert.StartsWith("panels: Pause", play.Do("click No"));
            play.Do("key escape", "wait 0.1", "click Yes");
            Assert.True(play.Host.IsQuit);
        }

        [Fact]
        public void TimeStopsOutOfFocusOrPausedAndGearsAreFlaggedAfterFourHoursAway()
        {
            Play play = new Play();
            // Losing focus freezes the session timer, as pausing does below.
            float playing = Timer(play.Do("click StartButton", "wait 1", "hold", "wait 0.1", "release", "wait 1", "focus off"));
            Assert.Equal(playing, Timer(play.Do("wait 2")));
            float focused = Timer(play.Do("focus on", "wait 1"));
            Assert.True(focused < playing);
            Assert.Equal(focused, Timer(play.Do("pause on", "wait 2")));
            Assert.True(Timer(play.Do("pause off", "wait 1")) < focused);

            // A few seconds away: no hint.
            play.Host.Execute("quit");
            // The run was quit seconds after it started, so the gears flag is saved as false.
            Assert.Equal("false", Saved(play, "game_data_save", "NeedAnimateGears"));

            // CloseAppString is set five hours back (more than four), as a quoted JSON string
            // because SetSaved parses its argument as JSON.
            SetSaved(play.SaveDir, "CloseAppString", "\"" + UnbiasedTime.Instance.Now().AddHours(-5).ToString(CultureInfo.InvariantCulture) + "\"");
            play = new Play(play.SaveDir);
            // Losing and regaining focus after that gap sets the flag, and quit writes it to the
            // save.
            play.Do("focus off", "focus on", "quit");
            Assert.Equal("true", Saved(play, "game_data_save", "NeedAnimateGears"));
        }

        /// <summary>
        /// The session's catch kept as the session end keeps it, then the game scene reloaded; returns `show`.
        /// </summary>
        internal static string AfterSession(Play play, params string[] fishIds)
        {
            foreach (string id in fishIds)
            {
                // Each id becomes a 2-unit-weight fish from the balance tables, added to the
                // session results.
                GameSave.ResultData.Add(new FishData { Settings = GameBalance.Instance.GetFish(id), Weight = 2f });
            }
            // Reloading the game scene is what turns the recorded catch into the results panel
            // once a second has passed.
            SceneManager.LoadScene("game");
            return play.Do("wait 1");
        }

        /// <summary>
        /// Sets a field of the saved game data (the save file must be written and the run quit).
        /// </summary>
        internal static void SetSaved(string saveDir, string field, string json)
        {
            string path = Path.Combine(saveDir, "PlayerPrefs.json");
            // game_data_save is stored as a JSON string, so it is parsed a second time, edited and
            // written back as a string. The json argument is JSON text, so "6" is a number and a
            // string needs its own quotes.
            JsonObject prefs = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            JsonObject game = JsonNode.Parse((string)prefs["game_data_save"]).AsObject();
            game[field] = JsonNode.Parse(json);
            prefs["game_data_save"] = game.ToJsonString();
            File.WriteAllText(path, prefs.ToJsonString());
        }

        /// <summary>
        /// A saved value (key "settings_data_save" or "game_data_save") as JSON text.
        /// </summary>
        internal static string Saved(Play play, string key, string field)
        {
            // ToJsonString keeps JSON form, so booleans come back as false or true, and strings
            // come back with their quotes.
            return JsonNode.Parse((string)JsonNode.Parse(play.SaveText)[key])[field].ToJsonString();
        }

        internal static float Timer(string shown)
        {
            // Substring(7) skips the seven characters of "timer: ", and the invariant culture
            // reads "60.00" as 60. First throws when the dump has no timer line.
            return float.Parse(shown.Split('\n').First(l => l.StartsWith("timer: ")).Substring(7), CultureInfo.InvariantCulture);
        }
    }
}
