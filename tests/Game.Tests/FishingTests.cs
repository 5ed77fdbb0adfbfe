/*
 * Plays fishing sessions through Play, which sends host commands (click, hold, release, wait) and
 * returns the printed state that the asserts search for panels and labels. Fresh starts a new save
 * seeded with Random.InitState(7). Trained edits the loaded save and restarts so the change is
 * read back, then seeds again. Until, WaitForBite and Reel poll in game-time steps and stop at a
 * bound rather than run forever, and Session chains them up to the results. Values saved during a
 * run are checked after Restart, which quits so the save is written and a new run reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>
    /// A fishing session from Start to the results (jobs 2-5). Bites are random, so each run seeds the engine's Random.
    /// </summary>
    public class FishingTests
    {
        [Fact]
        public void StartHidesTheMenuAndTheTutorialFollowsThePresses()
        {
            Play play = Fresh();

            string shown = play.Do("click StartButton", "wait 0.6");
            Assert.Contains("panels: TutorialWelcome", shown);
            // The timer starts at 60 s; the range allows for the 0.6 s that may pass before the
            // welcome stops it.
            Assert.InRange(Timer(), 59f, 60f);
            LocationSettings lake = GameBalance.Instance.GetLocation("id_0001");
            // Operator precedence halves only areaBottomFar before it is added; one is then taken
            // from the whole sum. With every area set to 2, this gives 2*7 + 2/2 - 1 = 14 fish.
            int count = lake.areaTop + lake.areaMiddle + lake.areaDown + lake.areaBottom + lake.areaTopFar + lake.areaMiddleFar + lake.areaDownFar + lake.areaBottomFar / 2 - 1;
            FishBehaviourBase[] fishes = Object.FindObjectsOfType<FishBehaviourBase>();
            Assert.Equal(count, fishes.Length);
            foreach (FishBehaviourBase fish in fishes)
            {
                // SpawnArea is nullable; a fish without a spawn area makes .Value throw and fails
                // the test.
                Rect area = fish.Data.SpawnArea.Value;
                Vector3 p = fish.transform.position;
                Assert.True(area.xMin <= p.x && p.x <= area.xMax && area.yMin <= p.y && p.y <= area.yMax);
            }

            // The welcome waits for a press with the time stopped.
            float time = Timer();
            Assert.Contains("panels: TutorialWelcome", play.Do("wait 1"));
            // Exact equality holds only if the timer did not move at all during the second of
            // waiting.
            Assert.Equal(time, Timer());

            // A tap does not pull the rod back: the press step stays.
            Assert.Contains("panels: TutorialPressed", play.Do("hold", "wait 0.05", "release", "wait 0.5"));
            // A one-second press, unlike the 0.05 s tap, moves the tutorial on to the unpressed
            // step.
            shown = play.Do("hold", "wait 1");
            Assert.Contains("panels: TutorialUnpressed", shown);
            Assert.Contains("Gui/LocationName: Quiet Pond", shown);

            // The release casts; once the release step ends (3 s), the lure out in the water starts the luring step.
            shown = play.Do("release", "wait 3.5");
            Assert.Contains("panels: TutorialLuringFish", shown);
            Assert.DoesNotContain("TutorialUnpressed", shown);
            Assert.True(Main.Instance.ActiveLure.InWater && Main.Instance.ActiveLure.Position.x < 4f);

            // The hooked fish is in the main screen: the fight step shows; once it is caught, the tutorial ends.
            WaitForBite(play);
            // The short wait gives the bite time to show the fight step.
            Assert.Contains("panels: TutorialFightFish", play.Do("wait 0.1"));
            Reel(play);
            Assert.DoesNotContain("Tutorial", play.Do("wait 3"));
            // The save stores the tutorial status as an int, so the enum is cast to compare.
            Assert.Equal((int)Tutorial.Status.EndFightFish, Saved().TutorialStatus);
        }

        [Fact]
        public void ReleaseCastsAndAHookedFishIsReeledInAndCaught()
        {
            Play play = Fresh();
            play.Do(Cast);
            play.Do("wait 2");
            LureBehaviourBase lure = Main.Instance.ActiveLure;
            Assert.True(lure.InWater);
            // The rope holds more than two entries once the cast lure is out.
            Assert.True(Main.Instance.ActiveFishingRod.Rope.Length > 2);

            FishBehaviourBase fish = WaitForBite(play);
            FishData data = fish.Data;
            // The eye that watched the lure stays on the fish that swam to it.
            Transform eye = fish.GetComponentInChildren<FishEye>().transform;
            Assert.True(Vector3.Distance(eye.position, eye.parent.position) < 0.05f);
            // Summing the timer and Time.time lets the later check subtract the play time. For
            // example, timer 50 at Time.time 10, then 20 s of play to Time.time 30 and a bonus of
            // 5, means the timer must be at least 50 - 20 + 5 - 0.01 = 34.99.
            float time = Timer() + Time.time;
            Reel(play);
            string shown = play.Do("wait 2");
            // The timer lost no more than the time played and got the fish's bonus seconds.
            Assert.True(Timer() >= time - Time.time + data.Settings.bonusTime - 0.01f);

            // The in-game label has no space before kg, while the results labels have one; "f2"
            // gives two decimals.
            Assert.Contains("GameUI/Weight: " + data.Weight.ToString("f2") + "kg", shown);
            // Exactly one CatchItem image may be active after a single catch.
            Assert.Single(Object.FindObjectsOfType<Image>(), i => i.name.StartsWith("CatchItem") && i.gameObject.activeInHierarchy);
            // Caught, the lure sinks again by its buoyancy.
            Assert.True(lure.Rigidbody.gravityScale > 0f);
            // Saved reads through the static Main.Instance, so the Play that Restart returns is
            // not kept here.
            play.Restart();
            Assert.Equal(data.Weight, Saved().RecordWeight);
            Assert.Equal(1, Saved().RecordCount);
            Assert.Equal(data.Experience, Saved().CharacterExperience);
        }

        [Fact]
        public void HoldingANearFishPastTheDiscardTimeLosesIt()
        {
            Play play = Trained(0f);
            play.Do(Cast);
            FishBehaviourBase fish = WaitForBite(play);
            // The discard rule tested below applies to a near fish.
            Assert.True(fish.IsNear);
            // The hold lasts 4.5 s, past the discard time, so the fish gets away and no catch is
            // counted.
            play.Do("hold", "wait 4.5");
            Assert.Null(Main.Instance.ActiveLure.Fish);
            Assert.Equal(0, Main.Instance.Data.MainCharacter.Data.NumberOfCatched);
            // The rod bends back to the empty lure's weight.
            Assert.Equal(-1f, Main.Instance.ActiveFishingRod.FlexibleParts[1].GetComponent<HingeJoint2D>().limits.min);
        }

        [Fact]
        public void ALarvaTakenByTheLureDrawsFishFromFarther()
        {
            Play play = Fresh();
            LocationSettings lake = GameBalance.Instance.GetLocation("id_0001");
            Larva[] larvae = Object.FindObjectsOfType<Larva>();
            // Larvae are split by the "Toxic" name prefix.
            Assert.Equal(lake.countLarva, larvae.Count(l => !l.name.StartsWith("Toxic")));
            Assert.Equal(lake.countToxicLarva, larvae.Count(l => l.name.StartsWith("Toxic")));

            LureBehaviourBase lure = TakeLarva(play, false);
            bool farFollower = false;
            // Polls at most 100 × 0.1 s = 10 s of game time, and stops at the first far follower
            // or at a bite.
            for (int i = 0; i < 100 && !farFollower && lure.Fish == null; i++)
            {
                play.Do("wait 0.1");
                // "Far" means a fish in FollowFishState whose mouth is more than 2 units from the
                // lure joint.
                farFollower = Object.FindObjectsOfType<FishBehaviourBase>().Any(f => f.Controller.StateManager.State is FollowFishState
                    && Vector2.Distance(f.MouthPosition, lure.JointPosition) > 2f);
            }
            Assert.True(farFollower);

            WaitForBite(play);
            // After the bite, the lure no longer reports the larva bonus.
            Assert.False(lure.IsLarveBonus);
        }

        [Fact]
        public void AToxicLarvaLeavesTheHookedFishUnableToFight()
        {
            Play play = Fresh();
            TakeLarva(play, true);

            FishBehaviourBase fish = WaitForBite(play);
            // The half second lets the hooked fish reach its fight state and change its eye
            // sprite.
            play.Do("wait 0.5");
            Assert.Equal("DieEye", fish.GetComponentsInChildren<SpriteRenderer>().First(r => r.name == "Eye").sprite.name);
            FightFishState fight = Assert.IsType<FightFishState>(fish.Controller.StateManager.State);
            // The private _isDisable field is read by reflection; if the field is missing,
            // GetField gives null and GetValue throws, failing the test.
            Assert.True((bool)typeof(FightFishState).GetField("_isDisable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fight));
        }

        [Fact]
        public void TimerEndShowsTheResultsWithTheNewRecord()
        {
            // With a record of 0, the single catch always sets a new record.
            Play play = Session(0f);
            FishData data = GameSave.ResultData.Single();
            Assert.Contains("LoadScene StartAlphaFade", play.Log);
            string shown = play.Do("wait 2");
            string weight = data.Weight.ToString("f2") + " kg";
            Assert.Contains("panels: Results, RecordWindow", shown);
            Assert.Contains("Results/Count: 1", shown);
            Assert.Contains("Results/Weight: " + weight, shown);
            Assert.Contains("RecordWindow/Weight: " + weight, shown);
            Assert.Contains("Fish/Name: " + Main.Instance.Localization.Get("Fish_" + data.Settings.id), shown);
            // Only one AudioManager may remain after the scene loads.
            Assert.Single(Object.FindObjectsOfType<AudioManager>());

            // The weight score is in hundredths of a kilogram: 1.234 kg gives RoundToInt(123.4) =
            // 123.
            Assert.Equal(Mathf.RoundToInt(data.Weight * 100), Scores()["weight"]);
            Assert.Equal(1, Scores()["amount"]);
            // Ok closes the record window and leaves the results.
            Assert.DoesNotContain("RecordWindow", play.Do("click Ok"));
            play.Restart();
            Assert.Contains(data.Settings.id, Saved().GetCatchedFishList());
            Assert.Contains(data.Settings.id, Saved().GetNewCatchedFishList());
            Assert.Equal(1, Saved().CountSessions);
        }

        [Fact]
        public void AnUnbeatenRecordShowsNoRecordWindow()
        {
            string shown = Session(100f).Do("wait 2");
            // Removing \r lets the "\n" check work with either line ending, and it proves Results
            // is the only panel shown.
            Assert.Contains("panels: Results\n", shown.Replace("\r", string.Empty));
            Assert.Contains("Results/Count: 1", shown);
            Assert.Contains("Results/RecordWeight: 100.00 kg", shown);
            // An unbeaten record reports no score at all.
            Assert.Empty(Scores());
        }

        [Fact]
        public void TimerEndLetsTheHookedFishGo()
        {
            Play play = Trained(0f);
            play.Do(Cast);
            WaitForBite(play);
            // Runs up to 70 s of play until the timer reaches zero with the fish still hooked.
            Until(play, () => Main.Instance.Timer.GetTime() <= 0f, 70f);
            Assert.Null(Main.Instance.ActiveLure.Fish);

            string shown = play.Do("wait 3");
            Assert.Contains("panels: Pause", shown);
            play.Restart();
            // No catch is saved, but the session still counts.
            Assert.Equal(0, Saved().RecordCount);
            Assert.Equal(1, Saved().CountSessions);
        }

        #region Helpers

        /// <summary>
        /// Start, then a press and release: on a fresh save the press ends the welcome; the release casts.
        /// </summary>
        private static readonly string[] Cast = { "click StartButton", "wait 0.6", "hold", "wait 1", "release" };

        /// <summary>
        /// The seed is set after the host is built, so the bites that follow repeat from run to
        /// run.
        /// </summary>
        private static Play Fresh()
        {
            Play play = new Play();
            Random.InitState(7);
            return play;
        }

        /// <summary>
        /// A save past the tutorial whose daily reward was shown today, with the given weight record.
        /// </summary>
        private static Play Trained(float record)
        {
            // Edits the loaded save in memory; Restart quits, which writes it, and the new run
            // reads it back.
            Play play = new Play();
            GameSave.GameSaveData data = Saved();
            data.TutorialStatus = (int)Tutorial.Status.EndFightFish;
            data.DailyRewardShownTime = DateTime.Today.AddHours(10);
            data.RecordWeight = record;
            // The record count follows the weight, so it is 0 for 0 kg and 100 for 100 kg.
            data.RecordCount = (int)record;
            play = play.Restart();
            // Restart builds a new host, so the seed is set again after it.
            Random.InitState(7);
            return play;
        }

        private static GameSave.GameSaveData Saved()
        {
            return Main.Instance.Save.GameData;
        }

        private static float Timer()
        {
            return Main.Instance.Timer.GetTime();
        }

        /// <summary>
        /// The leaderboard scores reported to the game services (their stand-in keeps them).
        /// </summary>
        private static Dictionary<string, long> Scores()
        {
            return (Dictionary<string, long>)typeof(EasyMobile.GameServices).GetField("_scores", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static void Until(Play play, Func<bool> done, float seconds)
        {
            // Checks done before each 0.25 s step and returns quietly when time runs out, so
            // callers must assert the result themselves; 30 s allows at most 120 steps.
            for (float t = 0; t < seconds && !done(); t += 0.25f)
            {
                play.Do("wait 0.25");
            }
        }

        private static FishBehaviourBase WaitForBite(Play play)
        {
            Until(play, () => Main.Instance.ActiveLure.Fish != null, 30f);
            Assert.NotNull(Main.Instance.ActiveLure.Fish);
            return Main.Instance.ActiveLure.Fish;
        }

        private static void Reel(Play play)
        {
            // Up to 15 hold-and-release cycles of 2 s each (30 s), stopping once a catch is
            // counted.
            for (int i = 0; i < 15 && Main.Instance.Data.MainCharacter.Data.NumberOfCatched == 0; i++)
            {
                play.Do("hold", "wait 1", "release", "wait 1");
            }
            Assert.Equal(1, Main.Instance.Data.MainCharacter.Data.NumberOfCatched);
        }

        /// <summary>
        /// A session on a trained save that catches one fish and runs to its end and the results.
        /// </summary>
        private static Play Session(float record)
        {
            Play play = Trained(record);
            play.Do(Cast);
            WaitForBite(play);
            Reel(play);
            // Polls the printed state for the results panel for up to 80 s of play.
            Until(play, () => play.Host.Show().Contains("panels: Results"), 80f);
            return play;
        }

        /// <summary>
        /// Casts and puts a larva on the sunk lure's path (the others out of its reach).
        /// </summary>
        private static LureBehaviourBase TakeLarva(Play play, bool toxic)
        {
            Larva[] larvae = Object.FindObjectsOfType<Larva>();
            foreach (Larva other in larvae)
            {
                // Moves every larva out of the lure's reach before the cast.
                other.transform.position = new Vector3(-19f, -9f, 0f);
            }
            play.Do(Cast);
            // The 1.5 s wait lets the lure sink before a larva is put on it.
            play.Do("wait 1.5");
            LureBehaviourBase lure = Main.Instance.ActiveLure;
            Larva larva = larvae.First(l => l.name.StartsWith("Toxic") == toxic);
            larva.transform.position = lure.transform.position;
            play.Do("wait 0.1");
            // The taken larva must now compare equal to null.
            Assert.True(larva == null);
            return lure;
        }

        #endregion
    }
}
